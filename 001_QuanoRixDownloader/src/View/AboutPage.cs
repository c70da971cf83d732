/*
 * About flyout page: its close button goes back in the flyout frame, and the email button opens
 * the default mail client with a mailto address.
 */
using System.Diagnostics;
using GalaSoft.MvvmLight.CommandWpf;

namespace QuanoRix.Downloader.View
{
    public partial class AboutPage : BaseFlyoutPage
    {
        public AboutPage()
        {
            InitializeComponent();
            CloseWinButton.Command = this.CloseCommand;
        }

        private void BtnEmail_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Process.Start("mailto:support@media-site.example");
        }
    }
}
