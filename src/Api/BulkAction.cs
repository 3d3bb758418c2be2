/*
 * Represents one entry of a bulk request as a metadata part plus an optional document body, with
 * BulkActionConverter doing the JSON writing. Subclasses choose the action name and pass the
 * target index, type and id into BulkActionAndMeta. Its JSON attributes give the
 * underscore-prefixed field names and drop each optional field that is null.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(BulkActionConverter))]
    public abstract class BulkAction : ICustomContractIgnored
    {
        /// <summary>
        /// Internal, so only types in this assembly can derive from it. The source may be null, as
        /// delete actions pass.
        /// </summary>
        internal BulkAction(BulkActionAndMeta actionAndMeta, object source)
        {
            ActionAndMeta = actionAndMeta;
            Source = source;
        }

        public BulkActionAndMeta ActionAndMeta { get; private set; }

        public object Source { get; private set; }

        public class BulkActionAndMeta : Json.ICustomContractIgnored
        {
            public BulkActionAndMeta(string action, Api.Ids.IndexName index, Api.Ids.TypeName type, Api.Ids.DocumentId id)
            {
                Action = action;
                Index = index;
                Type = type;
                Id = (string)id;
            }

            /// <summary>
            /// Ignored by the default contract, so the action name never shows up among the
            /// metadata fields.
            /// </summary>
            [JsonIgnore]
            public string Action { get; private set; }

            [JsonProperty("_index")]
            public Api.Ids.IndexName Index { get; private set; }

            [JsonProperty("_type")]
            public Api.Ids.TypeName Type { get; private set; }

            /// <summary>
            /// When Id is null, no _id field is written.
            /// </summary>
            [JsonProperty("_id", NullValueHandling = NullValueHandling.Ignore)]
            public string Id { get; private set; }

            [JsonProperty("_routing", NullValueHandling = NullValueHandling.Ignore)]
            public string Routing { get; set; }

            [JsonProperty("_version", NullValueHandling = NullValueHandling.Ignore)]
            public int? Version { get; set; }

            [JsonProperty("_parent", NullValueHandling = NullValueHandling.Ignore)]
            public string Parent { get; set; }

            [JsonProperty("_percolate", NullValueHandling = NullValueHandling.Ignore)]
            public string Percolate { get; set; }

            [JsonProperty("consistency", NullValueHandling = NullValueHandling.Ignore)]
            public WriteConsistency? Consistency { get; set; }

            [JsonProperty("refresh", NullValueHandling = NullValueHandling.Ignore)]
            public bool? Refresh { get; set; }
        }
    }
}
