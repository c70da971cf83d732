using System;
using System.IO;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using QuanoRix.ValreNex.Model;

namespace QuanoRix.ValreNex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The ad that VideoAdPage plays before the film.
        /// </summary>
        public AdModel VideoAd { get; set; }

        public bool IsPlay { get; set; }

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The film is the file named by the first argument. The ad comes from the ad list that the
        /// Downloader caches as ad.json in the working folder; without one the film plays at once.
        /// </summary>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(App.PathArgs))
            {
                mediaElement.Source = new Uri(Path.GetFullPath(App.PathArgs));
            }
            try
            {
                if (File.Exists("ad.json"))
                {
                    var ads = JsonConvert.DeserializeObject<AdJsonResultModel>(File.ReadAllText("ad.json"));
                    VideoAd = ads?.Ads?.FirstOrDefault(q => !string.IsNullOrWhiteSpace(q.Video));
                }
            }
            catch { }

            if (VideoAd != null)
            {
                AdFrame.Navigate(new VideoAdPage());
            }
            else if (mediaElement.Source != null)
            {
                mediaElement.Play();
                IsPlay = true;
            }
        }
    }
}
