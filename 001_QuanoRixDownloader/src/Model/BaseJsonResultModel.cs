/*
 * Common response envelope: an integer status, an info message, and data left as a plain object
 * for callers or subclasses to type.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class BaseJsonResultModel
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("info")]
        public string Info { get; set; }

        [JsonProperty("data")]
        public object Data { get; set; }
    }
}
