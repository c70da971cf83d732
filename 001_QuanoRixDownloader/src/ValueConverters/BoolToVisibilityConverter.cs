/*
 * WPF binding converter that turns a bool or nullable bool into Visibility and back, where the
 * parameter text REVERSE inverts the mapping in both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace QuanoRix.Downloader.ValueConverters
{
    public class BoolToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var isReversed = (parameter != null && parameter.ToString() == "REVERSE");

            // Anything that is not a bool, null included, counts as false, so it shows Collapsed,
            // or Visible when reversed.
            bool isVisible = false;

            if (value is bool)
                isVisible = (bool)value;
            else if (value is bool?)
            {
                var nullableValue = (bool?)value;
                isVisible = nullableValue.HasValue ? nullableValue.Value : false;
            }

            if (isReversed)
                isVisible = !isVisible;

            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var isReversed = (parameter != null && parameter.ToString() == "REVERSE");

            // Hidden and any non-Visibility value read like Collapsed, so only Visible gives true,
            // or false when reversed.
            Visibility visibility = Visibility.Collapsed;

            if (value is Visibility)
                visibility = (Visibility)value;

            if (visibility == Visibility.Visible)
                return !isReversed;
            else
                return isReversed;
        }
    }
}
