/*
 * Code-behind for the search page. Clicking a result item navigates the nearest enclosing Frame to
 * a ResourceDetailPage for that item's id.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;
using QuanoRix.ValreNex.Common;

namespace QuanoRix.Downloader.View
{
    /// <summary>
    /// SearchResoucePage.xaml 的交互逻辑
    /// </summary>
    public partial class SearchResoucePage : Page
    {
        public SearchResoucePage()
        {
            InitializeComponent();
        }

        private void SearchItem_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext must be a SearchResultItemModel; any other context
            // makes the click do nothing.
            var data = ((FrameworkElement) sender).DataContext as SearchResultItemModel;
            if (data != null)
            {
                // If no ancestor Frame is found, the null-conditional call skips navigation.
                var parent = Helper.FindParent<Frame>(this);
                parent?.Navigate(new ResourceDetailPage(data.Itemid));
            }
        }
    }
}
