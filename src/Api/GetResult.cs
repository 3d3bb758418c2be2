/*
 * Holds one document from a get reply: the underscore-prefixed metadata, the exists flag and the
 * typed source. SearchHitConverter reads its JSON.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(SearchHitConverter))]
    public class GetResult<TSource> : ICustomContractIgnored
    {
        [JsonProperty("_index")]
        public string Index { get; set; }

        [JsonProperty("_type")]
        public string Type { get; set; }

        [JsonProperty("_id")]
        public string Id { get; set; }

        [JsonProperty("_version")]
        public int Version { get; set; }

        [JsonProperty("exists")]
        public bool Exists { get; set; }

        [JsonProperty("_source")]
        public TSource Source { get; set; }
    }
}
