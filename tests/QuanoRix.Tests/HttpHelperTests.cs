/*
 * Tests the HTTP helper against a real local server. Serve starts a listener that answers one
 * request with a chosen status, body and delay, and each test checks the result the helper
 * returns. Only a 200 reply with valid JSON is expected to give a model; a 404, a late reply or a
 * non-JSON body should give null.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuanoRix.Downloader.Common;
using QuanoRix.Downloader.Model;
using Xunit;

namespace QuanoRix.Tests
{
    /// <summary>
    /// Each test answers one request from a listener of its own on 127.0.0.1.
    /// </summary>
    public class HttpHelperTests
    {
        /// <summary>
        /// The listener is handed back through the out parameter so that the caller's using block
        /// stops it.
        /// </summary>
        private static string Serve(int status, string body, int delayMs, out HttpListener listener)
        {
            // Port 0 makes the OS pick a free port. The probe then releases it so the
            // HttpListener, whose prefix needs a concrete port, can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var prefix = "http://127.0.0.1:" + port + "/";
            var server = new HttpListener();
            server.Prefixes.Add(prefix);
            server.Start();
            listener = server;
            // The background task answers only the first request. A second call to the same URL
            // would get no reply.
            Task.Run(async () =>
            {
                var context = await server.GetContextAsync();
                // The delay comes before anything is written, so a delay of 3000 keeps the client
                // waiting with no response at all.
                await Task.Delay(delayMs);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                // The content length is set before writing, so the body is sent with a fixed
                // length rather than chunked.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            // The listener answers any path under the prefix. app/init only shapes the URL that
            // the helper requests.
            return prefix + "app/init";
        }

        [Fact]
        public async Task JsonReplyIsParsedIntoTheModel()
        {
            var url = Serve(200, "{\"code\":1,\"url\":\"http://update.example/\",\"adUpdateTime\":42}", 0, out var listener);
            using (listener)
            {
                var result = await new HttpHelper().GetNetDataWithTimeOutAsyncTask<AppInitResultModel>(url);

                Assert.Equal(1, result.Code);
                Assert.Equal("http://update.example/", result.Url);
                Assert.Equal(42, result.AdUpdateTime);
            }
        }

        [Fact]
        public async Task NotFoundGivesNull()
        {
            var url = Serve(404, "{\"code\":1}", 0, out var listener);
            using (listener)
            {
                Assert.Null(await new HttpHelper().GetNetDataWithTimeOutAsyncTask<AppInitResultModel>(url));
            }
        }

        [Fact]
        public async Task ReplySlowerThanTheTimeoutGivesNull()
        {
            // The server waits 3000 ms, well past the 300 ms the test passes below, so the helper
            // should give up first.
            var url = Serve(200, "late", 3000, out var listener);
            using (listener)
            {
                Assert.Null(await new HttpHelper().GetNetStringWithTimeOutAsyncTask(url, 300));
            }
        }

        [Fact]
        public async Task ReplyThatIsNotJsonGivesNull()
        {
            var url = Serve(200, "<html>", 0, out var listener);
            using (listener)
            {
                // The body is not JSON, so deserialization fails and null is expected rather than
                // an exception.
                Assert.Null(await new HttpHelper().GetNetDataWithTimeOutAsyncTask<AppInitResultModel>(url));
            }
        }
    }
}
