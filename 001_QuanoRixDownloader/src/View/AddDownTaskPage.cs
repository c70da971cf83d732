/*
 * Flyout page that turns a typed address into a download task and hands it to the download
 * manager.
 */
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using QuanoRix.Downloader.Model;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.View
{
    public partial class AddDownTaskPage : BaseFlyoutPage
    {
        public AddDownTaskPage()
        {
            InitializeComponent();
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(TextFileUrl.Text))
            {
                var model = new DownFileInfoModel { FileInfo = TextFileUrl.Text };
                // The address is accepted only if the model built from it yields a non-blank
                // online file id. Otherwise it shows the same error message as for empty input.
                // After a task is added, the flyout goes back.
                if (!string.IsNullOrWhiteSpace(model.OnlineFileData?.FileId))
                {
                    ViewModelLocator.Locator.DownManage.AddTask(model);
                    CloseCommand.Execute(null);

                }
                else
                {
                    MessageBox.Show("无效的地址请重新输入");
                }

            }
            else
            {
                MessageBox.Show("无效的地址请重新输入");
            }
        }
    }
}
