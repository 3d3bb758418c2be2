/*
 * Serializes a TypeMapping as {"<TypeName>": {...}}. The inner object holds optional properties,
 * dynamic_templates and _meta sections, written by one helper each in that order. Each section is
 * skipped when its collection is empty. Deserialization throws NotSupportedException.
 */
namespace Jalrelix.Api.Mapping
{
	using System.Collections.Generic;
	using Helpers;
	using Newtonsoft.Json;

	internal class TypeMappingConverter : JsonConverter
	{
		public override bool CanConvert(System.Type objectType)
		{
			return typeof(TypeMapping).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new System.NotSupportedException();
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value.IsNot<TypeMapping>())
			{
				writer.WriteNull();
				return;
			}

			var mapping = (TypeMapping)value;
			bool wroteStart = false;
			// WriteState.Object means an enclosing object is open and waiting for a property name,
			// so TypeName is written straight into it; otherwise a wrapping object is opened here
			// and closed at the end, tracked by wroteStart.
			if (writer.WriteState != WriteState.Object)
			{
				writer.WriteStartObject();
				wroteStart = true;
			}

			writer.WritePropertyName(mapping.TypeName);
			writer.WriteStartObject();
			WriteProperties(writer, mapping, serializer);
			WriteDynamicTemplates(writer, mapping, serializer);
			WriteMeta(writer, mapping, serializer);
			writer.WriteEndObject();
			if (wroteStart)
			{
				writer.WriteEndObject();
			}
		}

		private void WriteProperties(JsonWriter writer, TypeMapping mapping, JsonSerializer serializer)
		{
			// Properties must not be null, since Count is read first; an empty list leaves out the
			// whole properties key, and the same holds for DynamicTemplates and Meta below.
			if (mapping.Properties.Count == 0)
			{
				return;
			}

			writer.WritePropertyName("properties");
			writer.WriteStartObject();
			foreach (var property in mapping.Properties)
			{
				writer.WritePropertyName(property.Name);
				serializer.Serialize(writer, property.FieldMapping);
			}

			writer.WriteEndObject();
		}

		private void WriteDynamicTemplates(JsonWriter writer, TypeMapping mapping, JsonSerializer serializer)
		{
			if (mapping.DynamicTemplates.Count == 0)
			{
				return;
			}

			writer.WritePropertyName("dynamic_templates");
			writer.WriteStartArray();
			foreach (var template in mapping.DynamicTemplates)
			{
				serializer.Serialize(writer, template);
			}

			writer.WriteEndArray();
		}

		private void WriteMeta(JsonWriter writer, TypeMapping mapping, JsonSerializer serializer)
		{
			if (mapping.Meta.Count == 0)
			{
				return;
			}

			writer.WritePropertyName("_meta");
			writer.WriteStartObject();
			// Each meta key becomes a property name, and its value goes through the serializer, so
			// nested objects and registered converters still apply.
			foreach (KeyValuePair<string, object> k in mapping.Meta)
			{
				writer.WritePropertyName(k.Key);
				serializer.Serialize(writer, k.Value);
			}

			writer.WriteEndObject();
		}
	}
}
