/*
 * Holds the fields of a delete response: ok, the document's id, index and type, and found.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
	public class DeleteResult : ICustomContractIgnored
	{
		[JsonProperty("ok")]
		public bool Ok { get; set; }

		[JsonProperty("_id")]
		public string Id { get; set; }

		[JsonProperty("_index")]
		public string Index { get; set; }

		[JsonProperty("_type")]
		public string Type { get; set; }

		[JsonProperty("found")]
		public bool Found { get; set; }
	}
}
