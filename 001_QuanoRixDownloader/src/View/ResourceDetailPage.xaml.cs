/*
 * Shows one resource's details. It builds a ResourceViewModel for the given id and binds it as the
 * DataContext. On Loaded it fetches the detail and then the file list, in that order. A button
 * toggles the description between a 64-unit height cap and full height.
 */
using System.Windows;
using System.Windows.Controls;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.View
{
    /// <summary>
    /// ResourceDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceDetailPage : Page
    {
        public ResourceViewModel Vm { get; set; }

        public ResourceDetailPage(string resourceId)
        {
            Vm = new ResourceViewModel(resourceId);
            InitializeComponent();
            DataContext = Vm;
            // The two fetches are awaited one after the other, so the file list is requested only
            // after the detail call completes.
            Loaded += async (sender, e) =>
            {
                await Vm.GetDetailAsync();
                await Vm.GetFileListAsync();
            };
        }

        private void ButtonEx_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a MaxHeight of exactly 64 counts as collapsed. Any other value is treated as
            // expanded, so the next click collapses it.
            if (TxtContent.MaxHeight == 64)
            {
                TxtContent.MaxHeight = double.MaxValue;
                ButtonEx.Content = "收起全文";
            }
            else
            {
                TxtContent.MaxHeight = 64;
                ButtonEx.Content = "展开全文";
            }
        }
    }
}
