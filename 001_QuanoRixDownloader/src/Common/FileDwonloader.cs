using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using QuanoRix.Downloader.Model;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.Common
{
    /// <summary>
    /// 下载任务: one row of the download list. It downloads TaskData.Url to FileName, resuming from
    /// the bytes already in the file, and keeps the row in the local database in step.
    /// </summary>
    public class FileDwonloader : ObservableObject
    {
        private DownState _state = DownState.Stopped;
        private long _dwonLenPerSecond;
        private CancellationTokenSource _cancellation;

        public FileDwonloader(string fileInfo)
        {
            TaskData = new DownFileInfoModel { FileInfo = fileInfo };
        }

        public DownFileInfoModel TaskData { get; set; }

        /// <summary>
        /// 本地文件路径
        /// </summary>
        public string FileName { get; set; }

        public DownState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged(() => State);
                    RaisePropertyChanged(() => IsScheduler);
                }
            }
        }

        /// <summary>
        /// True while the task waits for the schedule window.
        /// </summary>
        public bool IsScheduler => State == DownState.Scheduler;

        /// <summary>
        /// Bytes received since the speed timer last ran.
        /// </summary>
        public long DownLen { get; set; }

        public long DwonLenPerSecond
        {
            get { return _dwonLenPerSecond; }
            set
            {
                if (_dwonLenPerSecond != value)
                {
                    _dwonLenPerSecond = value;
                    RaisePropertyChanged(() => DwonLenPerSecond);
                }
            }
        }

        /// <summary>
        /// Starts the download, or leaves the task Waiting while all download slots are taken.
        /// </summary>
        public void StartTask()
        {
            if (State == DownState.Started)
            {
                return;
            }
            if (!ViewModelLocator.Locator.DownManage.IsStartTaskEnable)
            {
                State = DownState.Waiting;
                return;
            }
            State = DownState.Started;
            _cancellation = new CancellationTokenSource();
            Download(_cancellation.Token);
        }

        /// <summary>
        /// Runs on the caller's (UI) thread between the awaits. A failure or a stop leaves the task
        /// Stopped with what it has received kept in the file.
        /// </summary>
        private async void Download(CancellationToken token)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
                using (var file = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.Write))
                using (var client = new HttpClient())
                using (var request = new HttpRequestMessage(HttpMethod.Get, TaskData.Url))
                {
                    file.Seek(0, SeekOrigin.End);
                    if (file.Length > 0)
                    {
                        request.Headers.Range = new RangeHeaderValue(file.Length, null);
                    }
                    using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                    using (token.Register(response.Dispose))
                    {
                        response.EnsureSuccessStatusCode();
                        // A server that ignores the range sends the whole file again.
                        if (response.StatusCode != HttpStatusCode.PartialContent)
                        {
                            file.SetLength(0);
                        }
                        TaskData.FinishSize = file.Length;
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            var buffer = new byte[81920];
                            int read;
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                await file.WriteAsync(buffer, 0, read, token);
                                TaskData.FinishSize += read;
                                DownLen += read;
                                ViewModelLocator.Locator.DownManage.DownSize += read;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // After Stop the task is already Stopped, and it may have been started again.
                if (!token.IsCancellationRequested)
                {
                    State = DownState.Stopped;
                    Save();
                }
                return;
            }
            Finish();
        }

        private void Finish()
        {
            State = DownState.Completed;
            TaskData.State = DownState.Completed;
            TaskData.FinishTime = DateTime.Now;
            Save();
            var downManage = ViewModelLocator.Locator.DownManage;
            downManage.AddDownFinish(this);
            downManage.UpdateDownTask();
            // 计划任务全部完成后关机
            if (TaskData.TaskMode == TaskMode.Schedule
                && ViewModelLocator.Locator.Setting.IsScheduleFinishShutDown
                && downManage.DownList.All(q => q.TaskData.TaskMode != TaskMode.Schedule))
            {
                DwonManageViewModel.ShutDown();
            }
        }

        /// <summary>
        /// Cancels the running download; the free slot goes to a waiting task.
        /// </summary>
        public void Stop()
        {
            _cancellation?.Cancel();
            State = DownState.Stopped;
            Save();
            ViewModelLocator.Locator.DownManage.UpdateDownTask();
        }

        /// <summary>
        /// 播放: opens the file in the player beside this program.
        /// </summary>
        public ICommand PlayCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuanoRix.ValreNex.exe"), "\"" + FileName + "\"");
                    TaskData.LastPlayTime = DateTime.Now;
                    Save();
                    ViewModelLocator.Locator.DownManage.UpdatePlayList();
                });
            }
        }

        private void Save()
        {
            using (var con = ViewModelLocator.Locator.GetConn())
            {
                con.Update(TaskData);
            }
        }
    }
}
