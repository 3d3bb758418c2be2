/*
 * Pairs a field name with its FieldMapping, both set once in the constructor;
 * PropertyMappingConverter decides how the pair is written as JSON.
 */
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api.Mapping
{
    /// <summary>
    /// The mapping of one named field.
    /// </summary>
    [JsonConverter(typeof(PropertyMappingConverter))]
    public class PropertyMapping : ICustomContractIgnored
    {
        public PropertyMapping(string name, FieldMapping fieldMapping)
        {
            Name = name;
            FieldMapping = fieldMapping;
        }

        public string Name { get; private set; }

        public FieldMapping FieldMapping { get; private set; }
    }
}
