/*
 * Base class for flyout pages, giving them the shared view model locator, a reference to the main
 * window and a close command.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.ViewModel;
using System.Windows.Controls;

namespace QuanoRix.Downloader.View
{
    public class BaseFlyoutPage : Page
    {
        public ViewModelLocator Locator => ViewModelLocator.Locator;

        private MainWindow _parentWin;
        public MainWindow ParentWindow
        {
            get { return _parentWin; }
            set { _parentWin = value; }
        }

        /// <summary>
        /// ParentWindow must be set before the command runs. Close goes back one entry in the
        /// flyout frame, and reaching the initial EmptyPage makes the main window collapse the
        /// flyout. With no history, nothing happens.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (ParentWindow.FlyoutFrame.CanGoBack)
                    {
                        ParentWindow.FlyoutFrame.GoBack();
                    }
                });
            }
        }
    }
}
