/*
 * Holds one item of a bulk response: the action it answers, whether it succeeded, the target
 * index, type, id and version, and any error text.
 */
using System;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(BulkResultItemConverter))]
    public class BulkResultItem
    {
        public BulkActionType ActionType { get; set; }

        [JsonProperty("ok")]
        public bool Ok { get; set; }

        [JsonProperty("_id")]
        public string Id { get; set; }

        [JsonProperty("_index")]
        public string Index { get; set; }

        [JsonProperty("_type")]
        public string Type { get; set; }

        [JsonProperty("_version")]
        public int Version { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }
}
