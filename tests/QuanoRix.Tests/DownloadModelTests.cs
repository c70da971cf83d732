/*
 * Tests the download models: reading a quanorix link into name, size and file id and writing it
 * back, deriving the task URL and progress from the link, and storing rows through sqlite-net in a
 * temporary database file that is deleted afterwards.
 */
using System.IO;
using System.Linq;
using QuanoRix.Downloader.Model;
using SQLite;
using Xunit;

namespace QuanoRix.Tests
{
    public class DownloadModelTests
    {
        /// <summary>
        /// N carries the file name, S the size and H the file id, each field closed by "|".
        /// </summary>
        private const string Link = "quanorix://N=Movie.mkv|S=2048|H=abc123|";

        [Fact]
        public void QuanorixLinkIsReadAndWrittenBack()
        {
            var file = new OnlineFileModel(Link);

            Assert.Equal("Movie.mkv", file.FileName);
            Assert.Equal("abc123", file.FileId);
            Assert.Equal(2048, file.FileSize);
            // ToString must rebuild the exact link text, including the field order and the
            // trailing "|".
            Assert.Equal(Link, file.ToString());
        }

        [Fact]
        public void TextWithoutFileIdGivesBlankFileId()
        {
            // A missing H field, or text that is not a link at all, gives an empty FileId rather
            // than null.
            Assert.Equal(string.Empty, new OnlineFileModel("quanorix://N=Movie.mkv|S=2048|").FileId);
            Assert.Equal(string.Empty, new DownFileInfoModel { FileInfo = "not a link" }.OnlineFileData.FileId);
        }

        [Fact]
        public void TaskUrlAndProgressComeFromTheLink()
        {
            var task = new DownFileInfoModel { FileInfo = Link, FinishSize = 512 };

            Assert.Equal("https://www.file-service.example:9043/rt/route?fileid=abc123", task.Url);
            // Progress is FinishSize over the link's size: 512 / 2048 = 0.25, shown with two
            // decimals as "25.00%".
            Assert.Equal(0.25f, task.Progress);
            Assert.Equal("25.00%", task.ProgressString);
        }

        [Fact]
        public void QueuedFilesOfEachKindAreStoredInTheDownTable()
        {
            var dbFile = Path.GetTempFileName();
            try
            {
                using (var con = new SQLiteConnection(dbFile, true))
                {
                    // Only this table is created, and both subclass inserts below land in it, so
                    // the test holds only while they map to the same table.
                    con.CreateTable<DownFileInfoModel>();
                    var detailFile = new ResourceFileInfoModel { FileInfo = Link, Season = "1" };
                    var listFile = new VideoInfoModel { FileInfo = "quanorix://N=b.mp4|S=10|H=b|" };
                    con.Insert(detailFile);
                    con.Insert(listFile);
                    listFile.FinishSize = 10;
                    listFile.State = DownState.Completed;
                    // Update changes the row already inserted for listFile; rows[1] then shows its
                    // new size and state, and the two-row sequence shows that no third row was
                    // added.
                    con.Update(listFile);

                    var rows = con.Table<DownFileInfoModel>().OrderBy(q => q.Id).ToList();
                    Assert.Equal(new[] { Link, "quanorix://N=b.mp4|S=10|H=b|" }, rows.Select(q => q.FileInfo));
                    Assert.Equal(10, rows[1].FinishSize);
                    Assert.Equal(DownState.Completed, rows[1].State);
                }
            }
            finally
            {
                File.Delete(dbFile);
            }
        }

        [Fact]
        public void SettingRowIsUpdatedByItsKey()
        {
            var dbFile = Path.GetTempFileName();
            try
            {
                using (var con = new SQLiteConnection(dbFile, true))
                {
                    con.CreateTable<SettingKeyModel>();
                    con.Insert(new SettingKeyModel { Key = "TaskNum", Value = "5" });
                    // Key is the primary key, so Update rewrites the row found by it, and Single
                    // confirms that no second row was added.
                    var model = con.Table<SettingKeyModel>().FirstOrDefault(q => q.Key == "TaskNum");
                    model.Value = "3";
                    con.Update(model);

                    Assert.Equal("3", con.Table<SettingKeyModel>().Single().Value);
                }
            }
            finally
            {
                File.Delete(dbFile);
            }
        }
    }
}
