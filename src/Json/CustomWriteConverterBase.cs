/*
 * Generic write-only JSON converter that writes an object's readable, non-ignored properties using
 * the serializer's contract. Subclasses override WriteJson or WriteNonIgnoredProperties to reshape
 * the output, and the generic subclass only names the handled type for CanConvert. Reading yields
 * null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Helpers;

namespace Jalrelix.Json
{
	internal class CustomWriteConverterBase<T> : CustomWriteConverterBase
	{
		public override Type ObjectType
		{
			get { return typeof(T); }
		}
	}
	
	internal abstract class CustomWriteConverterBase : Newtonsoft.Json.JsonConverter
	{
		public abstract Type ObjectType { get; }

		public override void WriteJson(
			JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value.IsNull())
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			WriteNonIgnoredProperties(writer, value, serializer);
			writer.WriteEndObject();
		}

		protected virtual void WriteNonIgnoredProperties(
			JsonWriter writer, object value, JsonSerializer serializer)
		{
            // The cast assumes an object contract. Properties come from the serializer's resolver,
            // so JsonProperty names and JsonIgnore apply.
            var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());

            foreach (var property in contract.Properties.Where(property =>
                !property.Ignored
                && property.Readable
                && ShouldSerialize(property, value)
                && IsSpecified(property, value)))
			{
				var propertyValue = property.ValueProvider.GetValue(value);
				// Null filtering happens after the value is read, because NullValueHandling can
				// only be checked against the actual value.
				if (ShouldSerializeProperty(property, propertyValue))
				{
					WriteNonIgnoredProperty(serializer, property, propertyValue, writer);
				}

			}

		}
		protected virtual void WriteNonIgnoredProperty(
			JsonSerializer serializer, JsonProperty property, object propertyValue, JsonWriter writer)
		{
			writer.WritePropertyName(property.PropertyName);
			// A member-level converter takes over when it accepts the property type; otherwise the
			// serializer chooses the converter.
			if (property.MemberConverter.IsNotNull() && property.MemberConverter.CanConvert(property.PropertyType))
			{
				property.MemberConverter.WriteJson(writer, propertyValue, serializer);
				return;
			}
			serializer.Serialize(writer, propertyValue);
		}

		protected virtual bool ShouldSerializeProperty(JsonProperty property, object propertyValue)
		{
			if (propertyValue.IsNotNull()) return true;

			// Only a property-level Ignore drops a null, and unset handling writes it. So a null
			// "interval" on HistogramFacetRequest is left out, but a null "_id" on IdAndType is
			// written as null.
			var nullValueHandling = property.NullValueHandling;
			if (nullValueHandling != NullValueHandling.Ignore)
			{
				return true;
			}

			return false;
		}

		private bool ShouldSerialize(JsonProperty property, object target)
		{
			return property.ShouldSerialize == null || property.ShouldSerialize(target);
		}

		private bool IsSpecified(JsonProperty property, object target)
		{
			return property.GetIsSpecified == null || property.GetIsSpecified(target);
		}

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }
	
		public override bool CanConvert(Type objectType)
		{
			// With an open generic ObjectType such as List<>, a closed type such as List<int> is
			// matched through its generic definition.
			if (ObjectType.IsGenericTypeDefinition && objectType.IsGenericType)
			{
				return ObjectType.IsAssignableFrom(objectType.GetGenericTypeDefinition());
			}
			return ObjectType.IsAssignableFrom(objectType);
		}

		protected void WriteArrayValues(JsonWriter writer, IEnumerable values, JsonSerializer serializer)
		{
			// Items are written through the serializer in enumeration order, each with its own
			// converters.
			writer.WriteStartArray();
			foreach (var value in values)
			{
				serializer.Serialize(writer, value);
			}
			writer.WriteEndArray();
		}
	}
}
