/*
 * Full detail of a resource: it keeps every field of ResourceModel and adds the English name,
 * premiere, views, score, remark, content text and the share title, text, image and link. All of
 * them are strings as they come from the JSON.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class ResourceDetailModel:ResourceModel
    {
        [JsonProperty("enname")]
        public string Enname { get; set; }

        [JsonProperty("premiere")]
        public string Premiere { get; set; }

        [JsonProperty("views")]
        public string Views { get; set; }

        [JsonProperty("score")]
        public string Score { get; set; }

        [JsonProperty("remark")]
        public string Remark { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("shareTitle")]
        public string ShareTitle { get; set; }

        [JsonProperty("shareContent")]
        public string ShareContent { get; set; }

        [JsonProperty("shareImage")]
        public string ShareImage { get; set; }

        [JsonProperty("shareUrl")]
        public string ShareUrl { get; set; }       
    }
}
