/*
 * Plays a video ad on a page hosted in a Frame inside MainWindow, taking the video and click URLs
 * from the window's VideoAd. When the ad ends, fails or the button is clicked, GoBack clears the
 * source, leaves the page and resumes the window's own media. App keeps the first command-line
 * argument at startup.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Newtonsoft.Json;
using QuanoRix.ValreNex.Common;

namespace QuanoRix.ValreNex
{
    public partial class VideoAdPage : Page
    {
        public VideoAdPage()
        {
            InitializeComponent();
            // Playback waits for Loaded, when the page sits in its host, so the parent lookup can
            // reach MainWindow.
            this.Loaded += VideoAdPage_Loaded;
        }

        private void VideoAdPage_Loaded(object sender, RoutedEventArgs e)
        {
            var window = Helper.FindParent<MainWindow>(this);
            if (!string.IsNullOrWhiteSpace(window?.VideoAd?.Video))
            {
                mediaElement.Source = new Uri(window.VideoAd.Video);
                mediaElement.Play();
            }
        }

        public void GoBack()
        {
            // Clearing Source stops the ad so it does not keep playing after navigation.
            this.mediaElement.Source = null;
            var frame = Helper.FindParent<Frame>(this);
            // With no back history, an EmptyPage replaces the ad so the frame stops showing it.
            if (frame.CanGoBack)
            {
                frame.GoBack();
            }
            else 
            {
                frame.Navigate(new Views.EmptyPage());
            }

            var window = Helper.FindParent<MainWindow>(this);
            // The window's media resumes only if it has a source, and IsPlay is set to match.
            if (window.mediaElement.Source != null)
            {
                window.mediaElement.Play();
                window.IsPlay = true;
            }
        }

        private void MediaElement_OnMediaEnded(object sender, RoutedEventArgs e)
        {
            GoBack();
        }

        private void MediaElement_OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            GoBack();
        }

        private void MediaElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var window = Helper.FindParent<MainWindow>(this);
            if (!string.IsNullOrWhiteSpace(window?.VideoAd?.Click))
            {
                Uri link;
                // Only absolute http or https links are opened, after trimming whitespace;
                // relative or other-scheme values are ignored.
                if (Uri.TryCreate(window.VideoAd.Click.Trim(), UriKind.Absolute, out link)
                    && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(link.AbsoluteUri);
                }
            }
        }

        private void BtnFullScrren_OnClick(object sender, RoutedEventArgs e)
        {
            GoBack();
        }
    }

    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public static string PathArgs { get; set; }
        private void App_OnStartup(object sender, StartupEventArgs e)
        {
            // Only the first argument is kept; with none, PathArgs stays null.
            if (e.Args.Length > 0)
            {
                PathArgs = e.Args[0];
            }
        }
    }
}
