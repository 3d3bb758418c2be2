/*
 * Describes a named terms facet request; field, size and script are written only when non-null,
 * under TermsFacetRequestConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jalrelix.Api.Facets
{
    [JsonConverter(typeof(TermsFacetRequestConverter))]
    public class TermsFacetRequest : FacetRequest
    {
        public TermsFacetRequest(string name)
            : base(name)
        {
        }

        [JsonProperty("field", NullValueHandling = NullValueHandling.Ignore)]
        public string Field { get; set; }

        /// <summary>
        /// JsonIgnore keeps this list out of attribute-driven property output.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> Fields { get; set; }

        [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
        public int? Size { get; set; }

        [JsonProperty("script", NullValueHandling = NullValueHandling.Ignore)]
        public string Script { get; set; }
    }
}
