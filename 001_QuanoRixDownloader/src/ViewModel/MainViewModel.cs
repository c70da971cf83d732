/*
 * Holds the main view's state. It loads the home index data, the file list and two kinds of
 * keyword search from DataApi endpoints through HttpHelper, and exposes them as properties that
 * raise change notifications. Commands either reload that data or pass the checked VideoInfoModel
 * items from FileList or SearchList to the shared DownManage, as immediate download tasks or as
 * scheduler tasks. Each search has a busy flag that blocks a second search of the same kind while
 * one runs, and that flag also drives the search's tips text. A carousel section keeps Focus and
 * SelectFocusIndex and works out the neighbouring ads with wrap-around.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.CommandWpf;

namespace QuanoRix.Downloader.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IndexData. It stays null until GetIndexDataAsync receives a reply
        /// whose Data is not null.
        /// </summary>
        private IndexDataJsonResultModel _indexData;


        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
        }
        /// <summary>
        /// The <see cref="IndexData" /> property's name.
        /// </summary>
        public IndexDataJsonResultModel IndexData
        {
            get => _indexData;

            set
            {
                // This is a reference comparison. Assigning the same instance raises no
                // notification, while a new object with equal content does raise one.
                if (_indexData != value)
                {
                    _indexData = value;
                    RaisePropertyChanged(() => IndexData);
                }
            }
        }




        /// <summary>
        /// The getter builds a new RelayCommand on every read. With no CanExecute given, the
        /// command is always enabled, and each run starts GetIndexDataAsync without waiting for an
        /// earlier run to finish.
        /// </summary>
        public System.Windows.Input.ICommand RefreshIndexCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await GetIndexDataAsync();
                });
            }
        }
        /// <summary>
        /// Awaits the ad setup on the shared Setting view model before requesting the index, so the
        /// two steps run in that order. A null reply or null Data leaves IndexData at its previous
        /// value. Exceptions from either step are not caught here.
        /// </summary>
        public async Task GetIndexDataAsync()
        {
            await ViewModelLocator.Locator.Setting.InitAdsAsync();
            var url = DataApi.IndexApi;
            var http = new HttpHelper();
            var data = await http.GetNetDataWithTimeOutAsyncTask<BaseDataJsonResultModel<IndexDataJsonResultModel>>(url);

            if (data?.Data != null)
            {
                IndexData = data.Data;

            }


        }

        /// <summary>
        /// Backing field for FileList. It stays null until a non-empty reply arrives.
        /// </summary>
        private IList<VideoInfoModel> _fileList;


        /// <summary>
        /// The <see cref="FileList" /> property's name.
        /// </summary>
        public IList<VideoInfoModel> FileList
        {

            get => _fileList;
            set
            {
                if (_fileList != value)
                {
                    _fileList = value;
                    RaisePropertyChanged(() => FileList);
                }
            }
        }
        /// <summary>
        /// A null or empty reply leaves FileList as it was, so a failed reload keeps the last list
        /// on screen. Unlike the searches, this method has no busy guard and no catch.
        /// </summary>
        public async Task GetFileListAsync()
        {
            var url = DataApi.FileList;

            var http = new HttpHelper();
            var data = await http.GetNetDataWithTimeOutAsyncTask<List<VideoInfoModel>>(url);
            if (data != null && data.Any())
            {
                FileList = data;
            }


        }
        public System.Windows.Input.ICommand GetFileListCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    await GetFileListAsync();
                });
            }
        }



        /// <summary>
        /// 下载文件命令
        /// </summary>
        public System.Windows.Input.ICommand DownFileCommand
        {
            get
            {
                // The VideoInfoModel comes from the command parameter and is passed to
                // DownManage.AddTask as given, with no null check here.
                return new RelayCommand<VideoInfoModel>(video =>
                {
                    ViewModelLocator.Locator.DownManage.AddTask(video);
                });
            }
        }
        /// <summary>
        /// 添加选择文件下载
        /// </summary>
        public System.Windows.Input.ICommand AddSelectFileToDwonCommand
        {
            get
            {
                // Walks FileList in order and queues each item whose IsChecked is true. Items are
                // not unchecked afterwards, so they stay selected in the view.
                return new RelayCommand(() =>
                {
                    if (FileList != null && FileList.Any())
                    {
                        foreach (var item in FileList)
                        {
                            if (item.IsChecked)
                            {
                                ViewModelLocator.Locator.DownManage.AddTask(item);
                            }
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 添加选择文件下载
        /// </summary>
        public System.Windows.Input.ICommand AddSelectSearchFileToDwonCommand
        {
            get
            {
                // Same steps as AddSelectFileToDwonCommand, but it reads SearchList, so it sees
                // only the results of the last SearchKeyWord call.
                return new RelayCommand(() =>
                {
                    if (SearchList != null && SearchList.Any())
                    {
                        foreach (var item in SearchList)
                        {
                            if (item.IsChecked)
                            {
                                ViewModelLocator.Locator.DownManage.AddTask(item);
                            }
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 添加选择文件到任务计划
        /// </summary>
        public System.Windows.Input.ICommand AddSelectFileToSchedulerCommand
        {
            get
            {
                // Sends the checked FileList items to DownManage.AddSchedulerTask instead of
                // AddTask.
                return new RelayCommand(() =>
                {
                    if (FileList != null && FileList.Any())
                    {
                        foreach (var item in FileList)
                        {
                            if (item.IsChecked)
                            {
                                ViewModelLocator.Locator.DownManage.AddSchedulerTask(item);
                            }
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 添加选择文件到任务计划
        /// </summary>
        public System.Windows.Input.ICommand AddSelectSearchFileToSchedulerCommand
        {
            get
            {
                // Sends the checked SearchList items to AddSchedulerTask. If SearchList is null or
                // empty, nothing is sent.
                return new RelayCommand(() =>
                {
                    if (SearchList != null && SearchList.Any())
                    {
                        foreach (var item in SearchList)
                        {
                            if (item.IsChecked)
                            {
                                ViewModelLocator.Locator.DownManage.AddSchedulerTask(item);
                            }
                        }
                    }
                });
            }
        }
        public async Task CheckUpdate()
        {

        }

        #region 搜索

        /// <summary>
        /// Null before any search, during a search (it is cleared at the start), and after a search
        /// that returned nothing.
        /// </summary>
        private IList<VideoInfoModel> _searchList;


        /// <summary>
        /// The <see cref="SearchList" /> property's name.
        /// </summary>
        public IList<VideoInfoModel> SearchList
        {
            get => _searchList;
            set
            {
                if (_searchList != value)
                {
                    _searchList = value;
                    RaisePropertyChanged(() => SearchList);
                }
            }
        }

        /// <summary>
        /// Three cases are checked in order: the busy message while searching, a count message (for
        /// example built from Count 5) when the list has items, and otherwise the no-results
        /// message. SearchList's setter does not refresh this property, but IsSearchBusy's setter
        /// does.
        /// </summary>
        public string SearchListTips
        {
            get
            {
                if (IsSearchBusy)
                {
                    return "正在为您搜索资源信息...";
                }
                else
                {
                    if (SearchList != null && SearchList.Any())
                    {
                        return "共搜索到" + SearchList.Count + "条资源信息，请选择您需要的下载";
                    }
                    else
                    {
                        return "暂无资源";
                    }
                }
            }
        }
        private bool _isSearchBusy;
        /// <summary>
        /// The <see cref="IsSearchBusy" /> property's name.
        /// </summary>
        public bool IsSearchBusy
        {
            get => _isSearchBusy;
            set
            {
                if (_isSearchBusy != value)
                {
                    _isSearchBusy = value;
                    RaisePropertyChanged(() => IsSearchBusy);
                    // The tips text depends on this flag, so its binding is refreshed along with
                    // it.
                    RaisePropertyChanged(() => SearchListTips);
                }
            }
        }
        /// <summary>
        /// Returns at once if a search is already running, so a second call neither queues nor
        /// cancels anything. SearchList is cleared before the request so that old results disappear
        /// while the busy message shows.
        /// </summary>
        public async Task SearchKeyWord(string keyword)
        {
            if (!IsSearchBusy)
            {
                try
                {
                    IsSearchBusy = true;
                    SearchList = null;
                    var url = DataApi.FileSearch(keyword);

                    var http = new HttpHelper();
                    var data = await http.GetNetDataWithTimeOutAsyncTask<List<VideoInfoModel>>(url);

                    // An empty reply leaves SearchList null, so the tips fall through to the
                    // no-results message.
                    if (data != null && data.Any())
                    {
                        SearchList = data;
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // This runs after a success, an empty reply or a swallowed exception alike.
                    // Because the list was assigned before this point, the refreshed tips count
                    // matches the new list.
                    IsSearchBusy = false;
                }
            }

        }
        #endregion 搜索


        #region 资源搜索

        /// <summary>
        /// Backing field for the resource search results. It has its own busy flag, separate from
        /// SearchList's, so the two searches can run at the same time.
        /// </summary>
        private IList<SearchResultItemModel> _searchResouceList;


        /// <summary>
        /// The <see cref="SearchResouceList" /> property's name.
        /// </summary>
        public IList<SearchResultItemModel> SearchResouceList
        {
            get => _searchResouceList;
            set
            {
                if (_searchResouceList != value)
                {
                    _searchResouceList = value;
                    RaisePropertyChanged(() => SearchResouceList);
                }
            }
        }

        /// <summary>
        /// Uses the same three-case order as SearchListTips, applied to SearchResouceList and
        /// IsSearchResouceBusy.
        /// </summary>
        public string SearchResouceListTips
        {
            get
            {
                if (IsSearchResouceBusy)
                {
                    return "正在为您搜索资源信息...";
                }
                else
                {
                    if (SearchResouceList != null && SearchResouceList.Any())
                    {
                        return "共搜索到" + SearchResouceList.Count + "条资源信息，请选择您需要的下载";
                    }
                    else
                    {
                        return "暂无资源";
                    }
                }
            }
        }
        private bool _isSearchResouceBusy;
        /// <summary>
        /// The <see cref="IsSearchResouceBusy" /> property's name.
        /// </summary>
        public bool IsSearchResouceBusy
        {
            get => _isSearchResouceBusy;
            set
            {
                if (_isSearchResouceBusy != value)
                {
                    _isSearchResouceBusy = value;
                    RaisePropertyChanged(() => IsSearchResouceBusy);
                    // Refreshes the tips text that depends on this flag.
                    RaisePropertyChanged(() => SearchResouceListTips);
                }
            }
        }
        /// <summary>
        /// Follows the same steps as SearchKeyWord. DataApi.Search receives the keyword plus fixed
        /// arguments, and the results are read from Data.List of a SearchJsonResultModel.
        /// </summary>
        public async Task SearchResouceKeyWord(string keyword)
        {
            if (!IsSearchResouceBusy)
            {
                try
                {
                    IsSearchResouceBusy = true;
                    SearchResouceList = null;
                    var url = DataApi.Search(keyword, "resource", "0", "20", "");

                    var http = new HttpHelper();
                    var data = await http.GetNetDataWithTimeOutAsyncTask<SearchJsonResultModel>(url);

                    // Any level of the reply may be null. A null at any level, or an empty list,
                    // leaves SearchResouceList null.
                    if (data?.Data?.List != null && data.Data.List.Any())
                    {
                        SearchResouceList = data.Data.List;
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    IsSearchResouceBusy = false;
                }
            }

        }
        #endregion 搜索



        #region 首页轮播

        /// <summary>
        /// Backing field for the carousel ad list.
        /// </summary>
        private IList<AdModel> _focus;

        /// <summary>
        /// The <see cref="Focus" /> property's name.
        /// </summary>
        public IList<AdModel> Focus
        {

            get => _focus;

            // NextAd and PreviousAd are computed from Focus, so replacing the list refreshes both
            // of them too.
            set
            {
                if (_focus != value)
                {
                    _focus = value;
                    RaisePropertyChanged(() => Focus);
                    RaisePropertyChanged(() => NextAd);
                    RaisePropertyChanged(() => PreviousAd);
                }
            }
        }

        private int _selectFocusIndex;

        /// <summary>
        /// The <see cref="SelectFocusIndex" /> property's name.
        /// </summary>
        public int SelectFocusIndex
        {
            get => _selectFocusIndex;

            // Changing the selected index moves both neighbours, so their bindings are refreshed
            // along with it.
            set
            {
                if (_selectFocusIndex != value)
                {
                    _selectFocusIndex = value;
                    RaisePropertyChanged(() => SelectFocusIndex);
                    RaisePropertyChanged(() => NextAd);
                    RaisePropertyChanged(() => PreviousAd);
                }
            }
        }
        /// <summary>
        /// 上一个广告
        /// </summary>
        public AdModel PreviousAd
        {
            get
            {
                // When Focus is null the lifted comparison is false, so a null list and lists with
                // zero or one ad all give null.
                if (Focus?.Count >= 2)
                {
                    // Wraps backwards. With three ads and SelectFocusIndex 0, previousAdIndex is
                    // -1, so the last ad (index 2) is returned. At index 2 it returns Focus[1].
                    var previousAdIndex = SelectFocusIndex - 1;
                    if (previousAdIndex >= 0)
                    {
                        return Focus[previousAdIndex];
                    }
                    else
                    {
                        return Focus.LastOrDefault();
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 下一个广告
        /// </summary>
        public AdModel NextAd
        {
            get
            {
                if (Focus?.Count >= 2)
                {
                    // Wraps forwards. With three ads and SelectFocusIndex 2, nextAdIndex is 3,
                    // which is not below Count, so the first ad is returned. At index 0 it returns
                    // Focus[1].
                    var nextAdIndex = SelectFocusIndex + 1;
                    if (nextAdIndex < Focus.Count)
                    {
                        return Focus[nextAdIndex];
                    }
                    else
                    {
                        return Focus.FirstOrDefault();
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion



    }
}
