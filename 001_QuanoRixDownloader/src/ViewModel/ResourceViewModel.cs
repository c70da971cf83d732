/*
 * Holds the detail page state for one resource identified by Id. GetDetailAsync loads its
 * ResourceDetailModel, and GetFileListAsync loads its files grouped by season; each has its own
 * busy flag that stops overlapping loads, and each swallows exceptions. The loaded detail drives a
 * lazily built, small background image and supplies the fields copied into a favourite entry.
 * Season data is reordered into SeasonList and flattened into FileList. The select-all, download
 * and scheduler commands act only on the files of the season at SeasonSelectIndex, and pass
 * checked ones to the shared DownManage.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.CommandWpf;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;
using Newtonsoft.Json;
using System.Windows.Media.Imaging;

namespace QuanoRix.Downloader.ViewModel
{
    public class ResourceViewModel : ViewModelBase
    {

        /// <summary>
        /// Cache for Background. It is filled on the first read after Detail is set and then
        /// returned as it is.
        /// </summary>
        private BitmapImage _background;
        private ResourceDetailModel _detail;

        /// <summary>
        /// Set by the constructor and used as the key for the detail request, the file-list request
        /// and the more-resource address.
        /// </summary>
        public string Id { get; set; }

        public ResourceViewModel(string id)
        {
            this.Id = id;
        }
        /// <summary>
        /// The <see cref="Background" /> property's name.
        /// </summary>
        public BitmapImage Background
        {
            // The image is built once. While Detail is null the getter returns null and builds
            // nothing. The first read after Detail arrives creates the image, and later reads
            // return that same instance even if Detail changes.
            get
            {
                if (_background==null)
                {
                    if (Detail!=null)
                    {
                        var bitmapImage = new BitmapImage();
                        // BitmapImage takes these settings only between BeginInit and EndInit.
                        // EndInit starts loading from PosterB.
                        bitmapImage.BeginInit();
                        bitmapImage.UriSource = Detail.PosterB;
                        // WPF decodes the poster down to 24 pixels wide and scales the height to
                        // keep the aspect ratio, so only a tiny bitmap is held in memory.
                        bitmapImage.DecodePixelWidth = 24;
                        bitmapImage.EndInit();
                        _background = bitmapImage;
                    }
                }
                return _background;
            }
        }

        /// <summary>
        /// The <see cref="Detail" /> property's name.
        /// </summary>
        public ResourceDetailModel Detail
        {
            get
            {
                return _detail;
            }
            set
            {
                if (_detail != value)
                {
                    _detail = value;
                    RaisePropertyChanged(() => Detail);
                    // Background reads Detail, so its binding is told to re-read. That re-read is
                    // what builds the image once data arrives.
                    RaisePropertyChanged(() => Background);
                }
            }
        }
        private bool _isGetDetailBusy;
        /// <summary>
        /// The <see cref="IsGetDetailBusy" /> property's name.
        /// </summary>
        public bool IsGetDetailBusy
        {
            get => _isGetDetailBusy;
            set
            {
                if (_isGetDetailBusy != value)
                {
                    _isGetDetailBusy = value;
                    RaisePropertyChanged(() => IsGetDetailBusy);
                }
            }
        }

        private bool _isGetFileListBusy;
        /// <summary>
        /// The <see cref="IsGetFileListBusy" /> property's name.
        /// </summary>
        public bool IsGetFileListBusy
        {
            get => _isGetFileListBusy;
            set
            {
                if (_isGetFileListBusy != value)
                {
                    _isGetFileListBusy = value;
                    RaisePropertyChanged(() => IsGetFileListBusy);
                    RaisePropertyChanged(() => FileListTips);
                }
            }
        }

        /// <summary>
        /// The busy flag is set before the try block. A call made while busy returns at once.
        /// </summary>
        public async Task GetDetailAsync()
        {
            if (!IsGetDetailBusy)
            {
                IsGetDetailBusy = true;
                try
                {
                    var url = DataApi.ResourceDetailApi(Id, "1", "1");
                    var http = new HttpHelper();
                    var data = await http.GetNetDataWithTimeOutAsyncTask<BaseDataJsonResultModel<ResourceDetailModel>>(url);

                    // Only a null reply is skipped. A reply whose Data is null still assigns null,
                    // which clears Detail.
                    if (data != null)
                    {
                        Detail = data.Data;
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Released whether the request succeeded, returned nothing or threw.
                    IsGetDetailBusy = false;
                }
            }
        }

        /// <summary>
        /// Holds the files of all seasons flattened into one list. These are the same objects that
        /// SeasonList holds.
        /// </summary>
        private IList<ResourceFileInfoModel> _fileList;


        /// <summary>
        /// The <see cref="FileList" /> property's name.
        /// </summary>
        public IList<ResourceFileInfoModel> FileList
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
        /// The <see cref="FileListTips" /> property's name.
        /// </summary>
        public string FileListTips
        {
            // Depends on IsGetFileListBusy, which raises the change for it. GetFileListAsync fills
            // FileList with the files of every season in SeasonList.
            get
            {
                if (IsGetFileListBusy)
                {
                    return "正在为您搜索资源信息...";
                }
                else
                {
                    if (FileList != null && FileList.Any())
                    {
                        return "共搜索到" + FileList.Count + "条资源信息，请选择您需要的下载";
                    }
                    else
                    {
                        return "暂无资源";
                    }
                }
            }
        }

        /// <summary>
        /// Index into SeasonList used by the three file commands. Changing it does not change
        /// FileList or FileListTips.
        /// </summary>
        private int _seasonSelectIndex;
        /// <summary>
        /// The <see cref="SeasonSelectIndex" /> property's name.
        /// </summary>
        public int SeasonSelectIndex
        {
            get => _seasonSelectIndex;
            set
            {
                if (_seasonSelectIndex != value)
                {
                    _seasonSelectIndex = value;
                    RaisePropertyChanged(() => SeasonSelectIndex);
                }
            }
        }

        private IList<SeasonFileModel> _seasonList;
        /// <summary>
        /// The <see cref="SeasonList" /> property's name.
        /// </summary>
        public IList<SeasonFileModel> SeasonList
        {
            get => _seasonList;
            set
            {
                if (_seasonList != value)
                {
                    _seasonList = value;
                    RaisePropertyChanged(() => SeasonList);
                }
            }
        }

        /// <summary>
        /// A call while busy does nothing. Setting the flag inside try also refreshes FileListTips
        /// to the busy message before the request.
        /// </summary>
        public async Task GetFileListAsync()
        {
            if (!IsGetFileListBusy)
            {
                try
                {
                    IsGetFileListBusy = true;
                    var url = DataApi.ResourceItemlistApi(Id);

                    var http = new HttpHelper();
                    var data = await http.GetNetDataWithTimeOutAsyncTask<BaseDataJsonResultModel<SeasonFileModel[]>>(url);
                    if (data?.Data!=null && data.Data.Any())
                    {
                        
                        List<SeasonFileModel> seasonList = new List<SeasonFileModel>(); 
                        // Seasons below 100 come first, highest number first. Seasons above 100
                        // follow in the order the server sent them. A season of exactly 100
                        // matches neither filter and is left out. For example, seasons 1, 3, 101,
                        // 2 become 3, 2, 1, 101.
                        var sos = data.Data.Where(q => q.Season < 100).ToList();
                        seasonList.AddRange(sos.OrderByDescending(q => q.Season));

                        var tvs = data.Data.Where(q => q.Season > 100).ToList();
                        if (tvs.Count > 0)
                        {
                            seasonList.AddRange( tvs);
                        }
                        // A failed or empty reply leaves SeasonList and FileList unchanged.
                        SeasonList = seasonList;
                        // Seasons with a null File array are filtered out before SelectMany, which
                        // would throw on them. The files keep the season order built above.
                        FileList = seasonList.Where(q => q.File != null).SelectMany(q => q.File).ToList();
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Clearing the flag refreshes FileListTips after FileList was assigned, so the
                    // count shown matches the new list.
                    IsGetFileListBusy = false;
                }
            }
        }
        /// <summary>
        /// Nested type for one entry of the item-list reply. Newtonsoft.Json maps the JSON keys
        /// season and file onto its two properties.
        /// </summary>
        public class SeasonFileModel
        {
            [JsonProperty("season")]
            public int Season { get; set; }
            [JsonProperty("file")]
            public ResourceFileInfoModel[] File { get; set; }
        }

        /// <summary>
        ///全选文件
        /// </summary>
        public System.Windows.Input.ICommand SetFileListAllCheckCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A null SeasonList, an index outside it (-1 when no season is selected) or a
                    // season without a File array skips the block.
                    if (SeasonList?.ElementAtOrDefault(SeasonSelectIndex)?.File?.Any() == true)
                    {
                        // Only the selected season's files are checked. Because FileList holds the
                        // same objects, the checked state shows there too. Files of other seasons
                        // are left as they were.
                        foreach (var item in SeasonList[SeasonSelectIndex].File)
                        {
                            item.IsChecked = true;
                        }
                    }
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
                return new RelayCommand(() =>
                {
                    // Only checked files of the selected season are queued. Checked files in other
                    // seasons are ignored until that season is selected.
                    if (SeasonList?.ElementAtOrDefault(SeasonSelectIndex)?.File?.Any() == true)
                    {
                        foreach (var item in SeasonList[SeasonSelectIndex].File)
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
                return new RelayCommand(() =>
                {
                    if (SeasonList?.ElementAtOrDefault(SeasonSelectIndex)?.File?.Any() == true)
                    {
                        // Same selection rule as the download command, but each checked file goes
                        // to AddSchedulerTask.
                        foreach (var item in SeasonList[SeasonSelectIndex].File)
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

        public System.Windows.Input.ICommand MoreResourceCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Process.Start hands the address to the shell, which opens it with the
                    // default handler. Id is appended as it is, without escaping.
                    System.Diagnostics.Process.Start("http://www.media-portal.example/resource/list/" + Id);
                });
            }
        }

        public System.Windows.Input.ICommand AddFavCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    AddToFav();
                });
            }
        }
        /// <summary>
        /// Does nothing while Detail is null. Each poster value goes through ?.ToString(), so a
        /// missing poster stays null in the favourite instead of throwing. The second argument to
        /// AddFavItem is passed as true.
        /// </summary>
        public void AddToFav()
        {
            if (Detail!=null)
            {
                var fav = new FavVideoModel()
                {
                    Cnname = Detail.Cnname,
                    Enname = Detail.Enname,
                    Area = Detail.Area,
                    Id = Detail.Id,
                    Category = Detail.Category,
                    Poster = Detail.Poster?.ToString(),
                    PosterA = Detail.PosterA?.ToString(),
                    PosterB = Detail.PosterB?.ToString(),
                    PosterM = Detail.PosterM?.ToString(),
                    PosterS = Detail.PosterS?.ToString(),
                    PlayStatus = Detail.PlayStatus
                };
                ViewModelLocator.Locator.User.AddFavItem(fav, true);
            }

        }
    }
}
