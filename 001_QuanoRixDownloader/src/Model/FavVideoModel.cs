/*
 * Represents a favourited video, read from JSON by its lower-case keys and stored in the SQLite
 * table "fav" keyed by the server's id. IconPath and prevue are marked Ignore, so neither is
 * written to the table; DeleteCommand lets a list row remove itself through the User view model.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SQLite;
using System.Windows;
using System.Windows.Input;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.ViewModel;

namespace QuanoRix.Downloader.Model
{
    [Table("fav")]
    public class FavVideoModel
    {
        public ICommand DeleteCommand
        {
            get
            {
                // Each read returns a new command; it calls DeleteFavItem on the User view model
                // with this item and false.
                return new RelayCommand(() =>
                {
                    ViewModelLocator.Locator.User.DeleteFavItem(this, false);
                });
            }
        }
        [Ignore]
        public string IconPath
        {
            get
            {
                // Only the exact, case-sensitive channel "tv" picks the TV icon; any other value,
                // null included, gets the movie icon.
                if (Channel == "tv")
                {
                    return "Assets/Image/icon_tv.png";
                }
                else
                {
                    return "Assets/Image/icon_movie.png";
                }
            }
        }

        /// <summary>
        /// The JSON id is also the primary key, so two items with one id cannot be stored as
        /// separate rows.
        /// </summary>
        [JsonProperty("id"), PrimaryKey]
        public string Id { get; set; }

        [JsonProperty("poster")]
        public string Poster { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("cnname")]
        public string Cnname { get; set; }

        [JsonProperty("remark")]
        public string Remark { get; set; }

        [JsonProperty("play_status")]
        public string PlayStatus { get; set; }

        [JsonProperty("premiere")]
        public string Premiere { get; set; }

        [JsonProperty("publish_year")]
        public string PublishYear { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("enname")]
        public string Enname { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("poster_a")]
        public string PosterA { get; set; }

        [JsonProperty("poster_b")]
        public string PosterB { get; set; }

        [JsonProperty("poster_m")]
        public string PosterM { get; set; }

        [JsonProperty("poster_s")]
        public string PosterS { get; set; }

        [JsonProperty("updatetime")]
        public string Updatetime { get; set; }

        [JsonProperty("itemid")]
        public string Itemid { get; set; }

        /// <summary>
        /// prevue is read from JSON but marked Ignore, so it is never written to or read from the
        /// table.
        /// </summary>
        [JsonProperty("prevue"), Ignore]
        public object[] Prevue { get; set; }
    }
}
