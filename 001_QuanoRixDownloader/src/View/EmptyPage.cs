/*
 * Blank placeholder page; the main window collapses a frame whenever that frame shows this page.
 */
using System.Windows.Controls;

namespace QuanoRix.Downloader.View
{
    public partial class EmptyPage : Page
    {
        public EmptyPage()
        {
            InitializeComponent();
        }
    }
}
