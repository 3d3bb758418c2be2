using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches documents whose field lies between From and To. An end whose Include flag is left
    /// null is included, as the server does by default.
    /// </summary>
    [JsonConverter(typeof(RangeFilterConverter))]
    public class RangeFilter : Filter
    {
        private RangeFilter(string field, object from, object to)
        {
            Field = field;
            From = from;
            To = to;
        }

        public static RangeFilter Create<T>(string field, T from, T to)
        {
            return new RangeFilter(field, from, to);
        }

        [JsonIgnore]
        public string Field { get; private set; }

        [JsonProperty("from")]
        public object From { get; private set; }

        [JsonProperty("to")]
        public object To { get; private set; }

        [JsonProperty("include_lower", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IncludeLower { get; set; }

        [JsonProperty("include_upper", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IncludeUpper { get; set; }
    }

    /// <summary>
    /// Writes {"range": {field: {"from": .., "to": .., "include_lower": .., "include_upper": ..}}}.
    /// </summary>
    internal class RangeFilterConverter : CustomWriteConverterBase<RangeFilter>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var range = (RangeFilter)value;
            writer.WriteStartObject();
            writer.WritePropertyName("range");
            writer.WriteStartObject();
            writer.WritePropertyName(range.Field);
            base.WriteJson(writer, value, serializer);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }
    }
}
