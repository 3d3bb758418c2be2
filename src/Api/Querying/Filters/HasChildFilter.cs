/*
 * Holds a child type name, a query and an optional scope, and writes them as
 * {"has_child":{"_scope":...,"type":...,"query":...}}.
 */
using System;
using Newtonsoft.Json;
using Jalrelix.Api.Ids;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    [JsonConverter(typeof(HasChildFilterConverter))]
    public class HasChildFilter : Filter
    {
        public HasChildFilter(TypeName type, IQuery query)
        {
            // The type name is kept as a plain string, so the converter can write it directly.
            Type = (string)type;
            Query = query;
        }

        public string Type { get; private set; }

        public IQuery Query { get; private set; }

        public string Scope { get; set; }
    }

    internal class HasChildFilterConverter : CustomWriteConverterBase<HasChildFilter>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var query = (HasChildFilter)value;
            writer.WriteStartObject();

            writer.WritePropertyName("has_child");

            writer.WriteStartObject();

            // _scope is written only when Scope has been set, and it always comes before type and
            // query.
            if (query.Scope.IsNotNull())
            {
                writer.WritePropertyName("_scope");
                writer.WriteValue(query.Scope);
            }

            writer.WritePropertyName("type");
            writer.WriteValue(query.Type);

            writer.WritePropertyName("query");
            // The query goes through the serializer, so its own converter decides its JSON.
            serializer.Serialize(writer, query.Query);

            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }
}
