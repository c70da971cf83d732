/*
 * Code-behind for the schedule settings flyout; it only loads its XAML components.
 */
using System.Windows.Controls;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.View
{
    /// <summary>
    /// ScheduleSetPage.xaml 的交互逻辑
    /// </summary>
    public partial class ScheduleSetPage : BaseFlyoutPage
    {
        public ScheduleSetPage()
        {
            InitializeComponent();
        }
    }
}
