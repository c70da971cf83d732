/*
 * Formats a DateTime, or a number passed through the ForUnixTime extension, as a relative Chinese
 * time label. It shows minutes or hours within the last day, month and day within the current
 * year, and year and month before that.
 */
using System;
using System.Windows.Data;
using Yusin.Common.Extension;

namespace QuanoRix.Downloader.ValueConverters
{
    public class DatetimeToShowConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if( value == null)
            {
                return value;
            }
            var dateTimeValue = new DateTime();
            // Values that are neither a DateTime nor a long keep their text as a prefix, and
            // dateTimeValue stays default. For example, abc gives abc0001年01月.
            var strDate = value.ToString();
            if (value is DateTime)
            {
                dateTimeValue = (DateTime)value;
                //数据源为DateTime 则直接转换显示 并将转换前的符号清空
                strDate = "";
            }
            else if( long.TryParse(value.ToString(), out var longValue))
            {
                strDate = "";
                dateTimeValue = default(DateTime).ForUnixTime(longValue);
            }

            // A future time gives a negative span under one minute, so it shows 刚刚. At 90 minutes
            // ago the int cast truncates 1.5 hours and gives 1小时前.
            var timeSpan = DateTime.Now.Subtract(dateTimeValue);
            if (timeSpan.TotalMinutes < 1)
            {
                strDate += "刚刚";
            }
            else if (timeSpan.TotalHours < 1)
            {
                strDate += (int)timeSpan.TotalMinutes + "分钟前";
            }
            else if (timeSpan.TotalHours < 24)
            {
                strDate += (int)timeSpan.TotalHours + "小时前";
            }
            else
            {
                // Past 24 hours the branch compares calendar years, not elapsed time.
                if (dateTimeValue.Year == DateTime.Now.Year)
                {
                    //同年 显示月日
                    strDate += dateTimeValue.ToString("MM月dd日");
                }
                else
                {
                    strDate += dateTimeValue.ToString("yyyy年MM月");
                }
            }
            return strDate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("TaskStateToStringConverter");
        }
    }
}
