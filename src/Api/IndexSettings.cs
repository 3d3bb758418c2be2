/*
 * Carries shard, replica and analysis settings as JSON; null values are omitted, and output goes
 * through the generic CustomWriteConverterBase.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(CustomWriteConverterBase<IndexSettings>))]
    public class IndexSettings
    {
        [JsonProperty("number_of_shards", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfShards { get; set; }

        [JsonProperty("number_of_replicas", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfReplicas { get; set; }

        [JsonProperty("analysis", NullValueHandling = NullValueHandling.Ignore)]
        public AnalysisSettings Analysis { get; set; }
    }
}
