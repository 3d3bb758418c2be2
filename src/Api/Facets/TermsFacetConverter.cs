/*
 * Reads a terms facet from a JSON object, keeping only its "missing" count and its "terms" list;
 * writing is not supported.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Jalrelix.Api.Facets
{
    public class TermsFacetConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var facet = new TermsFacet();

            // The depth of the opening token marks where the object ends. Its properties sit one
            // level deeper, and the loop stops once a token, the closing brace, returns to this
            // depth, leaving the reader on that token.
            var depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }

                if (reader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = reader.Value.ToString();
                    // Moves to the value so the serializer can read it. Values of other properties
                    // are not deserialized, and the loop keeps reading through their tokens.
                    reader.Read();
                    if (propertyName == "missing")
                    {
                        facet.Missing = serializer.Deserialize<int>(reader);
                    }
                    else if (propertyName == "terms")
                    {
                        facet.Terms = serializer.Deserialize<IEnumerable<TermCount>>(reader);
                    }
                }

            }
            return facet;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(TermsFacet).IsAssignableFrom(objectType);
        }
    }
}
