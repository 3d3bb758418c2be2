/*
 * Wraps a value's serialized properties in an outer object keyed by the value's JsonPropertyName,
 * giving {"name": {...}}. The JsonPropertyName property is kept out of the inner object, and when
 * the IsNot<T> check succeeds the converter writes null instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Jalrelix.Helpers;

namespace Jalrelix.Json
{
    internal class WrappedInPropertyConverter<T> : CustomWriteConverterBase<T>
        where T: IWrapInJsonObject
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if(value.IsNot<T>())
            {
                writer.WriteNull();
                return;
            }

            // The outer property name comes from the value itself, so each instance chooses its
            // own key.
            var wrapper = (IWrapInJsonObject) value;

            writer.WriteStartObject();

            writer.WritePropertyName(wrapper.JsonPropertyName);

            writer.WriteStartObject();

            WriteNonIgnoredProperties(writer, value, serializer);

            writer.WriteEndObject();

            writer.WriteEndObject();
        }

        /// <summary>
        /// These properties aren't relevant to the caller.
        /// </summary>
        protected override bool ShouldSerializeProperty(JsonProperty property, object propertyValue)
        {
            // The base rule is applied first; the wrapper's own name property is then removed
            // because it already serves as the outer key.
            if (!base.ShouldSerializeProperty(property, propertyValue))
            {
                return false;
            }
            if (property.PropertyName == "JsonPropertyName")
            {
                return false;
            }

            return true;
        }
    }
}
