using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    /// <summary>
    /// The reply to an index request. Matches holds the names of the percolator queries that
    /// matched the document when it was indexed with Percolate set.
    /// </summary>
    public class IndexResult : ICustomContractIgnored
    {
        [JsonProperty("ok")]
        public bool Ok { get; set; }

        [JsonProperty("_index")]
        public string Index { get; set; }

        [JsonProperty("_type")]
        public string Type { get; set; }

        [JsonProperty("_id")]
        public string Id { get; set; }

        [JsonProperty("_version")]
        public int Version { get; set; }

        [JsonProperty("matches")]
        public IList<string> Matches { get; set; }
    }
}
