using System.Collections.Generic;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api.Mapping
{
    /// <summary>
    /// The mapping of one type: its properties, dynamic templates and meta data, written by
    /// TypeMappingConverter as {TypeName: {...}}.
    /// </summary>
    [JsonConverter(typeof(TypeMappingConverter))]
    public class TypeMapping : ICustomContractIgnored
    {
        public TypeMapping(string typeName)
        {
            TypeName = typeName;
            Properties = new List<PropertyMapping>();
            DynamicTemplates = new List<MappingTemplate>();
            Meta = new Dictionary<string, object>();
        }

        public string TypeName { get; private set; }

        public IList<PropertyMapping> Properties { get; private set; }

        public IList<MappingTemplate> DynamicTemplates { get; private set; }

        public IDictionary<string, object> Meta { get; private set; }
    }
}
