using System.Windows.Controls;

namespace QuanoRix.ValreNex.Views
{
    public partial class EmptyPage : Page
    {
        /// <summary>
        /// Placeholder content that the ad frame shows once the ad is over, so the film shows
        /// through.
        /// </summary>
        public EmptyPage()
        {
            InitializeComponent();
        }
    }
}
