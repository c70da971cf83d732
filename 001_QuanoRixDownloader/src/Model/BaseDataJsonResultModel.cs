/*
 * Response envelope whose "data" field is read as T; this Data hides the untyped Data of
 * BaseJsonResultModel.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class BaseDataJsonResultModel<T>: BaseJsonResultModel
    {
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
