/*
 * Code-behind for the main window: it wires the window buttons to commands, loads the index data,
 * and routes clicks, searches and commands to two frames. DetailFrame shows resource pages and
 * search results over the tabs, and FlyoutFrame shows side pages such as settings, about and
 * add-task. Each frame starts on an EmptyPage and is collapsed whenever it navigates to that page,
 * so going back to the first entry hides it. A Show method is called before each navigation to
 * make the frame visible. A DispatcherTimer cycles the focus carousel every five seconds while its
 * list is loaded.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;
using QuanoRix.Downloader.View;
using QuanoRix.Downloader.ViewModel;
using System.Windows.Threading;

namespace QuanoRix.Downloader
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private TelemetryClient _client;
        DispatcherTimer timer;
        /// <summary>
        /// Backs SelectIndex and starts at 0.
        /// </summary>
        private int _selectIndex;

        public MainWindow()
        {
            this.InitializeComponent();

            this.CloseWinButton.Command = CloseCommand;
            this.MinWinButton.Command = MiniCommand;

            // Loaded can fire more than once, so each step checks state first: the telemetry
            // client is made only once, and placeholder pages go only into empty frames.
            this.Loaded += async (sender, e) =>
            {
                if (_client == null)
                {
                    var config = new TelemetryConfiguration(AppConfig.ApplicationInsightsKey);
                    _client = new TelemetryClient(config);
                    _client.TrackPageView(typeof(MainWindow).FullName);
                }
                else
                {
                    _client.TrackPageView(typeof(MainWindow).FullName);
                }
                // The index data is awaited before the frames get their placeholders and before
                // the optional update check runs.
                await App.Locator.Main.GetIndexDataAsync();

                // Navigating to EmptyPage gives the frame a first journal entry, so a later GoBack
                // can land on it and trigger the collapse in the Navigated handlers.
                if (DetailFrame.Content == null)
                {
                    DetailFrame.Navigate(new EmptyPage());
                }
                if (FlyoutFrame.Content == null)
                {
                    FlyoutFrame.Navigate(new EmptyPage());
                }

                if (App.Locator.Setting.IsCheckUpdate)
                {
                    App.Locator.Setting.CheckUpdateCommand.Execute(null);
                }
            };
            // Collapses the detail frame whenever it lands on the placeholder page, for example
            // after GoBack from the first resource page.
            this.DetailFrame.Navigated += (sender, e) =>
            {
               
                if (DetailFrame.Content is EmptyPage)
                {
                    HideDetailFrame();
                }

            };

            this.FlyoutFrame.Navigated += (sender, e) =>
            {
                if (FlyoutFrame.Content is EmptyPage)
                {
                    HideFlyoutFrame();
                }
            };

            BtnSetting.Command = SettingCommand;
        }

        /// <summary>
        /// Expression-bodied command properties build a new RelayCommand on each read; the
        /// constructor reads this one once and assigns it to the settings button.
        /// </summary>
        public ICommand SettingCommand => new RelayCommand(() =>
        {
            this.ShowFlyoutFrame(); this.FlyoutFrame.Navigate(new SettingFlyoutPage() { ParentWindow = this });
        });

        public void ShowDetailFrame()
        {
            this.DetailFrame.Visibility = Visibility.Visible;
        }

        public void HideDetailFrame()
        {
            this.DetailFrame.Visibility = Visibility.Collapsed;
        }


        public void ShowFlyoutFrame()
        {
            this.FlyoutFrame.Visibility = Visibility.Visible;
        }

        public void HideFlyoutFrame()
        {
            this.FlyoutFrame.Visibility = Visibility.Collapsed;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        private async void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only an element whose DataContext is a ResourceModel opens that resource's detail
            // page; any other context does nothing.
            var res = (sender as FrameworkElement).DataContext as ResourceModel;
            if (res != null)
            {
                this.ShowDetailFrame();
                DetailFrame.Navigate(new ResourceDetailPage(res.Id));
            }
        }

        public ICommand CloseCommand => new RelayCommand(Close);

        public ICommand MiniCommand => new RelayCommand(() =>
        {
            this.WindowState = WindowState.Minimized;
        });

        private void ButtonBack_OnClick(object sender, RoutedEventArgs e)
        {
            // With history, the frame goes back one page. With none, the content is cleared
            // instead, and null content is not an EmptyPage, so this path does not collapse the
            // frame.
            if (DetailFrame != null)
            {
                if (DetailFrame.CanGoBack)
                {
                    DetailFrame.GoBack();
                }
                else
                {
                    DetailFrame.Content = null;
                }
            }
        }

        private void ButtonAddDwon_OnClick(object sender, RoutedEventArgs e)
        {
            this.ShowFlyoutFrame(); this.FlyoutFrame.Navigate(new AddDownTaskPage() { ParentWindow = this });
        }

        private void ButtonStop_OnClick(object sender, RoutedEventArgs e)
        {
            // Rows whose context is not a FileDwonloader are skipped by the null-conditional call;
            // the restart handler below works the same way.
            var item = (sender as FrameworkElement).DataContext as FileDwonloader;
            item?.Stop();
        }

        private void BtnAbout_OnClick(object sender, RoutedEventArgs e)
        {
            this.ShowFlyoutFrame(); this.FlyoutFrame.Navigate(new AboutPage() { ParentWindow = this });
        }

        private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public ICommand GoGetWebSiteFavFlyoutPageCommand => new RelayCommand(() =>
        {
            this.ShowFlyoutFrame(); this.FlyoutFrame.Navigate(new GetWebSiteFavFlyoutPage() { ParentWindow = this });
        });

        private void ButtonRestar_OnClick(object sender, RoutedEventArgs e)
        {
            var item = (sender as FrameworkElement).DataContext as FileDwonloader;
            item?.StartTask();
        }

        public ICommand OpenScheduleSetPage => new RelayCommand(() =>
        {
            this.ShowFlyoutFrame(); this.FlyoutFrame.Navigate(new ScheduleSetPage() { ParentWindow = this });
        });

        private void GridArticle_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var res = (sender as FrameworkElement).DataContext as ArticleModel;
            if (res != null)
            {
                // A non-blank Url goes through OpenWebLink, so only absolute http or https links
                // open. Without one, the fixed article address with the article Id appended is
                // opened directly.
                if (!string.IsNullOrWhiteSpace(res.Url))
                {
                    OpenWebLink(res.Url);
                }
                else
                {
                    Process.Start("http://www.media-site.example/article/" + res.Id);
                }
            }
        }

        private async void SearchTextBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Searches only on Return with non-blank text. The search page is navigated to only
            // when it is not already shown, so repeated searches reuse one page instead of
            // stacking journal entries. The box is cleared after the search finishes.
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrWhiteSpace(SearchTextBox.Text))
                {
                    this.ShowDetailFrame();
                    if (!(this.DetailFrame.Content is SearchResoucePage))
                        this.DetailFrame.Navigate(new SearchResoucePage());

                    await
                        ViewModelLocator.Locator.Main.SearchResouceKeyWord(SearchTextBox.Text);

                    SearchTextBox.Text = string.Empty;
                }
            }
        }


        private async void SearchFileListTextBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrWhiteSpace(SearchFileListTextBox.Text))
                {
                    this.ShowDetailFrame();

                    // Same flow as the resource search, but for the file list and its own result
                    // page.
                    if (!(this.DetailFrame.Content is SearchResultPage))
                        this.DetailFrame.Navigate(new SearchResultPage());
                    await
                        ViewModelLocator.Locator.Main.SearchKeyWord(SearchFileListTextBox.Text);

                    SearchFileListTextBox.Text = string.Empty;
                }
            }
        }


        private void FavItem_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var res = (sender as FrameworkElement).DataContext as FavVideoModel;
            if (res != null)
            {
                this.ShowDetailFrame();
                DetailFrame.Navigate(new ResourceDetailPage(res.Id));
            }
        }

        public ICommand RefreshCommand => new RelayCommand(() =>
        {
            // Tab 0 clears IndexData before refreshing the index, tab 1 reloads the file list, and
            // other tabs are ignored.
            if (this.TabControl.SelectedIndex == 0)
            {
                ViewModelLocator.Locator.Main.IndexData = null;
                ViewModelLocator.Locator.Main.RefreshIndexCommand.Execute(null);
            }
            else if (this.TabControl.SelectedIndex == 1)
            {
                ViewModelLocator.Locator.Main.GetFileListCommand.Execute(null);
            }
        });

        private void BorderFocus_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the first focus entry is used, and only when it has a non-blank Url. A null
            // IndexData or FocusList ends quietly through the null-conditional chain.
            var focusModel = ViewModelLocator.Locator.Main.IndexData?.FocusList?.FirstOrDefault();
            if (focusModel != null && !string.IsNullOrWhiteSpace(focusModel.Url))
            {
                OpenWebLink(focusModel.Url);
            }
        }

        private static void OpenWebLink(string url)
        {
            Uri uri;
            // Opens the link only if it parses as an absolute URI with an http or https scheme.
            // Relative text and schemes such as file or mailto are ignored without a message.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }

        private void ListFocus_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The timer is built only once, even if the list loads again, and started again on
            // every load, since unloading stops it. The carousel starts at the first item.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(5000);
                timer.Tick += timer_Tick;
                if (ListFocus.Items.Count > 0)
                {
                    ListFocus.SelectedIndex = 0;
                }
            }
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Advances the carousel by one and wraps: with 3 items, index 2 goes back to 0, and
            // with no selection (-1) the increment selects 0. An empty list leaves the selection
            // alone.
            if (ListFocus.Items.Count > 0)
            {
                if (ListFocus.SelectedIndex == ListFocus.Items.Count - 1)
                {
                    ListFocus.SelectedIndex = 0;
                }
                else
                {
                    ListFocus.SelectedIndex++;
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Stop();
        }

        private void SelectFocus_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A negative index means nothing is selected. When Click contains the resource
                // address prefix, removing that prefix leaves the resource id, which opens the
                // detail page inside the app. Any other link goes through OpenWebLink. Exceptions
                // from the lookup, such as an index past the end of Focus, are caught and ignored.
                if (ViewModelLocator.Locator.Main.SelectFocusIndex >= 0)
                {
                    var adModel = ViewModelLocator.Locator.Main.Focus[ViewModelLocator.Locator.Main.SelectFocusIndex];

                    if (adModel != null && !string.IsNullOrWhiteSpace(adModel.Click))
                    {
                        if (adModel.Click.Contains("http://www.media-site.example/gresource/"))
                        {
                            var gid = adModel.Click.Replace("http://www.media-site.example/gresource/", "");
                            this.ShowDetailFrame();
                            this.DetailFrame.Navigate(new ResourceDetailPage(gid));
                        }
                        else
                        {
                            OpenWebLink(adModel.Click);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Setting a different index collapses the detail frame, so switching tabs hides any open
        /// detail page. Assigning the current value does nothing.
        /// </summary>
        public int SelectIndex
        {
            get { return _selectIndex; }
            set
            {
                if (_selectIndex != value)
                {
                    this._selectIndex = value;
                    this.HideDetailFrame();
                }
            }
        }
    }
}
