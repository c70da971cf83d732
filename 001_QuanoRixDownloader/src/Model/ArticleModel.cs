/*
 * Holds one article entry as read by Newtonsoft.Json, each property bound to its lower-case JSON
 * key; IndexDataJsonResultModel carries an array of these under article_list.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class ArticleModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Prefers the poster_m image and falls back to poster when poster_m is null, empty or
        /// whitespace; it has only a getter, so deserializing never sets it.
        /// </summary>
        public string PosterPic
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(PosterM))
                {
                    return PosterM;
                }
                return Poster;
            }
        }

        [JsonProperty("poster")]
        public string Poster { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("views")]
        public string Views { get; set; }

        [JsonProperty("dateline")]
        public string Dateline { get; set; }

        [JsonProperty("resourceid")]
        public string Resourceid { get; set; }

        [JsonProperty("poster_b")]
        public string PosterB { get; set; }

        [JsonProperty("poster_m")]
        public string PosterM { get; set; }

        [JsonProperty("poster_s")]
        public string PosterS { get; set; }
    }
}
