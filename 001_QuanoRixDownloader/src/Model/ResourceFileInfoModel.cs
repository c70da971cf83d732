/*
 * One file of a resource, read from JSON and stored in the same "down" table as DownFileInfoModel;
 * season and episode are marked Ignore and live only in memory.
 */
using Newtonsoft.Json;
using SQLite;

namespace QuanoRix.Downloader.Model
{
    //电影中的文件实体
    [Table("down")]
    public class ResourceFileInfoModel : DownFileInfoModel
    {
        [Ignore, JsonProperty("season")]
        public string Season { get; set; }
        [Ignore, JsonProperty("episode")]
        public string Episode { get; set; }
        /// <summary>
        /// Binds file_name to FileInfo; as a plain auto-property it raises no change events.
        /// </summary>
        [JsonProperty("file_name")]
        public override string FileInfo { get; set; }
    }
}
