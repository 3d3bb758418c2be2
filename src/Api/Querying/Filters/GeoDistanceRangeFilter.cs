/*
 * Describes a filter for documents whose distance from a point on a geo field lies between two
 * distances, written as a nested geo_distance_range object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    [JsonConverter(typeof(GeoDistanceRangeFilterConverter))]
    public class GeoDistanceRangeFilter : Filter
    {
        public GeoDistanceRangeFilter(string field, GeoDistance from, GeoDistance to, GeoLocation fromLocation)
        {
            Field = field;
            From = from;
            To = to;
            FromLocation = fromLocation;
        }

        public string Field { get; private set; }

        public GeoDistance From { get; private set; }

        public GeoDistance To { get; private set; }

        public GeoLocation FromLocation { get; private set; }
    }

    internal class GeoDistanceRangeFilterConverter : CustomWriteConverterBase<GeoDistanceRangeFilter>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var filter = (GeoDistanceRangeFilter)value;

            writer.WriteStartObject();

            writer.WritePropertyName("geo_distance_range");

            writer.WriteStartObject();

            // Gives {"geo_distance_range":{"from":"1km","to":"5km","<field>":<point>}}. Each bound
            // goes through GeoDistanceConverter on its own, so the two may use different units.
            writer.WritePropertyName("from");
            serializer.Serialize(writer, filter.From);

            writer.WritePropertyName("to");
            serializer.Serialize(writer, filter.To);

            // Written last and keyed by the field name, with the point serialized by the
            // serializer in use.
            writer.WritePropertyName(filter.Field);
            serializer.Serialize(writer, filter.FromLocation);

            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }
}
