/*
 * Describes one ad entry read from JSON through Newtonsoft property names: integers for the id,
 * type, show time, duration and status, and strings for the video, click, picture and wh fields.
 */
using Newtonsoft.Json;

namespace QuanoRix.ValreNex.Model
{
    public class AdModel
    {
        [JsonProperty("adId")]
        public int AdId { get; set; }

        [JsonProperty("adType")]
        public int AdType { get; set; }

        [JsonProperty("video")]
        public string Video { get; set; }

        [JsonProperty("click")]
        public string Click { get; set; }

        [JsonProperty("showTime")]
        public int ShowTime { get; set; }

        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("pic")]
        public string Pic { get; set; }

        /// <summary>
        /// Wh stays a raw string, and Newtonsoft leaves it null when the key is absent.
        /// </summary>
        [JsonProperty("wh")]
        public string Wh { get; set; }
    }
}
