/*
 * Receives the app-initialization JSON reply: a result code, a URL, an integer forceUpdate value,
 * an update description, and the same adUpdateTime key the ad response carries.
 */
using Newtonsoft.Json;

namespace QuanoRix.ValreNex.Model
{
	public class AppInitResultModel
	{
		[JsonProperty("code")]
		public int Code
		{
			get; set;
		}

		[JsonProperty("url")]
		public string Url
		{
			get; set;
		}

		[JsonProperty("forceUpdate")]
		public int ForceUpdate
		{
			get; set;
		}

		[JsonProperty("updateDes")]
		public string UpdateDes
		{
			get; set;
		}

		[JsonProperty("adUpdateTime")]
		public int AdUpdateTime
		{
			get; set;
		}
	}
}
