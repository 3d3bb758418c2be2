using System;
using Jalrelix.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Jalrelix.Json
{
    /// <summary>
    /// Reads an object whose contract maps only some of the JSON properties: mapped, writable
    /// properties are filled through the contract, and every other property is handed to
    /// PopulateProperty.
    /// </summary>
    internal abstract class IgnoredPropertiesHandlingConverterBase : JsonConverter
    {
        /// <summary>
        /// Called with the reader on the first token of the property's value. It may read the
        /// value, leaving the reader on its last token, or leave it, and the value is skipped.
        /// </summary>
        protected abstract void PopulateProperty(JsonReader reader, JsonSerializer serializer, Type objectType, string propertyName, object item);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(objectType);
            var item = Activator.CreateInstance(objectType);

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                var propertyName = (string)reader.Value;
                reader.Read();

                var property = contract.Properties.GetClosestMatchProperty(propertyName);
                if (property.IsNotNull() && !property.Ignored && property.Writable)
                {
                    property.ValueProvider.SetValue(item, serializer.Deserialize(reader, property.PropertyType));
                    continue;
                }

                var startToken = reader.TokenType;
                var depth = reader.Depth;
                PopulateProperty(reader, serializer, objectType, propertyName, item);
                if (reader.TokenType == startToken && reader.Depth == depth)
                {
                    reader.Skip();
                }
            }

            return item;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("Writing is not supported by " + GetType().Name + ".");
        }
    }
}
