using System;
using System.Windows;
using System.Windows.Data;

namespace QuanoRix.Downloader.ValueConverters
{
    public class BoolToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter "REVERSE" flips the result, so false shows the element and true
            // collapses it.
            var IsReversed = (parameter != null && parameter.ToString() == "REVERSE");

            bool iv = false;

            if (value is bool)
                iv = (bool)value;
            else if (value is bool?)
            {
                var tiv = (bool?)value;
                // A null bool? or a value that is not a bool counts as false, which means
                // Collapsed when not reversed.
                iv = tiv.HasValue ? tiv.Value : false;
            }

            if (IsReversed)
                iv = !iv;

            return iv ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var IsReversed = (parameter != null && parameter.ToString() == "REVERSE");

            // Anything that is not a Visibility is treated as Collapsed, and Hidden also maps the
            // same way as Collapsed.
            Visibility v = Visibility.Collapsed;

            if (value is Visibility)
                v = (Visibility)value;

            if (v == Visibility.Visible)
                return !IsReversed;
            else
                return IsReversed;
        }
    }
}
