using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Common
{
    /// <summary>
    /// Requests for the view models. A timeout, a failed request, a non-success status or a reply
    /// that does not parse gives null (default(T)) unless throwOnError is set.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// Requests the url and parses the reply as JSON into T.
        /// </summary>
        public async Task<T> GetNetDataWithTimeOutAsyncTask<T>(string url, int timeout = 10000, string postData = null, bool isPost = false, bool isJsonPost = false, CancellationToken cancellationToken = default(CancellationToken), bool noCache = false, bool throwOnError = false)
        {
            var json = await GetNetStringWithTimeOutAsyncTask(url, timeout, postData, isPost, isJsonPost, cancellationToken, noCache, throwOnError);
            try
            {
                return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                if (throwOnError)
                {
                    throw;
                }
                return default(T);
            }
        }

        /// <summary>
        /// Requests the url and returns the reply as text.
        /// </summary>
        /// <param name="timeout">毫秒</param>
        /// <param name="postData">请求体</param>
        /// <param name="isPost">POST 请求, 否则 GET</param>
        /// <param name="isJsonPost">请求体为 JSON, 否则为表单</param>
        /// <param name="noCache">要求不使用缓存</param>
        /// <param name="throwOnError">失败时抛出异常, 否则返回 null</param>
        public async Task<string> GetNetStringWithTimeOutAsyncTask(string url, int timeout = 10000, string postData = null, bool isPost = false, bool isJsonPost = false, CancellationToken cancellationToken = default(CancellationToken), bool noCache = false, bool throwOnError = false)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(timeout) })
                using (var request = new HttpRequestMessage(isPost ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    if (postData != null)
                    {
                        request.Content = new StringContent(postData, Encoding.UTF8, isJsonPost ? "application/json" : "application/x-www-form-urlencoded");
                    }
                    if (noCache)
                    {
                        request.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true };
                    }
                    using (var response = await client.SendAsync(request, cancellationToken))
                    {
                        response.EnsureSuccessStatusCode();
                        return await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception)
            {
                if (throwOnError)
                {
                    throw;
                }
                return null;
            }
        }
    }
}
