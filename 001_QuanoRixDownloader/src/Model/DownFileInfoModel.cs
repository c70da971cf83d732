/*
 * Describes one download task, stored as a row of the SQLite table "down" and bound to the WPF
 * view through MvvmLight change notifications. The stored fileinfo text drives the rest:
 * OnlineFileData parses it into name, id and size, and Progress, FileName and Url all derive from
 * that parse. The setters of FileInfo and FinishSize raise change events for every value derived
 * from them, so a bound progress display refreshes. Its commands pass the task to the download
 * manager or copy its fileinfo text to the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SQLite;
using ToastNotifications.Messages;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.Model
{
    [SQLite.Table("down")]
    public class DownFileInfoModel : ObservableObject
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// The selection flag is marked Ignore, so it lives only in memory, and it raises a change
        /// only when the value really differs.
        /// </summary>
        bool _isChecked;
        [Ignore]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(() => IsChecked);
                }
            }
        }

        [Column("taskMode")]
        public TaskMode TaskMode { get; set; }
        string _fileInfo;
        /// <summary>
        /// Virtual so that ResourceFileInfoModel can bind it to file_name; that override is a plain
        /// auto-property and raises none of these change events.
        /// </summary>
        [Column("fileinfo")]
        public virtual string FileInfo
        {
            get
            {
                return _fileInfo;
            }

            set
            {
                if (_fileInfo != value)
                {
                    _fileInfo = value;
                    RaisePropertyChanged(() => FileInfo);
                    // OnlineFileData is computed from FileInfo, so its bindings must be told to
                    // refresh too.
                    RaisePropertyChanged(() => OnlineFileData);
                }
            }
        }
        [Ignore]
        public OnlineFileModel OnlineFileData
        {
            get
            {
                // Parses FileInfo anew on each read, so every use of Progress, FileName or Url
                // parses the text again.
                return new OnlineFileModel(FileInfo);
            }
        }
        [Ignore]
        public float Progress
        {
            get
            {
                // Fraction of bytes done: 512 finished of 2048 gives 0.25, which ProgressString
                // shows as "25.00%".
                return FinishSize / (float)OnlineFileData.FileSize;
            }
        }
        [Ignore]
        public string ProgressString
        {
            get
            {
                return (Progress * 100).ToString("f2") + "%";
            }
        }
        long _finishSize;
        [Column("finishsize")]
        public long FinishSize
        {
            get
            {
                return _finishSize;
            }

            set
            {
                if (_finishSize != value)
                {
                    _finishSize = value;
                    RaisePropertyChanged(() => FinishSize);
                    // Progress and ProgressString are computed from FinishSize, so both are raised
                    // with it.
                    RaisePropertyChanged(() => Progress);
                    RaisePropertyChanged(() => ProgressString);
                }
            }
        }

        [Ignore]
        public string FileName
        {
            get
            {
                if (OnlineFileData != null)
                {
                    // The name comes from the N= field of FileInfo.
                    return OnlineFileData.FileName;
                }
                return string.Empty;
            }
        }
        private bool _isNew = false;
        [Column("isNew")]
        public bool IsNew
        {
            get
            {
                return _isNew;
            }

            set
            {
                if (_isNew != value)
                {
                    _isNew = value;
                    RaisePropertyChanged(() => IsNew);
                }
            }
        }
        [Column("savepath")]
        public string SavePath { get; set; }
        [Column("state")]
        public DownState State { get; set; }
        [Ignore]
        public string Url
        {
            get
            {
                // Builds the download route from the file id held in the H= field of FileInfo.
                return "https://www.file-service.example:9043/rt/route?fileid=" + OnlineFileData.FileId;
            }
        }

        /// <summary>
        /// Divides by 1024 while the value is at least 1024 and a larger unit remains, then prints
        /// at most two decimals: 1536 gives "1.5 KB", and sizes beyond GB stay in GB.
        /// </summary>
        public string GetFileSize(long size)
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

        /// <summary>
        /// 完成时间
        /// </summary>
        [Column("finishTime")]
        public DateTime FinishTime { get; set; }

        public ICommand AddDownTaskCommand
        {
            get
            {
                // Each read returns a new RelayCommand that passes this same object to
                // DownManage.AddTask.
                return new RelayCommand(() =>
                    {
                        ViewModelLocator.Locator.DownManage.AddTask(this);
                    });
            }
        }

        public ICommand CopyDownUrlCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Copies the raw fileinfo text, not the Url route, then shows a success toast.
                    Clipboard.SetDataObject(FileInfo);
                    App.notifier.ShowSuccess("复制成功");
                });
            }
        }

        /// <summary>
        /// 最后播放时间
        /// </summary>
        [Column("lastPlayTime")]
        public DateTime LastPlayTime { get; set; }
    }
}
