/*
 * Maps an attachment field and writes it as {"type":"attachment","fields":{...}}, where each
 * sub-field's name keys the JSON written for its own FieldMapping. The converter writes only these
 * two members, so the IndexName inherited from FieldMapping does not appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api.Mapping
{
	[JsonConverter(typeof(AttachmentMappingConverter))]
	public class AttachmentFieldMapping : FieldMapping
	{
		public override string Type
		{
			get { return "attachment"; }
		}

		[JsonProperty("fields", NullValueHandling = NullValueHandling.Ignore)]
		public IEnumerable<PropertyMapping> Fields { get; set; }
	}

	public class AttachmentMappingConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Any value that is not an AttachmentFieldMapping is written as null.
			if (
				value.IsNull() || value.IsNot<AttachmentFieldMapping>())
            {
                writer.WriteNull();
                return;
			}

			var mapping = (AttachmentFieldMapping)value;

			writer.WriteStartObject();
			writer.WritePropertyName("type");
			writer.WriteValue(mapping.Type);
			WriteProperties(writer, mapping, serializer);
			writer.WriteEndObject();
		}

		private void WriteProperties(JsonWriter writer, AttachmentFieldMapping mapping, JsonSerializer serializer)
		{
			// A null or empty Fields list leaves out the "fields" key entirely, giving just
			// {"type":"attachment"}.
			if(
				mapping.Fields.IsNull() ||
				mapping.Fields.Count() == 0)
			{
				return;	
			}

			writer.WritePropertyName("fields");
			writer.WriteStartObject();
			foreach (var field in mapping.Fields)
			{
				writer.WritePropertyName(field.Name);
				// Each sub-mapping goes through the serializer, so converters for its own type
				// apply.
				serializer.Serialize(writer, field.FieldMapping);
			}
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(AttachmentFieldMapping).IsAssignableFrom(objectType);
		}
	}
}
