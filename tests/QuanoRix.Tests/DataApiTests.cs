/*
 * Tests the request addresses that DataApi builds by parsing them back with
 * HttpUtility.ParseQueryString, so each check sees decoded values rather than the raw URL text.
 * The tests cover the search parameters and their signed timestamp, an optional order, blank
 * detail parameters being left out, and login credentials that travel in a form body instead of
 * the URL.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using QuanoRix.Downloader;
using Xunit;

namespace QuanoRix.Tests
{
    public class DataApiTests
    {
        /// <summary>
        /// Computes the expected MD5 independently of the code under test, as lower-case hex with
        /// BitConverter's dashes removed.
        /// </summary>
        private static string Md5Hex(string text)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
            }
        }

        [Fact]
        public void SearchUrlCarriesItsParametersAndASignedTimestamp()
        {
            var before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The keyword holds a space and an ampersand, so it comes back intact only if it was
            // escaped in the URL.
            var query = HttpUtility.ParseQueryString(new Uri(DataApi.Search("权力 & 游戏", "resource", "2", "20")).Query);

            Assert.Equal("权力 & 游戏", query["k"]);
            Assert.Equal("resource", query["st"]);
            Assert.Equal("20", query["limit"]);
            Assert.Equal("2", query["page"]);
            Assert.Null(query["order"]);
            var timestamp = long.Parse(query["timestamp"]);
            // A one-second margin on each side lets the call cross a second boundary.
            Assert.InRange(timestamp, before - 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
            // accesskey must be the MD5 of the fixed prefix followed by the timestamp text, which
            // ties the signature to the timestamp that was sent.
            Assert.Equal(Md5Hex("YOUR_CLIENT_ID$$YOUR_ACCESS_KEY&&" + query["timestamp"]), query["accesskey"]);
        }

        [Fact]
        public void SearchUrlCarriesAGivenOrder()
        {
            var query = HttpUtility.ParseQueryString(new Uri(DataApi.Search("a", order: "hot")).Query);

            Assert.Equal("hot", query["order"]);
        }

        [Fact]
        public void ResourceDetailApiLeavesBlankParametersOut()
        {
            var query = HttpUtility.ParseQueryString(new Uri(DataApi.ResourceDetailApi("123", "", " ")).Query);

            Assert.Equal("123", query["id"]);
            Assert.Null(query["prevue"]);
            Assert.Null(query["share"]);
        }

        [Fact]
        public void LoginPostsTheCredentialsOutsideTheUrl()
        {
            var url = DataApi.UserLogin();
            var form = HttpUtility.ParseQueryString(DataApi.UserLoginForm("me@site", "p&ss w#rd"));

            Assert.DoesNotContain("password", url);
            Assert.DoesNotContain("account", url);
            Assert.Equal("me@site", form["account"]);
            Assert.Equal("p&ss w#rd", form["password"]);
        }
    }
}
