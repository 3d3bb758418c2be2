/*
 * Represents one hit in a search response. The metadata fields map directly from JSON, while
 * SearchHitConverter fills the document and highlights from the _source or fields entry and the
 * highlight entry.
 */
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(SearchHitConverter))]
    public class SearchHit<T> : ICustomContractIgnored
    {
        public SearchHit()
        {
            // Starts non-null so the converter can add highlight entries to the existing object.
            Highlights = new Highlights();
        }

        [JsonProperty("_id")]
        public string Id { get; set; }

        [JsonProperty("_index")]
        public string Index { get; set; }

        [JsonProperty("_score", NullValueHandling = NullValueHandling.Ignore)]
        public double? Score { get; set; }
        
        [JsonProperty("_type")]
        public string Type { get; set; }

        [JsonIgnore]
        public virtual T Document { get; set; }

        [JsonIgnore]
        public Highlights Highlights { get; set; }
    }
}
