/*
 * Reads search hits and get results from JSON, including the properties that default mapping
 * skips. PopulateProperty dispatches on the JSON property name. Document content is deserialized
 * as the type's generic argument and assigned by reflection. Each highlight field becomes a
 * FieldHighlights entry added to the object's existing Highlights collection.
 */
using System;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    internal class SearchHitConverter : IgnoredPropertiesHandlingConverterBase
    {
        protected override void PopulateProperty(JsonReader reader, JsonSerializer serializer, Type objectType, string propertyName, object item)
        {
            if ((propertyName == "fields") || (propertyName == "_source"))
            {
                PopulateItemProperty(reader, serializer, objectType, item);
            }
            else if (propertyName == "highlight")
            {
                PopulateHighlightsProperty(reader, serializer, objectType, item);
            }
        }

        private void PopulateHighlightsProperty(JsonReader reader, JsonSerializer serializer, Type objectType, object item)
        {
            // Fetches the existing collection by reflection. The target type therefore needs a
            // public instance Highlights property that is already non-null, as SearchHit's
            // constructor ensures.
            Highlights highlights = (Highlights)objectType.InvokeMember(
                "Highlights",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public,
                null,
                item,
                new object[0]);
            // Expects the reader on the highlight object's start token. Each field name sits one
            // level deeper, and the loop stops when the closing token brings the depth back to the
            // start. For example, {"title":["a","b"]} adds one entry for title with two fragments.
            int depth = reader.Depth;
            reader.Read();
            while (reader.Depth > depth)
            {
                string propertyName = (string)reader.Value;
                reader.Read();
                string[] values = serializer.Deserialize<string[]>(reader);
                highlights.Add(new FieldHighlights(propertyName, values));
                reader.Read();
            }
        }

        private void PopulateItemProperty(JsonReader reader, JsonSerializer serializer, Type objectType, object item)
        {
            // The value is assigned to Document for SearchHit<> and to Source for the other
            // accepted definition, GetResult<>.
            string propertyName = "Source";
            if (typeof(SearchHit<>).IsAssignableFrom(objectType.GetGenericTypeDefinition()))
            {
                propertyName = "Document";
            }

            Type itemType = objectType.GetGenericArguments()[0];
            object itemValue = serializer.Deserialize(reader, itemType);
            objectType.InvokeMember(
                propertyName,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Public,
                null,
                item,
                new object[] { itemValue });
        }

        public override bool CanConvert(Type objectType)
        {
            if (!objectType.IsGenericType) return false;
            return typeof(SearchHit<>).IsAssignableFrom(objectType.GetGenericTypeDefinition())
                || typeof(GetResult<>).IsAssignableFrom(objectType.GetGenericTypeDefinition());
        }
    }
}
