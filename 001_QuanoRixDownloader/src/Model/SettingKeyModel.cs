using SQLite;

namespace QuanoRix.Downloader.Model
{
    /// <summary>
    /// One setting of the local database, stored as text under its key.
    /// </summary>
    public class SettingKeyModel
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
