/*
 * Maps the failed, successful and total shard counts from a response's JSON object, and is marked
 * ICustomContractIgnored.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class Shards : ICustomContractIgnored
    {
        [JsonProperty("failed")]
        public int Failed { get; set; }

        [JsonProperty("successful")]
        public int Successful { get; set; }

        [JsonProperty("total")]
        public int Total { get; set; }
    }
}
