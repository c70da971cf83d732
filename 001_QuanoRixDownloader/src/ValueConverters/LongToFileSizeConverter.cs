/*
 * Shows a byte count as text with up to two decimals and a unit from B to GB. Values that do not
 * parse as a long pass through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace QuanoRix.Downloader.ValueConverters
{
    public class LongToFileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            long longValue = 0;
            if (value != null && long.TryParse(value.ToString(), out longValue))
            {
                return GetFileSize(longValue);
            }
            return value;
        }

        public string GetFileSize(long size)
        {
            double fileSize = size;
            string[] byteName = { "B", "KB", "MB", "GB" };
            int unitIndex = 0;
            // Divides by 1024 per step and stops at GB. For example, 1536 gives 1.5KB and five
            // terabytes stays 5120GB. A negative size never enters the loop, so -500 gives -500B.
            while (fileSize >= 1024)
            {
                if (unitIndex + 1 == byteName.Length)
                {
                    break;
                }
                fileSize /= 1024.0;
                unitIndex++;
            }
            return $"{fileSize:0.##}{byteName[unitIndex]}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("TaskStateToStringConverter");
        }
    }
}
