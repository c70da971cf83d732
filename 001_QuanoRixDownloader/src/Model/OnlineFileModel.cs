using System;
using Yusin.Common.Extension;

namespace QuanoRix.Downloader.Model
{
    public class OnlineFileModel
    {
        public OnlineFileModel(string fileinfo)
        {
            FileName = fileinfo.SearchString("N=", "|");
            FileId = fileinfo.SearchString("H=", "|");
            string fileSizeText = fileinfo.SearchString("S=", "|");
            long fileSize = 0;
            // A missing or non-numeric S= field leaves FileSize at 0 instead of throwing.
            if (long.TryParse(fileSizeText, out fileSize))
            {
                FileSize = fileSize;
            }
        }

        public OnlineFileModel(string fileName, string fileId, long fileSize)
        {
            FileName = fileName;
            FileId = fileId;
            FileSize = fileSize;
        }

        public string FileName { get; set; }

        public string FileId { get; set; }

        public long FileSize { get; set; }

        public override string ToString()
        {
            return "quanorix://N=" + FileName + "|S=" + FileSize + "|H=" + FileId + "|";
        }

        public string FileSizeStr
        {
            get
            {
                return GetFileSize(FileSize);
            }
        }

        /// <summary>
        /// Same scaling as DownFileInfoModel.GetFileSize: 5242880 bytes is divided twice and prints
        /// as "5 MB".
        /// </summary>
        public static string GetFileSize(long size)
        {
            double fileSize = size;
            string[] units = new string[] { "B", "KB", "MB", "GB" };
            int i = 0;
            while (fileSize >= 1024 && i + 1 < units.Length)
            {
                i++;
                fileSize /= 1024f;
            }
            return String.Format("{0:0.##} {1}", fileSize, units[i]);
        }
    }
}
