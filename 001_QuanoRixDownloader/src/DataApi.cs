/*
 * Builds request URL strings for the video service's HTTP API; nothing here sends a request. Most
 * endpoints join BaseUrl and a path, append the shared query from GetDefautPara, then add their
 * own pairs through the AddUrlPara extension. GetDefautPara signs each URL by hashing the client
 * id, the access key and the current Unix timestamp with Md5, so every call builds a fresh URL
 * whose signature follows the clock. The item-list and file-service endpoints use other hosts with
 * their own fixed query text and skip that signature.
 */
using QuanoRix.Downloader.Common;
using Yusin.Common.Extension;
using Yusin.Common.Security;

namespace QuanoRix.Downloader
{
    public class DataApi
    {

        #region 基础参数
        private const string BaseUrl = "http://api.video-service.example";
        private const string CId = "YOUR_CLIENT_ID";
        private const string OriginalAccesskey = "YOUR_ACCESS_KEY";

        /// <summary>
        /// Joins the client id and access key with "$$", then the timestamp with "&amp;&amp;", and
        /// returns the Md5 string of that text; GetDefautPara passes the same timestamp it puts in
        /// the query, so the hashed value and the sent value match.
        /// </summary>
        public static string GetAccesskey(string timestamp)
        {
            return Md5.GetMd5String(CId + "$$" + OriginalAccesskey + "&&" + timestamp);
        }

        public static string GetDefautPara()
        {
            // The clock is read once and the value serves both the hash and the timestamp
            // parameter; reading it twice could let the two differ by a second.
            string timestamp = DateTimeEx.ToUnixTime(System.DateTime.Now).ToString();
            string accesskey = GetAccesskey(timestamp);
            // The result starts with "?", so callers append it straight after a path and add
            // further pairs behind it; client is always sent with the same fixed value.
            string para = "?accesskey=" + accesskey + "&cid=" + CId + "&timestamp=" + timestamp + "&client=3";
            return para;
        }

        /// <param name="k">关键字</param>
        /// <param name="st">资源类型 resource=>资源 user=>用户</param>
        /// <param name="order">排序 new最新 hot最热</param>
        public static string Search(string k, string st = "resource", string page = "0", string limit = "20",string order="")
        {
            var url = BaseUrl + "/search" + GetDefautPara();
            // k, st, limit and page are always added, even when empty or null.
            url = url.AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() 
                { 
                { "k", k }, 
                { "st", st }, 
                { "limit", limit }, 
                { "page", page } 
                }
                );
            // order is added only when it holds non-blank text, so the default empty string leaves
            // it out of the URL.
            if (!string.IsNullOrWhiteSpace(order))
            {
                url = url.AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() { { "order", order } });
            }
            return url;
        }

        public static string IndexApi
        {
            get
            {
                // Although this is a property, each read builds a new URL with a new timestamp and
                // signature.
                return BaseUrl + "/focus/index" + GetDefautPara();
            }
        }

        public static string ResourceDetailApi(string id, string prevue = "1", string share = "1")
        {
            var url = BaseUrl + "/resource/getinfo" + GetDefautPara();
            // Each of id, prevue and share is appended only when non-blank, so passing null or ""
            // drops that pair; prevue and share default to "1".
            if (!string.IsNullOrWhiteSpace(id))
            {
                url = url.AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() { { "id", id } });
            }
            if (!string.IsNullOrWhiteSpace(prevue))
            {
                url = url.AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() { { "prevue", prevue } });
            }
            if (!string.IsNullOrWhiteSpace(share))
            {
                url = url.AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() { { "share", share } });
            }
            return url;
        }

        public static string ResourceItemlistApi(string id)
        {
            // Uses another host and a fixed access key in the query instead of GetDefautPara; id
            // is concatenated as given, with no escaping.
            var url = "https://api1.video-service.example/index.php?g=api/v1&m=index&a=resource_item_app&id=" + id + "&accesskey=YOUR_ITEMLIST_ACCESS_KEY";
            return url;
        }
        #endregion
        #region 在线播放API
        public static string FileList
        {
            get
            {
                // The Unix timestamp fills the "_" parameter, so each read gives a different URL;
                // callback is left empty.
                var timestamp = DateTimeEx.ToUnixTime(System.DateTime.Now);
                return "https://www.file-service.example:9043/file/list?callback=&_=" + timestamp;
            }
        }
        public static string FileSearch(string keyword)
        {
            // keyword is escaped with Uri.EscapeDataString, so spaces or "&" cannot split the
            // query; a null keyword makes that call throw.
            return "https://www.file-service.example:9043/file/search?keyword=" + System.Uri.EscapeDataString(keyword) + "&callback=";
        }
        #endregion
        #region 用户相关
        public static string UserLogin()
        {
            // Returns only the signed URL; the credentials go in the body built by UserLoginForm.
            return BaseUrl + "/user/login" + GetDefautPara();
        }
        /// <summary>
        /// The login's form body: the account and password are posted, so they stay out of the URL
        /// and of every log that records it.
        /// </summary>
        public static string UserLoginForm(string account, string password)
        {
            // Each value is escaped on its own, so an "&" or "=" inside a password stays part of
            // that value.
            return "account=" + System.Uri.EscapeDataString(account) + "&password=" + System.Uri.EscapeDataString(password);
        }
        public static string UserLogout(string uid, string token, string nickname, string sex, string email, string userpic, string group_name)
        {
            // All seven values are handed to AddUrlPara on top of the signed query, whether blank
            // or not.
            return (BaseUrl + "/user/logout" + GetDefautPara()).AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() 
                { 
                    { "uid", uid},
                    {"token",token},
                    {"nickname",nickname},
                    {"sex",sex},
                    {"email",email},
                    {"userpic",userpic},
                    {"group_name",group_name},                    
                }
                );
        }
        public static string UserFavFetchlist(string uid, string token,int page=1,int limit=10)
        {
            // page and limit are ints turned to text; the defaults send page=1 and limit=10.
            return (BaseUrl + "/fav/fetchlist" + GetDefautPara()).AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() 
                { 
                    { "uid", uid},
                    {"token",token},
                    {"page",page.ToString()},
                    {"limit",limit.ToString()}                    
                }
                );
        }
        public static string UserGetInfo(string uid, string token)
        {
            // uid and token are added after the signed default query.
            return (BaseUrl + "/user/get_info" + GetDefautPara()).AddUrlPara(new System.Collections.Generic.Dictionary<string, string>() 
                { 
                { "uid", uid }, 
                { "token", token }
                }
                );
        }
        #endregion
    }

}
