/*
 * Writes a TermsQuery as nested JSON objects. The inner object maps the query's field name to an
 * array of its values and then adds the query's remaining serializable properties.
 */
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Helpers;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Queries
{
    internal class TermsQueryConverter : CustomWriteConverterBase<TermsQuery>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // An object that is not a TermsQuery is written as JSON null instead of an object.
            if (value.IsNot<TermsQuery>())
            {
                writer.WriteNull();
                return;
            }

            TermsQuery termsFilter = (TermsQuery)value;
            writer.WriteStartObject();
            writer.WritePropertyName("terms");
            writer.WriteStartObject();
            writer.WritePropertyName(termsFilter.Term);
            writer.WriteStartArray();
            // Values must not be null, because enumerating null throws. For Term "tags" and values
            // a and b, the output so far is {"terms":{"tags":[a,b].
            foreach(var filterValue in termsFilter.Values) {
                serializer.Serialize(writer, filterValue);
            }
            writer.WriteEndArray();
            // Whatever this writes, such as minimum_match, lands inside the inner object next to
            // the field's array, before both objects are closed.
            WriteNonIgnoredProperties(writer, value, serializer);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
    }
}
