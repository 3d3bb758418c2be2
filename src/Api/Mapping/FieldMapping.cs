/*
 * Base for field mappings: each subclass supplies the "type" value, and the converter named here
 * writes readable properties, leaving out "index_name" when it is null.
 */
using Newtonsoft.Json;
using System;
using Jalrelix.Json;

namespace Jalrelix.Api.Mapping
{
    [JsonConverter(typeof(CustomWriteConverterBase<FieldMapping>))]
    public abstract class FieldMapping : ICustomContractIgnored
    {
		[JsonProperty("type")]
		public abstract string Type { get; }

        [JsonProperty("index_name", NullValueHandling = NullValueHandling.Ignore)]
        public string IndexName { get; set; }

    }
}
