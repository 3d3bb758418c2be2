/*
 * A field mapping whose JSON "type" is always the literal "{dynamic_type}"; its optional "index"
 * and "store" settings are left out of the JSON when they are null.
 */
namespace Jalrelix.Api.Mapping
{
    using Newtonsoft.Json;

    public class DynamicTypeMapping : FieldMapping
    {
        [JsonProperty("index", NullValueHandling = NullValueHandling.Ignore)]
        public string Index { get; set; }

        [JsonProperty("store", NullValueHandling = NullValueHandling.Ignore)]
        public string Store { get; set; }

        [JsonProperty("type")]
        public override string Type
        {
            get { return "{dynamic_type}"; }
        }
    }
}
