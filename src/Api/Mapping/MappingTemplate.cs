/*
 * Holds one mapping template: a match pattern, an optional mapping type to match and the field
 * mapping to apply. Name is excluded from the JSON properties and is returned instead as
 * JsonPropertyName, which the class's WrappedInPropertyConverter can read through
 * IWrapInJsonObject.
 */
namespace Jalrelix.Api.Mapping
{
    using Json;
    using Newtonsoft.Json;

    [JsonConverter(typeof(WrappedInPropertyConverter<MappingTemplate>))]
    public class MappingTemplate : IWrapInJsonObject, ICustomContractIgnored
    {
        public MappingTemplate(string name, string match, FieldMapping mapping)
        {
            Name = name;
            Mapping = mapping;
            Match = match;
        }

        [JsonIgnore]
        public string Name { get; set; }

        [JsonProperty("match")]
        public string Match { get; set; }

        [JsonProperty("mapping")]
        public FieldMapping Mapping { get; set; }

        /// <summary>
        /// The constructor never sets this, so it stays out of the JSON unless a caller assigns it.
        /// </summary>
        [JsonProperty("match_mapping_type", NullValueHandling = NullValueHandling.Ignore)]
        public string MatchMappingType { get; set; }

        public string JsonPropertyName
        {
            get
            {
                return Name;
            }
        }
    }
}
