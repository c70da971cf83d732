/*
 * Holds the signed-in user and the user's favourite videos for binding. UserInfo is loaded from
 * the UserInfo setting when the class is constructed, and it is written back or deleted on each
 * change, which also raises IsUserLogin. Login, logout and profile fetches build URLs through
 * DataApi and call HttpHelper with a 10 * 1000 timeout, returning null when they fail. Favourites
 * are kept in a local SQLite table mirrored by a lazily filled ObservableCollection.
 * GetUserFavFetchListAsync pages the server's favourite list ten items at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;

namespace QuanoRix.Downloader.ViewModel
{
    public class UserViewModel : ViewModelBase
    {
        public static string Limit = "10";

        #region Reg

        private string _regUserName;
        public string RegUserName
        {
            get { return _regUserName; }
            set
            {
                if (_regUserName != value)
                {
                    _regUserName = value;
                    RaisePropertyChanged(() => RegUserName);
                }
            }
        }

        private string _regPassword;
        public string RegPassword
        {
            get { return _regPassword; }
            set
            {
                if (_regPassword != value)
                {
                    _regPassword = value;
                    RaisePropertyChanged(() => RegPassword);
                }
            }
        }

        private CommandBoxItem _selectSex;
        public CommandBoxItem SelectSex
        {
            // On first read this picks the Man entry from SexList and stores it, so the selection
            // is 男 until set.
            get { return _selectSex ?? (_selectSex = SexList.FirstOrDefault(q => q.Value == UserSex.Man)); }
            set
            {
                if (_selectSex != value)
                {
                    _selectSex = value;
                    RaisePropertyChanged(() => SelectSex);
                }
            }
        }

        private IList<CommandBoxItem> _sexList;
        public IList<CommandBoxItem> SexList
        {
            get
            {
                // Built once and then reused, so the default SelectSex is one of these exact
                // instances; CommandBoxItem has no Equals, so matching is by reference.
                return _sexList ?? (_sexList = new List<CommandBoxItem>
                    {
                        new CommandBoxItem {Name = "保密", Value = UserSex.Privary},
                        new CommandBoxItem {Name = "男", Value = UserSex.Man},
                        new CommandBoxItem {Name = "女", Value = UserSex.Female},
                        new CommandBoxItem {Name = "未知", Value = UserSex.Unknown}
                    });
            }
        }

        public class CommandBoxItem
        {
            public string Name { get; set; }
            public UserSex Value { get; set; }
        }

        /// <summary>
        /// Privary is 0, so a default UserSex value is Privary, not Man.
        /// </summary>
        public enum UserSex
        {
            Privary = 0,
            Man = 1,
            Female = 2,
            Unknown = 3
        }

        #endregion

        public bool IsUserLogin
        {
            // Both Token and Uid must be non-blank; a UserInfo lacking either counts as logged
            // out.
            get { return UserInfo != null && !string.IsNullOrWhiteSpace(UserInfo.Token) && !string.IsNullOrWhiteSpace(UserInfo.Uid); }
        }

        #region SignStatus

        private SignStatusJsonResultModel.SignStatusModel _signStatus;
        public SignStatusJsonResultModel.SignStatusModel SignStatus
        {
            get { return _signStatus; }
            set
            {
                if (_signStatus != value)
                {
                    _signStatus = value;
                    RaisePropertyChanged(() => SignStatus);
                }
            }
        }
        /// <summary>
        /// Declares its own typed Data for the data key, whereas UserJsonResultModel reads its data
        /// through ToString and reparses it.
        /// </summary>
        public class SignStatusJsonResultModel : BaseJsonResultModel
        {
            [JsonProperty("data")]
            public SignStatusModel Data { get; set; }

            public class SignStatusModel
            {
                [JsonProperty("group_name")]
                public string GroupName { get; set; }

                [JsonProperty("need_day")]
                public int NeedDay { get; set; }

                [JsonProperty("last_sign")]
                public string[] LastSign { get; set; }

                [JsonProperty("sign_times")]
                public string SignTimes { get; set; }
            }
        }

        #endregion

        #region UserInfo

        /// <summary>
        /// Goes through the UserInfo setter, which writes the same JSON back to the setting and
        /// raises change events. This needs ViewModelLocator.Locator and its Setting to be
        /// resolvable already.
        /// </summary>
        public UserViewModel()
        {
            var userInfoStr = ViewModelLocator.Locator.Setting.GetSetting("UserInfo");
            if (!string.IsNullOrWhiteSpace(userInfoStr))
            {
                UserInfo = JsonConvert.DeserializeObject<UserDataModel>(userInfoStr);
            }
        }
         
        private UserDataModel _userInfo;
        public UserDataModel UserInfo
        {
            get { return _userInfo; }
            set
            {
                // Compares references, so assigning a new object with equal content still saves
                // again and raises events.
                if (_userInfo != value)
                {
                    _userInfo = value;
                    // Null removes the stored setting, so the next start restores no login.
                    if (_userInfo != null)
                    {
                        var str = JsonConvert.SerializeObject(value);
                        ViewModelLocator.Locator.Setting.SetSetting("UserInfo", str);
                    }
                    else
                    {
                        ViewModelLocator.Locator.Setting.DeleteSetting("UserInfo");
                    }
                    RaisePropertyChanged(() => UserInfo);
                    RaisePropertyChanged(() => IsUserLogin);
                }
            }
        }

        /// <summary>
        /// Unlike LoginAsync, this does not assign UserInfo; the result goes only to the caller. An
        /// exception or a reply without data yields null.
        /// </summary>
        public async Task<UserDataModel> GetUserInfo(string uid, string token)
        {
            try
            {
                var url = DataApi.UserGetInfo(uid, token);

                var user = await new HttpHelper().GetNetDataWithTimeOutAsyncTask<UserJsonResultModel>(url, 10 * 1000);
                if (user != null && user.Data != null)
                {
                    return user.GetUser();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private bool _isLoginBusy;
        public bool IsLoginBusy
        {
            get { return _isLoginBusy; }
            set
            {
                if (_isLoginBusy != value)
                {
                    _isLoginBusy = value;
                    RaisePropertyChanged(() => IsLoginBusy);
                }
            }
        }

        public async Task<UserJsonResultModel> LoginAsync(string account, string password)
        {
            // A call made while a login is running returns null at once, the same result as a
            // failed login.
            if (IsLoginBusy)
            {
                return null;
            }
            try
            {
                IsLoginBusy = true;
                var url = DataApi.UserLogin();
                var user = await new HttpHelper().GetNetDataWithTimeOutAsyncTask<UserJsonResultModel>(url, 10 * 1000, DataApi.UserLoginForm(account, password), true);
                if (user != null && user.Data != null)
                {
                    // Assigning UserInfo here saves the user and raises IsUserLogin before the
                    // response is returned.
                    UserInfo = user.GetUser();
                    return user;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, exceptions included, so a failed request does not leave
                // later logins blocked.
                IsLoginBusy = false;
            }
            return null;
        }

        /// <summary>
        /// Each read creates a new RelayCommand that starts LogoutAsync and ignores the user it
        /// returns.
        /// </summary>
        public ICommand LogoutCommand
        {
            get
            {
                //注销需要网络请求
                return new RelayCommand(async () => await LogoutAsync());
            }
        }
        public async Task<UserDataModel> LogoutAsync()
        {
            try
            {
                // Without a usable Uid and Token no request is sent; UserInfo is cleared and null
                // returned.
                if (UserInfo == null
                    || string.IsNullOrWhiteSpace(UserInfo.Uid)
                    || string.IsNullOrWhiteSpace(UserInfo.Token))
                {
                    UserInfo = null;
                    return UserInfo;
                }

                var userInfo = UserInfo;

                // Sends the whole stored profile, read from a local copy taken before the await.
                var url = DataApi.UserLogout(userInfo.Uid, userInfo.Token, userInfo.Nickname, userInfo.Sex, userInfo.Email, userInfo.Userpic, userInfo.GroupName);
                var json = await new HttpHelper().GetNetStringWithTimeOutAsyncTask(url, 10 * 1000);
                //无论成功与否 统一抹去UserInfo 
                UserInfo = null;
                // A reply carrying data returns that parsed user. An empty or data-less reply
                // returns null, with UserInfo already cleared.
                if (!string.IsNullOrWhiteSpace(json))
                {
                    var result = JsonConvert.DeserializeObject<UserJsonResultModel>(json);
                    if (result != null && result.Data != null)
                    {
                        UserInfo = null;
                        return result.GetUser();
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public class UserJsonResultModel : BaseJsonResultModel
        {
            /// <summary>
            /// Reparses Data from its ToString text, so it depends on that text being JSON. A parse
            /// error is swallowed and gives null.
            /// </summary>
            public UserDataModel GetUser()
            {
                if (Data != null)
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<UserDataModel>(Data.ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }
        }
        #endregion

        #region UserFavList

        private IList<FavVideoModel> _userFavFetchList;
        public IList<FavVideoModel> UserFavFetchList
        {
            // Read from the FavVideoModel table only on first access; after that, AddFavItem and
            // DeleteFavItem keep this collection in step with the table.
            get
            {
                if (_userFavFetchList == null)
                {
                    _userFavFetchList = new ObservableCollection<FavVideoModel>();
                    using (var conn = ViewModelLocator.Locator.GetConn())
                    {
                        var favList = conn.Table<FavVideoModel>().ToList();
                        if (favList.Any())
                        {
                            foreach (var favVideoModel in favList)
                            {
                                _userFavFetchList.Add(favVideoModel);
                            }
                        }
                    }
                }
                return _userFavFetchList;
            }
        }

        /// <summary>
        /// 从本地数据库添加收藏 
        /// </summary>
        /// <param name="fav"></param>
        /// <param name="isShowMessage"></param>
        public void AddFavItem(FavVideoModel fav, bool isShowMessage = false)
        {
            if (fav == null)
                return;

            using (var conn = ViewModelLocator.Locator.GetConn())
            {
                // A duplicate is judged by Id against the database, not against the in-memory
                // list.
                var favExists = conn.Table<FavVideoModel>().FirstOrDefault(q => q.Id == fav.Id);
                if (favExists != null)
                {
                    if (isShowMessage)
                    {
                        MessageBox.Show("重复的收藏记录");
                    }
                }
                else
                {
                    // The item goes into both the bound collection and the table, so the two stay
                    // in step.
                    UserFavFetchList.Add(fav);
                    conn.Insert(fav);
                    if (isShowMessage)
                    {
                        MessageBox.Show("添加收藏成功");
                    }
                }
            }
        }

        /// <summary>
        /// 从本地数据库删除一个收藏记录
        /// </summary>
        /// <param name="fav"></param>
        /// <param name="isShowMessage"></param>
        public void DeleteFavItem(FavVideoModel fav, bool isShowMessage = false)
        {
            if (fav == null)
                return;

            using (var conn = ViewModelLocator.Locator.GetConn())
            {
                var favExists = conn.Table<FavVideoModel>().FirstOrDefault(q => q.Id == fav.Id);
                if (favExists != null)
                {
                    // The database match is by Id, but Remove is given fav itself, so the bound
                    // list only changes if it holds an item equal to fav.
                    UserFavFetchList.Remove(fav);
                    conn.Delete(fav);
                    if (isShowMessage)
                    {
                        MessageBox.Show("删除收藏成功");
                    }
                }
                else
                {
                    if (isShowMessage)
                    {
                        MessageBox.Show("删除收藏失败");
                    }
                }
            }
        }


        private bool _isUserFavLoading;
        public bool IsUserFavLoading
        {
            get { return _isUserFavLoading; }
            set
            {
                if (_isUserFavLoading != value)
                {
                    _isUserFavLoading = value;
                    RaisePropertyChanged(() => IsUserFavLoading);
                }
            }
        }

        private int _userFavCount;
        public int UserFavCount
        {
            get { return _userFavCount; }
            set
            {
                if (_userFavCount != value)
                {
                    _userFavCount = value;
                    RaisePropertyChanged(() => UserFavCount);
                }
            }
        }

        /// <summary>
        /// Set from tempList.Count on each round; no page number is carried from one call to the
        /// next.
        /// </summary>
        private int _userFavPage;
        //网络读取用户收藏列表
        public async Task<IList<FavVideoModel>> GetUserFavFetchListAsync()
        {
            var tempList = new List<FavVideoModel>();//最终返回列表
            // A call made while another is loading gets an empty list at once, which reads the
            // same as having no favourites.
            if (IsUserFavLoading)
            {
                return tempList;
            }
            try
            {
                IsUserFavLoading = true;//开始读取
                // Yields after the loading flag is raised, so control returns to the caller before
                // any request starts.
                await Task.Delay(10);

                // With no token or uid no request is made, and the empty list comes back.
                if (string.IsNullOrWhiteSpace(UserInfo?.Token) || string.IsNullOrWhiteSpace(UserInfo.Uid))
                {
                    return tempList;
                }
                var hasMore = true;//默认有下一页 
                do
                {
                    // The page number follows from the items held: 0 gives page 1, 10 gives page
                    // 2, and 20 gives page 3.
                    _userFavPage = (tempList.Count / 10) + 1;//拉取新的一页
                    var url = DataApi.UserFavFetchlist(UserInfo.Uid, UserInfo.Token, _userFavPage, 10);
                    var json = await new HttpHelper().GetNetStringWithTimeOutAsyncTask(url, 10 * 1000);
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        var result = JsonConvert.DeserializeObject<FavFetchListJsonResultMode>(json);
                        if (result?.Data != null && result.Data.List.Any())
                        {
                            var count = tempList.Count;
                            //向临时列表添加当前正在读取的页
                            tempList.AddRange(result.Data.List.Where(fetchListItemModel => tempList.All(q => q.Id != fetchListItemModel.Id)));
                            // A page of items all held already leaves the count, and so the page
                            // number, unchanged: it would be asked for again without end.
                            if (tempList.Count == count)
                            {
                                hasMore = false;
                            }
                        }
                        else
                        {
                            hasMore = false;//无论当前读取有没有错误,读取到的集合里面没有数据则认为没有后续页
                        }
                        // For example, pages of 10 and 10 give 20 and fetch page 3, and 7 more
                        // give 27, which ends the loop. Dropped duplicates can also leave a count
                        // that is not a multiple of 10 and end it early.
                        if (tempList.Count % 10 != 0) //未满一页 不需要再继续读取
                        {
                            hasMore = false;//设置为已经没有下一页
                        }
                    }
                    else
                    {
                        // An empty reply ends paging and returns whatever was gathered so far.
                        hasMore = false;
                    }
                } while (hasMore);
            }
            catch (Exception)
            {
                // Any exception discards the pages already read and returns null, unlike the early
                // exits, which return a list.
                return null;
            }
            finally
            {
                IsUserFavLoading = false;
            }
            return tempList;
        }

        /// <summary>
        /// The count arrives as a string and is not used by the paging, which goes by the length of
        /// the list.
        /// </summary>
        public class FavFetchListJsonResultMode : BaseJsonResultModel
        {
            [JsonProperty("data")]
            public FavFetchDataModel Data { get; set; }

            public class FavFetchDataModel
            {
                [JsonProperty("count")]
                public string Count { get; set; }

                [JsonProperty("list")]
                public FavVideoModel[] List { get; set; }
            }
        }

        #endregion

    }
}
