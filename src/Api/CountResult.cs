/*
 * Holds the count and shard summary read from a count response.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
	public class CountResult : ICustomContractIgnored
	{
		[JsonProperty("count")]
		public int Count { get; set; }

		[JsonProperty("_shards")]
		public Shards Shards { get; set; }
	}
}
