// Stand-in for the Yusin.Common package, which no registry here serves. It holds only the members
// that the Downloader calls: Unix times (DataApi, DatetimeToShowConverter), URL parameters
// (DataApi), the text between two markers (OnlineFileModel) and an MD5 digest (DataApi).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Yusin.Common.Extension
{
    public static class DateTimeEx
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ToUnixTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// The local time that lies the given seconds after 1970-01-01 UTC; the value it is called
        /// on is not used.
        /// </summary>
        public static DateTime ForUnixTime(this DateTime time, long seconds)
        {
            return UnixEpoch.AddSeconds(seconds).ToLocalTime();
        }
    }

    public static class StringEx
    {
        /// <summary>
        /// Appends each pair, URL-encoded, after "?" for the first parameter of the url and "&amp;"
        /// after that.
        /// </summary>
        public static string AddUrlPara(this string url, Dictionary<string, string> paras)
        {
            var sb = new StringBuilder(url);
            foreach (var para in paras)
            {
                var text = sb.ToString();
                if (!text.Contains("?"))
                {
                    sb.Append('?');
                }
                else if (!text.EndsWith("?") && !text.EndsWith("&"))
                {
                    sb.Append('&');
                }
                sb.Append(Uri.EscapeDataString(para.Key)).Append('=').Append(Uri.EscapeDataString(para.Value ?? string.Empty));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The text between the first <paramref name="start"/> and the next <paramref name="end"/>,
        /// or up to the end of the text when no end follows. A null text, or one without the start,
        /// gives an empty string.
        /// </summary>
        public static string SearchString(this string text, string start, string end)
        {
            var from = text?.IndexOf(start, StringComparison.Ordinal) ?? -1;
            if (from < 0)
            {
                return string.Empty;
            }
            from += start.Length;
            var to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? text.Substring(from) : text.Substring(from, to - from);
        }
    }
}

namespace Yusin.Common.Security
{
    public static class Md5
    {
        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 bytes of the text.
        /// </summary>
        public static string GetMd5String(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var sb = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
