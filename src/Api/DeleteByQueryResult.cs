/*
 * Reply to a delete-by-query: a success flag plus per-index shard details read from "_indices".
 */
using Newtonsoft.Json;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class DeleteByQueryResult : ICustomContractIgnored
    {
		public bool Ok { get; set; }

		[JsonProperty("_indices")]
		public Indices Indices { get; set; }
    }
}
