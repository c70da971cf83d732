/*
 * Code-behind for the search result page; it only initializes its XAML components and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.View
{
    /// <summary>
    /// SearchResultPage.xaml 的交互逻辑
    /// </summary>
    public partial class SearchResultPage : Page
    {
        public SearchResultPage()
        {
            InitializeComponent();
        }

    }
}
