/*
 * Code-behind for the settings flyout. It exposes a command that opens a Windows Forms folder
 * picker and stores the chosen folder as SavePath in the shared settings view model.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.View
{
    /// <summary>
    /// SettingFlyoutPage.xaml 的交互逻辑
    /// </summary>
    public partial class SettingFlyoutPage : BaseFlyoutPage
    {
        public SettingFlyoutPage()
        {
            InitializeComponent();
        }

        public ICommand SelectSavePathCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                    {
                        // Cancelling the dialog leaves the saved path unchanged. The using block
                        // disposes the dialog once it closes.
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            ViewModelLocator.Locator.Setting.SavePath = dlg.SelectedPath;
                        }
                    }
                });
            }
        }
    }
}
