/*
 * Keeps the download queue and the finished list, both loaded from the database when the view
 * model is built. Two dispatcher timers drive them: a one-second timer turns byte counters into
 * per-second speeds, and a 30-second timer starts scheduled tasks while the clock is inside the
 * configured window. New tasks are stored in the database, get a local path under the configured
 * save folder or the application folder, and join the queue either started at once or marked as
 * scheduled. Finished downloads move from the queue to the finished list on the UI thread, and the
 * play list is rebuilt from the database on every read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using ToastNotifications.Messages;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;

namespace QuanoRix.Downloader.ViewModel
{
    /// <summary>
    ///     This class contains properties that a View can data bind to.
    ///     <para>
    ///         Use the <strong>mvvminpcsnippet</strong> snippet to add bindable properties to this ViewModel.
    ///     </para>
    ///     <para>
    ///         You can also use Blend to data bind with the tool's support.
    ///     </para>
    ///     <para>
    ///         See http://www.galasoft.ch/mvvm
    ///     </para>
    /// </summary>
    public class DwonManageViewModel : ViewModelBase
    {
        /// <summary>
        /// Both timers are DispatcherTimers, so their ticks run on the UI thread and can touch the
        /// bound DownList directly.
        /// </summary>
        private DispatcherTimer timerSpeed;
        private DispatcherTimer timerScheduler;

        private long _downSizePerSecond;

        /// <summary>
        /// Bytes counted since the last one-second tick; Timer_Tick copies it into
        /// DownSizePerSecond and then resets it to zero.
        /// </summary>
        public long DownSize { get; set; }

        public long DownSizePerSecond
        {
            get { return _downSizePerSecond; }
            set
            {
                // PropertyChanged is raised only when the value differs, so a steady speed causes
                // no binding updates.
                if (_downSizePerSecond != value)
                {
                    _downSizePerSecond = value;
                    RaisePropertyChanged(() => DownSizePerSecond);
                }
            }
        }


        ///// <summary>
        ///// Initializes a new instance of the DwonManageViewModel class.
        ///// </summary>
        public DwonManageViewModel()
        {
            // The queue is restored before either timer starts, so the first ticks already see the
            // stored tasks.
            InitDownTask();
            timerSpeed = new DispatcherTimer {Interval = TimeSpan.FromSeconds(1)};
            timerSpeed.Tick += Timer_Tick;
            timerSpeed.Start();

            timerScheduler = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
            timerScheduler.Tick += TimerScheduler_Tick;
            timerScheduler.Start();
        }

        /// <summary>
        /// True from the start time to the end time, both minutes inclusive. A start before the end
        /// is a window within one day: start 02:00 and end 06:00 give true at 05:59 and false at
        /// 12:00. Otherwise the window spans midnight: start 23:00 and end 06:00 give true at 23:30
        /// and 05:59, and false at 12:00.
        /// </summary>
        public bool IsSchedulerTime()
        {
            DateTime now = DateTime.Now;
            // Only hours and minutes are compared, so seconds are ignored: an end of 06:00 stays
            // true until 06:00:59.
            bool isAfterStart = now.Hour > ViewModelLocator.Locator.Setting.ScheduleStartTime.Hours ||
                ((now.Hour == ViewModelLocator.Locator.Setting.ScheduleStartTime.Hours) &&
                 (now.Minute >= ViewModelLocator.Locator.Setting.ScheduleStartTime.Minutes));
            bool isBeforeEnd = now.Hour < ViewModelLocator.Locator.Setting.ScheduleEndTime.Hours ||
                ((now.Hour == ViewModelLocator.Locator.Setting.ScheduleEndTime.Hours) &&
                 (now.Minute <= ViewModelLocator.Locator.Setting.ScheduleEndTime.Minutes));
            // Equal start and end times take the midnight branch. For example, 06:00 to 06:00 is
            // true all day, because every time is either at or after 06:00 or at or before it.
            if (ViewModelLocator.Locator.Setting.ScheduleStartTime < ViewModelLocator.Locator.Setting.ScheduleEndTime)
            {
                return isAfterStart && isBeforeEnd;
            }
            return isAfterStart || isBeforeEnd;
        }

        private void TimerScheduler_Tick(object sender, EventArgs e)
        {
            // Scheduled-mode tasks with IsScheduler set are started on each tick inside the
            // window. This handler never pauses them when the window ends.
            if (IsSchedulerTime())
            {
                foreach (FileDwonloader down in DownList)
                {
                    if (down.TaskData.TaskMode == TaskMode.Schedule)
                    {
                        if (down.IsScheduler)
                        {
                            down.StartTask();
                        }
                    }
                }
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Copying and then zeroing makes each speed equal to the bytes counted during the last
            // second. For example, 524288 bytes counted gives DownSizePerSecond 524288, and
            // counting restarts at 0.
            DownSizePerSecond = DownSize;
            DownSize = 0;
            foreach (FileDwonloader down in DownList)
            {
                // Tasks that are not Started show a speed of 0, and whatever their counter held is
                // discarded.
                if (down.State == DownState.Started)
                {
                    down.DwonLenPerSecond = down.DownLen;
                    down.DownLen = 0;
                }
                else
                {
                    down.DwonLenPerSecond = 0;
                    down.DownLen = 0;
                }
            }
        }

        private ObservableCollection<FileDwonloader> _downList;

        public ObservableCollection<FileDwonloader> DownList
        {
            // The collection is created on first access and never replaced, so bindings to it stay
            // attached.
            get { return _downList ?? (_downList = new ObservableCollection<FileDwonloader>()); }
        }

        public void UpdatePlayList()
        {
            // PlayList has no backing field; raising its change makes bindings read it again,
            // which re-queries the database.
            RaisePropertyChanged(() => PlayList);
        }

        /// <summary>
        /// Each get opens a connection and builds new FileDwonloader objects for completed records
        /// whose LastPlayTime is not the default zero-tick value. These objects are separate from
        /// the ones held in DownFinishList.
        /// </summary>
        public IList<FileDwonloader> PlayList
        {
            get
            {
                List<FileDwonloader> playlist = new List<FileDwonloader>();
                // The using block disposes the connection once the records are read.
                using (var con=ViewModelLocator.Locator.GetConn())
                {
                    var list = con.Table<DownFileInfoModel>().ToList();
                    if (list.Any())
                    {
                        foreach (DownFileInfoModel model in list)
                        {
                            var fileDown = new FileDwonloader(model.FileInfo)
                            {
                                TaskData = model,
                                FileName = LocalFilePath(model.SavePath, model.OnlineFileData.FileName)
                            };
                            if (model.State== DownState.Completed)
                            {
                                if (model.LastPlayTime.Ticks > 0)
                                {
                                    playlist.Add(fileDown);
                                }
                            }
                        }
                    }
                }
               
                return playlist;
            }
        }

        private IList<FileDwonloader> _downFinishList;

        public IList<FileDwonloader> DownFinishList
        {
            // The property is typed as IList but backed by an ObservableCollection, so bound views
            // still get change notifications.
            get { return _downFinishList ?? (_downFinishList = new ObservableCollection<FileDwonloader>()); }
        }

        public bool IsStartTaskEnable
        {
            get
            {
                // Returns true while fewer tasks are Started than Setting.DownTaskNum. With a
                // limit of 3 it is true at 2 started tasks and false at 3; a limit of 0 makes it
                // always false.
                if (DownList.Count(q => q.State == DownState.Started) < ViewModelLocator.Locator.Setting.DownTaskNum)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        ///  下载初始化添加下载列表
        /// </summary>
        public void InitDownTask()
        {
            using (var con = ViewModelLocator.Locator.GetConn())
            {
                var list = con.Table<DownFileInfoModel>().ToList();
                if (list.Any())
                {
                    // Completed records go to DownFinishList and every other record to DownList,
                    // with schedule-mode records switched to the Scheduler state.
                    foreach (DownFileInfoModel model in list)
                    {
                        // The local path is rebuilt from the stored save folder plus the file-name
                        // part of the online name.
                        var fileDown = new FileDwonloader(model.FileInfo)
                        {
                            TaskData = model,
                            FileName = LocalFilePath(model.SavePath, model.OnlineFileData.FileName)
                        };
                        if (model.State == DownState.Completed)
                        {
                            DownFinishList.Add(fileDown);
                        }
                        else
                        {
                            if (model.TaskMode == TaskMode.Schedule)
                            {
                                fileDown.State = DownState.Scheduler;
                            }
                            DownList.Add(fileDown);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加入下载列表开始下载
        /// </summary>
        /// <param name="down"></param>
        public void AddTask(DownFileInfoModel down)
        {
            try
            {
                // A null model or a blank FileInfo is rejected as an invalid link.
                if (down != null && !string.IsNullOrWhiteSpace(down.FileInfo))
                {
                    using (var con = ViewModelLocator.Locator.GetConn())
                    {
                        // FileInfo is the duplicate key: a task whose FileInfo is already stored
                        // is refused, whether it is still queued or already finished.
                        if (con.Table<DownFileInfoModel>().FirstOrDefault(q => q.FileInfo == down.FileInfo) == null)
                        {
                            var fileDown = new FileDwonloader(down.FileInfo)
                            {
                                TaskData = down,
                                FileName = down.OnlineFileData.FileName
                            };
                            // A blank SavePath setting falls back to the application's base
                            // directory. The chosen folder is written into the model before the
                            // insert, so the stored record keeps it.
                            if (!string.IsNullOrWhiteSpace(ViewModelLocator.Locator.Setting.SavePath))
                            {
                                down.SavePath = ViewModelLocator.Locator.Setting.SavePath;
                                fileDown.FileName = LocalFilePath(down.SavePath, down.OnlineFileData.FileName);
                            }
                            else
                            {
                                down.SavePath = AppDomain.CurrentDomain.BaseDirectory;
                                fileDown.FileName = LocalFilePath(down.SavePath, down.OnlineFileData.FileName);
                            }
                            // The order is insert, add to the list, then start. If StartTask
                            // throws, the record and the list entry remain and the catch below
                            // reports the error.
                            con.Insert(down);
                            DownList.Add(fileDown);
                            fileDown.StartTask();
                            App.notifier.ShowInformation("成功添加到下载队列");
                        }
                        else
                        {
                            App.notifier.ShowError("任务已经存在");
                        }
                    }
                }
                else
                {
                    App.notifier.ShowError("无效的链接");
                }
            }
            catch (Exception exception)
            {
                // Any exception, including database errors, is written to the console and shown as
                // an error toast.
                Console.WriteLine(exception);
                App.notifier.ShowError(exception.Message);
            }

        }

        /// <summary>
        /// 添加入下载列表等待计划时间下载
        /// </summary>
        /// <param name="down"></param>
        public void AddSchedulerTask(DownFileInfoModel down)
        {
            // Follows the same steps as AddTask, but the task is put in the Scheduler state
            // instead of being started, and exceptions are not caught here.
            using (var con = ViewModelLocator.Locator.GetConn())
            {
                if (down != null && !string.IsNullOrWhiteSpace(down.FileInfo))
                {
                    // TaskMode is set on the passed model even when it later turns out to be a
                    // duplicate.
                    down.TaskMode = TaskMode.Schedule;

                    if (con.Table<DownFileInfoModel>().FirstOrDefault(q => q.FileInfo == down.FileInfo) == null)
                    {
                        var fileDown = new FileDwonloader(down.FileInfo)
                        {
                            TaskData = down,
                            FileName = down.OnlineFileData.FileName,
                            State = DownState.Scheduler
                        };
                        if (!string.IsNullOrWhiteSpace(ViewModelLocator.Locator.Setting.SavePath))
                        {
                            down.SavePath = ViewModelLocator.Locator.Setting.SavePath;
                            fileDown.FileName = LocalFilePath(down.SavePath, down.OnlineFileData.FileName);
                        }
                        else
                        {
                            down.SavePath = AppDomain.CurrentDomain.BaseDirectory;
                            fileDown.FileName = LocalFilePath(down.SavePath, down.OnlineFileData.FileName);
                        }
                        con.Insert(down);
                        DownList.Add(fileDown);
                        App.notifier.ShowInformation("成功添加到下载队列");
                    }
                    else
                    {
                        App.notifier.ShowError("任务已经存在");
                    }
                }
                else
                {
                    App.notifier.ShowError("无效的链接");
                }
            }
        }

        /// <summary>
        /// 开启一个任务下载
        /// </summary>
        public void UpdateDownTask()
        {
            // Starts every task in the Waiting state in one pass; the limit in IsStartTaskEnable
            // is not checked here.
            foreach (FileDwonloader task in DownList)
            {
                if (task.State == DownState.Waiting)
                {
                    task.StartTask();
                }
            }
        }

        public void AddDownFinish(FileDwonloader down)
        {
            try
            {
                // Invoke runs the update on the UI thread and blocks the caller until it finishes,
                // since both collections are bound to the UI.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DownFinishList.Add(down);
                    // If down is not in DownList, IndexOf returns -1 and RemoveAt throws after
                    // down has already been added to DownFinishList. The catch then only logs the
                    // error, and the success toast is skipped.
                    DownList.RemoveAt(DownList.IndexOf(down));
                });
                App.notifier.ShowSuccess($"\"{down.TaskData.FileName}\"下载完成");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private static string LocalFilePath(string savePath, string fileName)
        {
            // Only the last segment of fileName is kept, so the file always lands directly in
            // savePath. For example, D:\Down with a/b/c.zip gives D:\Down\c.zip.
            return Path.Combine(savePath, Path.GetFileName(fileName));
        }

        public static void ShutDown()
        {
            try
            {
                // Runs shutdown.exe with -s -t 00 to shut Windows down with no delay; any failure
                // to start the process is swallowed.
                Process.Start(new ProcessStartInfo("shutdown.exe", "-s -t 00"));
            }
            catch
            {
            }
        }
    }
}
