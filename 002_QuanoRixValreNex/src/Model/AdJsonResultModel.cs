/*
 * Maps a JSON ad response onto a result code, an update-time integer and an array of ad entries.
 */
using Newtonsoft.Json;

namespace QuanoRix.ValreNex.Model
{
	public class AdJsonResultModel
	{
		[JsonProperty("code")]
		public int Code
		{
			get; set;
		}

		[JsonProperty("adUpdateTime")]
		public int AdUpdateTime
		{
			get; set;
		}

		[JsonProperty("ads")]
		public AdModel[] Ads
		{
			get; set;
		}
	}
}
