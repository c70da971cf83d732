/*
 * One focus item from the index response: title, picture, description and link, each mapped to its
 * JSON key.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class FocusModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("pic")]
        public string Pic { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

    }
}
