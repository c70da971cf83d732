/*
 * Receives the user record of a JSON reply through Newtonsoft.Json, with each property bound by
 * JsonProperty to its JSON name; every field, even uid and sex, is read as text.
 */
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    public class UserDataModel
    {
        [JsonProperty("uid")]
        public string Uid { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("nickname")]
        public string Nickname { get; set; }

        [JsonProperty("sex")]
        public string Sex { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("userpic")]
        public string Userpic { get; set; }

        [JsonProperty("group_name")]
        public string GroupName { get; set; }
    }
}
