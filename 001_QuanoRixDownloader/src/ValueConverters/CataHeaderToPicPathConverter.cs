/*
 * Maps a category header text to a relative image path under Assets/Image/, choosing the
 * _highlight variant of the image when the converter parameter is SELECTED.
 */
using System;
using System.Windows.Data;

namespace QuanoRix.Downloader.ValueConverters
{
    public class CataHeaderToPicPathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact text SELECTED picks the highlighted file; any other parameter, or
            // none, picks the plain one.
            var isSelected = parameter != null && parameter.ToString() == "SELECTED";
            var retPath = "Assets/Image/";
            // A null header becomes null here, which matches no case and so falls through to
            // default.
            switch (value?.ToString())
            {
                // Each case appends a file name to the shared prefix. For example, 最新发布 unselected
                // gives Assets/Image/btn_latest.png, and 下载记录 with SELECTED gives
                // Assets/Image/btn_history_highlight.png.
                case "我的收藏":
                    if (isSelected)
                    {
                        retPath += "btn_fav_highlight.png";
                    }
                    else
                    {
                        retPath += "btn_fav.png";
                    }
                    break;
                case "最新发布":
                    if (isSelected)
                    {
                        retPath += "btn_latest_highlight.png";
                    }
                    else
                    {
                        retPath += "btn_latest.png";
                    }
                    break;
                case "正在下载":
                    if (isSelected)
                    {
                        retPath += "btn_downlist_highlight.png";
                    }
                    else
                    {
                        retPath += "btn_downlist.png";
                    }
                    break;
                case "下载记录":
                    if (isSelected)
                    {
                        retPath += "btn_history_highlight.png";
                    }
                    else
                    {
                        retPath += "btn_history.png";
                    }
                    break;
                case "播放记录":
                    if (isSelected)
                    {
                        retPath += "btn_playlist_highlight.png";
                    }
                    else
                    {
                        retPath += "btn_playlist.png";
                    }
                    break;
                // Any header not listed, null included, gets the hotlist image. For example, an
                // unknown header with SELECTED gives Assets/Image/btn_hotlist_highlight.png.
                default:
                    if (isSelected)
                    {
                        retPath += "btn_hotlist_highlight.png";
                    }
                    else
                    {
                        retPath += "btn_hotlist.png";
                    }
                    break;
            }
            return retPath;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a binding that writes back throws here.
            throw new NotImplementedException();
        }
    }
}
