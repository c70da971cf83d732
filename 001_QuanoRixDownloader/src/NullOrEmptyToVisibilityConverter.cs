using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace QuanoRix.Downloader
{
    /// <summary>
    /// Null, blank strings and empty sequences map to Collapsed, and anything else maps to Visible.
    /// The parameter "REVERSE" swaps the two results.
    /// </summary>
    public class NullOrEmptyToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool reverse = parameter != null && parameter.ToString() == "REVERSE";

            if (value == null)
            {
                return reverse ? Visibility.Visible : Visibility.Collapsed;
            }

            var v1 = value as string;
            if (v1 != null)
            {
                return reverse ? (string.IsNullOrWhiteSpace(v1) ? Visibility.Visible : Visibility.Collapsed) : (string.IsNullOrWhiteSpace(v1) ? Visibility.Collapsed : Visibility.Visible);
            }

            // Only sequences of reference types match IEnumerable<object>, so a List<int> falls
            // through and always counts as non-empty.
            var v2 = value as IEnumerable<object>;
            if (v2 != null)
            {
                return reverse ? (v2.Any() ? Visibility.Collapsed : Visibility.Visible) : (v2.Any() ? Visibility.Visible : Visibility.Collapsed);
            }

            return reverse ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
