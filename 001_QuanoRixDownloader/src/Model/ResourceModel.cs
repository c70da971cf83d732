/*
 * Maps one title of a JSON reply onto properties. Each JsonProperty attribute binds a property to
 * its JSON name, such as play_status or poster_a, so Newtonsoft.Json fills the property whatever
 * its C# name is.
 */
using System;
using Newtonsoft.Json;

namespace QuanoRix.Downloader.Model
{
    /// <summary>
    /// One title as the index and detail replies send it; posters arrive as addresses.
    /// </summary>
    public class ResourceModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("cnname")]
        public string Cnname { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("play_status")]
        public string PlayStatus { get; set; }

        /// <summary>
        /// The poster fields are typed Uri, so Json.NET builds a Uri from each text value.
        /// </summary>
        [JsonProperty("poster")]
        public Uri Poster { get; set; }

        [JsonProperty("poster_a")]
        public Uri PosterA { get; set; }

        [JsonProperty("poster_b")]
        public Uri PosterB { get; set; }

        [JsonProperty("poster_m")]
        public Uri PosterM { get; set; }

        [JsonProperty("poster_s")]
        public Uri PosterS { get; set; }
    }
}
