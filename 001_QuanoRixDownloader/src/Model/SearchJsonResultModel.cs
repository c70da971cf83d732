/*
 * Search response: status and info come from the base, and data holds a count and the array of
 * result items.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class SearchJsonResultModel : BaseJsonResultModel
    {
        [JsonProperty("data")]
        public SearchData Data { get; set; }

        public class SearchData
        {
            [JsonProperty("count")]
            public int Count { get; set; }

            [JsonProperty("list")]
            public SearchResultItemModel[] List { get; set; }

        }
    }
}
