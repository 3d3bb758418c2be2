/*
 * Writes a FieldFilterValue to JSON as only the value of its "Value" property, not as an object
 * with fields. Reading JSON back is not supported and throws.
 */
namespace Jalrelix.Api.Querying
{
    using System;
    using Helpers;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    internal class FieldFilterValueConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Any value that is not a FieldFilterValue is written as JSON null.
            if (value.IsNot<FieldFilterValue>())
            {
                writer.WriteNull();
                return;
            }

            // The Value is read through the serializer's own contract resolver, so the lookup
            // depends on that resolver exposing an object contract with a property named "Value".
            JsonObjectContract jsonObjectContract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());
            object fieldValue = jsonObjectContract.Properties["Value"].ValueProvider.GetValue(value);
            serializer.Serialize(writer, fieldValue);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(FieldFilterValue).IsAssignableFrom(objectType);
        }
    }
}
