using SQLite;

namespace QuanoRix.Downloader.Model
{
    /// <summary>
    /// One file of the file service's list and search; its "fileinfo" carries the quanorix link.
    /// Queued tasks are stored in the "down" table like every DownFileInfoModel.
    /// </summary>
    [Table("down")]
    public class VideoInfoModel : DownFileInfoModel
    {
    }
}
