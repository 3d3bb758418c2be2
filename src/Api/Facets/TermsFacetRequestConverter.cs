/*
 * Writes a terms facet request as {"terms": {...}}, with the request's non-ignored properties
 * inside and then its Fields as a "fields" array.
 */
using Jalrelix.Helpers;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api.Facets
{
    /// <summary>
    /// Writes {"terms": {...}} with the set properties, and "fields" when Fields is set.
    /// </summary>
    internal class TermsFacetRequestConverter : CustomWriteConverterBase<TermsFacetRequest>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var request = (TermsFacetRequest)value;
            writer.WriteStartObject();
            writer.WritePropertyName("terms");
            writer.WriteStartObject();
            WriteNonIgnoredProperties(writer, value, serializer);
            // A null Fields leaves the "fields" key out, rather than writing null or an empty
            // array.
            if (request.Fields.IsNotNull())
            {
                writer.WritePropertyName("fields");
                WriteArrayValues(writer, request.Fields, serializer);
            }
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
    }
}
