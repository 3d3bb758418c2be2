/*
 * Writes a PropertyMapping as a one-property JSON object keyed by its name, with the field mapping
 * as the value: Name "title" gives {"title": <FieldMapping JSON>}. Reading JSON back is not
 * supported.
 */
namespace Jalrelix.Api.Mapping
{
	using Helpers;
	using Newtonsoft.Json;

	internal class PropertyMappingConverter : JsonConverter
	{
		public override bool CanConvert(System.Type objectType)
		{
			return typeof(PropertyMapping).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			// Only serialization is implemented, so any deserialization routed to this converter
			// throws.
			throw new System.NotSupportedException();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value.IsNot<PropertyMapping>())
			{
				writer.WriteNull();
				return;
			}

			var mapping = (PropertyMapping)value;
			writer.WriteStartObject();
			writer.WritePropertyName(mapping.Name);
			serializer.Serialize(writer, mapping.FieldMapping);
			writer.WriteEndObject();
		}
	}
}
