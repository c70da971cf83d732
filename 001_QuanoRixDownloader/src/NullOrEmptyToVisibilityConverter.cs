/*
 * WPF binding converter that turns a value into a Visibility based on whether it has content.
 * Null, blank strings and empty object sequences count as empty and collapse; anything else is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace QuanoRix.Downloader
{
    public class NullOrEmptyToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact parameter text REVERSE swaps the result, for example to show an
            // empty-list message only when the list is empty.
            bool reverse = parameter != null && parameter.ToString() == "REVERSE";

            if (value == null)
            {
                return reverse ? Visibility.Visible : Visibility.Collapsed;
            }

            var text = value as string;
            if (text != null)
            {
                return reverse ? (string.IsNullOrWhiteSpace(text) ? Visibility.Visible : Visibility.Collapsed) : (string.IsNullOrWhiteSpace(text) ? Visibility.Collapsed : Visibility.Visible);
            }

            // IEnumerable<object> matches collections of reference types through covariance. A
            // List<int> does not match, so it falls through to the last line and counts as
            // non-empty.
            var sequence = value as IEnumerable<object>;
            if (sequence != null)
            {
                return reverse ? (sequence.Any() ? Visibility.Collapsed : Visibility.Visible) : (sequence.Any() ? Visibility.Visible : Visibility.Collapsed);
            }

            return reverse ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
