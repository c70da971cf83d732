using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    /// <summary>
    /// One hit of the resource search; Itemid is the resource that the detail page opens.
    /// </summary>
    public class SearchResultItemModel
    {
        [JsonProperty("itemid")]
        public string Itemid { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }
    }
}
