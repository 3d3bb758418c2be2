using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches documents whose field holds exactly the value, or, for a list, an item equal to it.
    /// </summary>
    [JsonConverter(typeof(TermFilterConverter))]
    public class TermFilter : Filter
    {
        public TermFilter(string field, FieldFilterValue value)
        {
            Field = field;
            Value = value;
        }

        public string Field { get; private set; }

        public FieldFilterValue Value { get; private set; }
    }

    /// <summary>
    /// Writes {"term": {field: value}}.
    /// </summary>
    internal class TermFilterConverter : CustomWriteConverterBase<TermFilter>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var term = (TermFilter)value;
            writer.WriteStartObject();
            writer.WritePropertyName("term");
            writer.WriteStartObject();
            writer.WritePropertyName(term.Field);
            serializer.Serialize(writer, term.Value);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
    }
}
