/*
 * Names the states a download task can be in.
 */
namespace QuanoRix.Downloader.Model
{
    /// <summary>
    /// 下载任务状态
    /// </summary>
    public enum DownState
    {
        Waiting,
        Started,
        Completed,
        Scheduler,
        Stopped
    }
}
