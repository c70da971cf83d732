/*
 * Plain data classes that Newtonsoft.Json fills from server JSON. Each property is bound to a JSON
 * key by its JsonProperty name rather than its C# name. AdJsonResultModel wraps a code, an
 * adUpdateTime and an array of AdModel entries. AppInitResultModel holds a code, a url, an int
 * forceUpdate, an update description and its own adUpdateTime.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{

    public class AdJsonResultModel
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("adUpdateTime")]
        public int AdUpdateTime { get; set; }
        [JsonProperty("ads")]
        public AdModel[] Ads { get; set; }
    }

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
        [JsonProperty("wh")]
        public string Wh { get; set; }
    }
    /// <summary>
    /// Shares the adUpdateTime key and int type with AdJsonResultModel, but holds no ads of its
    /// own.
    /// </summary>
    public class AppInitResultModel
    {
        [JsonProperty("code")]
        public int Code { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("forceUpdate")]
        public int ForceUpdate { get; set; }
        [JsonProperty("updateDes")]
        public string UpdateDes { get; set; }
        [JsonProperty("adUpdateTime")]
        public int AdUpdateTime { get; set; }
    }
}
