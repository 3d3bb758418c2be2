using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    internal class GeoPolygonFilterConverter : CustomWriteConverterBase<GeoPolygonFilter>
    {
        /// <summary>
        /// Writes {"geo_polygon": {&lt;Field&gt;: {"points": [...]}}}. Each point goes through the
        /// serializer, and the three-point minimum is checked in GeoPolygonFilter's constructor.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var geo = (GeoPolygonFilter)value;
            writer.WriteStartObject();

            writer.WritePropertyName("geo_polygon");
            writer.WriteStartObject();
            writer.WritePropertyName(geo.Field);
            writer.WriteStartObject();
            writer.WritePropertyName("points");
            WriteArrayValues(writer, geo.Points, serializer);
            writer.WriteEndObject();
            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }
}
