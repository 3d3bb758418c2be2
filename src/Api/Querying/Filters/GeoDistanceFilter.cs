/*
 * Describes a filter for documents within a distance of a point on a geo field, and writes it as a
 * nested geo_distance object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    [JsonConverter(typeof(GeoDistanceFilterConverter))]
    public class GeoDistanceFilter : Filter
    {
        public GeoDistanceFilter(string field, GeoDistance distance, GeoLocation fromLocation)
        {
            Field = field;
            Distance = distance;
            FromLocation = fromLocation;
        }

        public string Field { get; private set; }

        public GeoDistance Distance { get; private set; }

        public GeoLocation FromLocation { get; private set; }
    }

    internal class GeoDistanceFilterConverter : CustomWriteConverterBase<GeoDistanceFilter>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var filter = (GeoDistanceFilter)value;

            writer.WriteStartObject();

            writer.WritePropertyName("geo_distance");

            writer.WriteStartObject();

            // The result has the shape {"geo_distance":{"distance":"10km","<field>":<point>}},
            // with the distance string coming from GeoDistanceConverter.
            writer.WritePropertyName("distance");
            serializer.Serialize(writer, filter.Distance);

            // The field name itself is the property key, and the point is written by whatever
            // converter or contract GeoLocation has.
            writer.WritePropertyName(filter.Field);
            serializer.Serialize(writer, filter.FromLocation);

            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }
}
