/*
 * Maps the top-level search response: the hits, the shard summary, the timeout flag, the time
 * taken and the facet results. SearchResults wraps these for callers.
 */
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    public class SearchResult<T> : ICustomContractIgnored
    {
        [JsonProperty("hits")]
        public HitCollection<T> Hits { get; set; }

        [JsonProperty("_shards")]
        public Shards Shards { get; set; }

        [JsonProperty("timed_out")]
        public bool TimedOut { get; set; }

        [JsonProperty("took")]
        public int Took { get; set; }

        [JsonProperty("facets")]
        public FacetResults Facets { get; set; }
    }
}
