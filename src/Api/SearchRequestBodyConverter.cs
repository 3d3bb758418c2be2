/*
 * Writes a search request body as one JSON object. The attribute-mapped properties come first,
 * with facets turned into an object keyed by facet name. Sort and fields arrays follow only when
 * they have entries. Empty facet lists and highlights without fields are left out, so the body
 * carries only what was requested.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Jalrelix.Api.Facets;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    internal class SearchRequestBodyConverter : CustomWriteConverterBase<SearchRequestBody>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var request = (SearchRequestBody)value;

            writer.WriteStartObject();

            WriteNonIgnoredProperties(writer, value, serializer);

            // Sort and fields are written after the mapped properties, and only when non-null and
            // non-empty.
            if(request.Sort.IsNotNull() && request.Sort.Count > 0)
            {
                writer.WritePropertyName("sort");

                WriteArrayValues(writer, request.Sort, serializer);
            }

            if(request.Fields.IsNotNull() && request.Fields.Count > 0)
            {
                writer.WritePropertyName("fields");

                WriteArrayValues(writer, request.Fields, serializer);
            }

            writer.WriteEndObject();
        }

        protected override bool ShouldSerializeProperty(JsonProperty property, object propertyValue)
        {
            // Facets with no entries and a highlight with no fields are dropped; both casts expect
            // a non-null value, and other properties fall through to the base rule.
            if (property.PropertyName == "facets" && ((IList<FacetRequest>)propertyValue).Count == 0)
            {
                return false;
            }

            if (property.PropertyName == "highlight" && ((HighlightRequest)propertyValue).Fields.Count == 0)
            {
                return false;
            }

            return base.ShouldSerializeProperty(property, propertyValue);
        }

        protected override void WriteNonIgnoredProperty(JsonSerializer serializer, JsonProperty property, object propertyValue, JsonWriter writer)
        {
            // Replaces the default list output: facets a and b become {"a": {...}, "b": {...}},
            // each value coming from that facet's own serialization, and a repeated name writes a
            // repeated key.
            if(property.PropertyName == "facets")
            {
                writer.WritePropertyName(property.PropertyName);

                writer.WriteStartObject();

                foreach(var facet in (IEnumerable<FacetRequest>)propertyValue)
                {
                    writer.WritePropertyName(facet.Name);

                    serializer.Serialize(writer, facet);
                }

                writer.WriteEndObject();

                return;
            }

            base.WriteNonIgnoredProperty(serializer, property, propertyValue, writer);
        }
    }
}
