/*
 * Loads and saves the downloader's user settings, checks for a newer build, and refreshes a cached
 * ad list. Each setting lives as a key/value string row in a SQLite table, reached through a fresh
 * connection from ViewModelLocator on every GetSetting/SetSetting/DeleteSetting call. The
 * constructor fills the backing fields straight from those rows, and from then on each bound
 * property setter writes its new value back under a fixed key. Update checking and ad loading both
 * call the same init endpoint. The ad JSON is cached in "ad.json" in the working directory and
 * downloaded again only when the server reports newer ads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using SQLite;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace QuanoRix.Downloader.ViewModel
{
    public class SettingViewModel : MainViewModel
    {
        #region 定义变量

        /// <summary>
        /// Null until InitSetting finds a non-blank "SavePath" row, so the binding sees null on a
        /// first run.
        /// </summary>
        private string _savePath;
        private bool _isLuanchRun;
        private bool _isScheduleFinishShutDown;
        private bool _isCheckUpdate = true;
        /// <summary>
        /// Used until a "TaskNum" row parses as an int.
        /// </summary>
        private int _downTaskNum = 5;

        #endregion

        #region 属性
        /// <summary>
        /// Sent as the ver query value on both API URLs below.
        /// </summary>
        public const int AppVer = 2;
        #region 下载保存目录

        /// <summary>
        /// ["保存目录"绑定属性]
        /// </summary>
        public string SavePath
        {
            get { return _savePath; }
            set
            {
                // The equality guard keeps a binding echo of the same value from causing another
                // database write and change notification.
                if (_savePath != value)
                {
                    _savePath = value;
                    SetSetting("SavePath", value);
                    RaisePropertyChanged(() => SavePath);
                }
            }
        }

        #endregion

        #region 开机启动

        /// <summary>
        /// ["开机启动"绑定属性]
        /// </summary>
        public bool IsLuanchRun
        {
            get { return _isLuanchRun; }
            set
            {
                if (_isLuanchRun != value)
                {
                    // The field is updated before the shortcut call. A shortcut that could not be
                    // created turns the setting back off, and the checkbox is told so; a delete
                    // failure is swallowed.
                    _isLuanchRun = value;
                    const string lnkName = "示例下载器Pro";
                    if (value)
                    {
                        _isLuanchRun = StartAutomaticallyCreate(lnkName);
                    }
                    else
                    {
                        StartAutomaticallyDel(lnkName);
                    }
                    // Stores the outcome rather than the requested value, so a failed create is
                    // saved as "False".
                    SetSetting("IsLuanchRun", _isLuanchRun.ToString());
                    RaisePropertyChanged(() => IsLuanchRun);
                }
            }
        }

        #endregion

        #region 完成时自动关机

        /// <summary>
        /// ["完成时自动关机"绑定属性]
        /// </summary>
        public bool IsScheduleFinishShutDown
        {
            // Kept only in memory: no setting key is written here and InitSetting never reads one,
            // so it is false again after every restart.
            get { return _isScheduleFinishShutDown; }
            set
            {
                if (_isScheduleFinishShutDown != value)
                {
                    _isScheduleFinishShutDown = value;
                    RaisePropertyChanged(() => IsScheduleFinishShutDown);
                }
            }
        }

        #endregion

        #region 启动时检查更新

        /// <summary>
        /// ["启动时检查更新"绑定属性]
        /// </summary>
        public bool IsCheckUpdate
        {
            get { return _isCheckUpdate; }
            set
            {
                if (_isCheckUpdate != value)
                {
                    _isCheckUpdate = value;
                    SetSetting("IsCheckUpdate", value.ToString());
                    RaisePropertyChanged(() => IsCheckUpdate);
                }
            }
        }

        #endregion

        #region 下载任务数量

        /// <summary>
        /// ["下载任务数量"绑定属性]
        /// </summary>
        public int DownTaskNum
        {
            get { return _downTaskNum; }
            set
            {
                if (_downTaskNum != value)
                {
                    _downTaskNum = value;
                    // Stored under "TaskNum", not the property name, and InitSetting reads it back
                    // under that same key.
                    SetSetting("TaskNum", value.ToString());
                    RaisePropertyChanged(() => DownTaskNum);
                }
            }
        }

        #endregion
        #endregion

        #region 设置存数据据库(创建构造函数)

        public SettingViewModel()
        {
            InitSetting();
        }

        #endregion

        /// <summary>
        /// Assigns the backing fields directly instead of going through the setters, so loading
        /// writes nothing back, creates or deletes no shortcut, and raises no PropertyChanged. A
        /// row that is missing, blank or unparsable leaves the field default in place; for example
        /// "TaskNum" = "8" gives 8, while "abc" keeps 5.
        /// </summary>
        public void InitSetting()
        {
            #region 下载目录

            var savePath = GetSetting("SavePath");
            if (!string.IsNullOrWhiteSpace(savePath))
            {
                _savePath = savePath;
            }

            #endregion

            var taskNumStr = GetSetting("TaskNum");
            int taskNum;
            if (!string.IsNullOrWhiteSpace(taskNumStr) && int.TryParse(taskNumStr, out taskNum))
            {
                _downTaskNum = taskNum;
            }

            #region 开机启动

            // Only the stored flag is restored; whether the startup shortcut still exists on disk
            // is not checked.
            var isLuanchRun = GetSetting("IsLuanchRun");
            bool luachRun;
            if (!string.IsNullOrWhiteSpace(isLuanchRun) && bool.TryParse(isLuanchRun, out luachRun))
            {
                _isLuanchRun = luachRun;
            }

            #endregion
            #region 启动时检查更新

            var isCheckUpdate = GetSetting("IsCheckUpdate");
            bool checkUpdate;
            if (!string.IsNullOrWhiteSpace(isCheckUpdate) && bool.TryParse(isCheckUpdate, out checkUpdate))
            {
                _isCheckUpdate = checkUpdate;
            }

            #endregion

            #region 附加时间端下载

            // The schedule is stored as TimeSpan.Ticks in decimal text. A one-hour span, for
            // example, is saved as "36000000000" and FromTicks turns it back into one hour.
            var startTicks = GetSetting("ScheduleStartTimeTick");
            long start;
            if (!string.IsNullOrWhiteSpace(startTicks) && long.TryParse(startTicks, out start))
            {
                _scheduleStartTime = TimeSpan.FromTicks(start);
            }
            var endTicks = GetSetting("ScheduleEndTimeTick");
            long end;
            if (!string.IsNullOrWhiteSpace(endTicks) && long.TryParse(endTicks, out end))
            {
                _scheduleEndTime = TimeSpan.FromTicks(end);
            }

            #endregion
        }

        /// <summary>
        /// Returns the Value of the first row whose Key matches, or null when there is none. The
        /// connection is opened and disposed inside each call.
        /// </summary>
        public string GetSetting(string key)
        {
            using (var conn = ViewModelLocator.Locator.GetConn())
            {
                var model = conn.Table<SettingKeyModel>().FirstOrDefault(q => q.Key == key);
                if (model != null)
                {
                    return model.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Upserts the setting: it updates the first row with the key, or inserts a new one. Each
        /// property setter persists through this method.
        /// </summary>
        public string SetSetting(string settingKey, string settingValue)
        {
            using (var conn = ViewModelLocator.Locator.GetConn())
            {
                var model = conn.Table<SettingKeyModel>().FirstOrDefault(q => q.Key == settingKey);
                if (model != null)
                {
                    model.Value = settingValue;
                    conn.Update(model);
                }
                else
                {
                    conn.Insert(new SettingKeyModel() { Key = settingKey, Value = settingValue });
                }
            }
            return null;
        }

        /// <summary>
        /// Removes at most one row, the first match. Returns true only when a row was found and
        /// deleted.
        /// </summary>
        public bool DeleteSetting(string settingKey)
        {
            using (var conn = ViewModelLocator.Locator.GetConn())
            {
                var model = conn.Table<SettingKeyModel>().FirstOrDefault(q => q.Key == settingKey);
                if (model != null)
                {
                    conn.Delete(model);
                    return true;
                }
            }
            return false;
        }

        #region 附加时间段下载属性

        /// <summary>
        /// Field defaults used when no schedule rows are stored. The setters below persist them by
        /// tick count.
        /// </summary>
        private TimeSpan _scheduleStartTime = TimeSpan.FromTicks(756000000000);
        private TimeSpan _scheduleEndTime = TimeSpan.FromTicks(288000000000);

        public TimeSpan ScheduleStartTime
        {
            get { return _scheduleStartTime; }
            set
            {
                if (value != _scheduleStartTime)
                {
                    _scheduleStartTime = value;
                    SetSetting("ScheduleStartTimeTick", value.Ticks.ToString());
                    RaisePropertyChanged(() => ScheduleStartTime);
                }
            }
        }

        public TimeSpan ScheduleEndTime
        {
            get { return _scheduleEndTime; }
            set
            {
                if (value != _scheduleEndTime)
                {
                    _scheduleEndTime = value;
                    SetSetting("ScheduleEndTimeTick", value.Ticks.ToString());
                    RaisePropertyChanged(() => ScheduleEndTime);
                }
            }
        }

        /// <summary>
        /// 日期设置绑定开始时间
        /// </summary>
        public DateTime ScheduleStartDate
        {
            // Reads the span's ticks as a Windows file time, which is counted from the file-time
            // epoch in UTC. For a span shorter than a day the result's time of day equals the
            // span.
            get { return DateTime.FromFileTimeUtc(ScheduleStartTime.Ticks); }
            set
            {
                if (DateTime.FromFileTimeUtc(ScheduleStartTime.Ticks) != value)
                {

                    // Only TimeOfDay of the bound value is kept. Setting ScheduleStartTime
                    // persists the ticks and raises its own notification before this property's
                    // notification.
                    ScheduleStartTime = value.TimeOfDay;
                    RaisePropertyChanged(() => ScheduleStartDate);
                }

            }
        }
        /// <summary>
        /// 日期设置绑定结束时间
        /// </summary>
        public DateTime ScheduleEndDate
        {
            // Same file-time conversion as ScheduleStartDate, applied to the end span.
            get { return DateTime.FromFileTimeUtc(ScheduleEndTime.Ticks); }
            set
            {
                if (DateTime.FromFileTimeUtc(ScheduleEndTime.Ticks) != value)
                {
                    ScheduleEndTime = value.TimeOfDay;
                    RaisePropertyChanged(() => ScheduleEndDate);
                }
            }
        }
        #endregion

        public static string Version
        {
            get
            {
                // Reports the executing assembly's four-part version number as text.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Both endpoints are rebuilt on every read. Only the ver parameter changes, and it comes
        /// from AppVer.
        /// </summary>
        public string AppInitApi => "https://ctrl.app-api.example/app/init?platform=3&ver=" + AppVer;
        public string AppAdApi => "https://ctrl.app-api.example/app/ads?platform=3&ver=" + AppVer;

        public ICommand CheckUpdateCommand
        {
            // A new RelayCommand is built each time the getter is read, and it runs the same check
            // as startup.
            get { return new RelayCommand(async () => { await InitAndCheckUpdateAsync(); }); }
        }

        /// <summary>
        /// Opens the returned Url only when all of these hold: it is non-blank, parses as an
        /// absolute URI, uses http or https, and the user clicks OK. A null result or a missing URL
        /// does nothing.
        /// </summary>
        public async Task InitAndCheckUpdateAsync()
        {
            var result = await new HttpHelper().GetNetDataWithTimeOutAsyncTask<AppInitResultModel>(AppInitApi);
            Uri updateUri;
            if (!string.IsNullOrWhiteSpace(result?.Url) &&
                    Uri.TryCreate(result.Url, UriKind.Absolute, out updateUri) &&
                    (updateUri.Scheme == Uri.UriSchemeHttp || updateUri.Scheme == Uri.UriSchemeHttps) &&
                    MessageBox.Show("检查到新的版本,点击确定下载最新版本", "更新提示", MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                // Starting a URL hands it to the shell's default handler, normally the browser.
                Process.Start(updateUri.AbsoluteUri);
            }
        }

        public AdJsonResultModel AdJsonResult { get; set; }
        /// <summary>
        /// First loads the cached ad JSON, if any. A missing or unreadable file is ignored and
        /// leaves AdJsonResult null. With a cache, ads are downloaded again only when the init call
        /// reports a newer AdUpdateTime; without one they are always downloaded. Focus is then set
        /// from whatever result is held.
        /// </summary>
        public async Task InitAdsAsync()
        {
            try
            {
                using (var sr = new StreamReader("ad.json", Encoding.UTF8))
                {
                    var s = sr.ReadToEnd();
                    AdJsonResult = JsonConvert.DeserializeObject<AdJsonResultModel>(s);
                }
            }
            catch { }

            try
            {
                if (AdJsonResult != null)
                {
                    // Uses the explicit overload with a 10000 timeout and flags that differ from
                    // the defaults used by the update check.
                    var result = await new HttpHelper().GetNetDataWithTimeOutAsyncTask<AppInitResultModel>(AppInitApi, 10000, null, false, false, CancellationToken.None, false, false);

                    // Any exception in this block, whether from fetching, comparing, parsing or
                    // writing, is caught below and logged, leaving the cached result in place.
                    if (result.AdUpdateTime > AdJsonResult.AdUpdateTime)
                    {
                        var r = await new HttpHelper().GetNetStringWithTimeOutAsyncTask(AppAdApi);
                        if (!string.IsNullOrWhiteSpace(r))
                        {
                            // The response is parsed before it is written, so JSON that fails to
                            // parse never replaces the cached file.
                            AdJsonResult = JsonConvert.DeserializeObject<AdJsonResultModel>(r);
                            // The append flag is false, so the whole file is overwritten with the
                            // raw response text.
                            using (var sw = new StreamWriter("ad.json", false))
                            {
                                sw.Write(r);
                                sw.Close();
                            }
                        }
                    }
                }
                else
                {
                    var r = await new HttpHelper().GetNetStringWithTimeOutAsyncTask(AppAdApi);
                    if (!string.IsNullOrWhiteSpace(r))
                    {
                        AdJsonResult = JsonConvert.DeserializeObject<AdJsonResultModel>(r);
                        using (var sw = new StreamWriter("ad.json", false))
                        {
                            sw.Write(r);
                            sw.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }

            // Filters to ads whose AdType is 6. When no ad result could be loaded at all, Focus is
            // set to null.
            ViewModelLocator.Locator.Main.Focus = AdJsonResult?.Ads.Where(q => q.AdType == 6).ToList();
        }


        /// <summary>
        /// 创建快捷方式
        /// </summary>
        /// <param name="exeName">快捷方式名称</param>
        public bool StartAutomaticallyCreate(string exeName)
        {
            try
            {
                var shell = new IWshRuntimeLibrary.WshShell();
                // Builds the shortcut path as the user's Startup folder plus the name and ".lnk",
                // so the same name maps to the same file that StartAutomaticallyDel removes.
                var shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + exeName + ".lnk");
                shortcut.TargetPath = System.Windows.Forms.Application.ExecutablePath;
                // Uses the process's current directory at the moment of the call, which is not
                // necessarily the executable's folder.
                shortcut.WorkingDirectory = Environment.CurrentDirectory;
                // WSH window style 1 opens a normal window.
                shortcut.WindowStyle = 1;
                shortcut.Description = exeName + "_Ink";
                shortcut.Save();
                // Any COM or IO failure returns false instead of throwing, and IsLuanchRun stores
                // that result.
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// 删除快捷方式
        /// </summary>
        /// <param name="exeName">快捷方式名称</param>
        public bool StartAutomaticallyDel(string exeName)
        {
            try
            {
                // File.Delete does not throw when the file is already absent, so the method
                // returns true in that case too. Only errors such as access failures return false.
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + exeName + ".lnk");
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

}
