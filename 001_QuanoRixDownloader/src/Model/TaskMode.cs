namespace QuanoRix.Downloader.Model
{
    /// <summary>
    /// 下载方式
    /// </summary>
    public enum TaskMode
    {
        /// <summary>
        /// 立即下载
        /// </summary>
        Now,
        /// <summary>
        /// 计划时间段下载
        /// </summary>
        Schedule
    }
}
