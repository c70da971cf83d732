/*
 * Code-behind for a flyout that imports the user's favourites from the website. If no user is
 * logged in, it first logs in with the typed name and password. It then fetches the favourite
 * list, adds each item locally and closes the flyout. It also shows or hides a placeholder over
 * the password box as the password changes.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using System.Threading.Tasks;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.View
{
    /// <summary>
    /// GetWebSiteFavFlyoutPage.xaml 的交互逻辑
    /// </summary>
    public partial class GetWebSiteFavFlyoutPage : BaseFlyoutPage
    {
        public GetWebSiteFavFlyoutPage()
        {
            InitializeComponent();
        }

        public ICommand GetOnlineFavCommand
        {
            get
            {
                // A new RelayCommand is built on every get, and the async lambda runs as a plain
                // Action, so Execute returns before the import finishes.
                return new RelayCommand(async () => {
                    await GetOnlineFavAsync();
                });
            }
        }

        public async Task GetOnlineFavAsync()
        {
            if (!Locator.User.IsUserLogin)
            {
                // With no login yet, blank input stops the import here before any network call.
                if (string.IsNullOrWhiteSpace(TxtUserName.Text)|| string.IsNullOrWhiteSpace(TxtPassword.Password))
                {
                    MessageBox.Show("请输入有效的用户信息");
                    return;
                }
                var result = await Locator.User.LoginAsync(TxtUserName.Text, TxtPassword.Password);
                if (result != null)
                {
                    if (!string.IsNullOrWhiteSpace(result.Info))
                    {
                        MessageBox.Show(result.Info);
                    }
                    // When login succeeds the flyout closes here. The login check below is then
                    // true as well, so the import still runs in the same call.
                    if (Locator.User.IsUserLogin)
                    {
                        CloseCommand.Execute(null);
                    }
                }
            }
            if (Locator.User.IsUserLogin)
            {
                var fav = await Locator.User.GetUserFavFetchListAsync();
                foreach (var model in fav)
                {
                    Locator.User.AddFavItem(model, false);
                }
                CloseCommand.Execute(null);
                MessageBox.Show("成功导入网站收藏数据");
            }
        }

        private void TxtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The placeholder text is visible only while the password box is empty.
            if (TxtPassword.Password.Length > 0)
            {
                TxtPlBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                TxtPlBlock.Visibility = Visibility.Visible;
            }
        }
    }
}
