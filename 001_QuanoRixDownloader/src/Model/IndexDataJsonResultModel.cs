/*
 * Shape of the index response's data: focus items, top resources and an article list, each an
 * array read from its JSON key.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class IndexDataJsonResultModel
    {
        [JsonProperty("focus_list")]
        public FocusModel[] FocusList { get; set; }

        [JsonProperty("top")]
        public ResourceModel[] Top { get; set; }

        [JsonProperty("article_list")]
        public ArticleModel[] ArticleList { get; set; }
    }
}
