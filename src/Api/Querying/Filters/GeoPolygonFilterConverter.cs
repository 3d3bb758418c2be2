/*
 * Writes a polygon filter as {"geo_polygon":{<field>:{"points":[...]}}}, serializing each point in
 * order through the serializer.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
	internal class GeoPolygonFilterConverter : CustomWriteConverterBase<GeoPolygonFilter>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var filter = (GeoPolygonFilter)value;
			writer.WriteStartObject();
			writer.WritePropertyName("geo_polygon");
			writer.WriteStartObject();
			// Three nested objects are open at this point, and the three WriteEndObject calls
			// below close them, innermost first.
			writer.WritePropertyName(filter.Field);
			writer.WriteStartObject();
			writer.WritePropertyName("points");
			WriteArrayValues(writer, filter.Points, serializer);
			writer.WriteEndObject();
			writer.WriteEndObject();
			writer.WriteEndObject();
		}
	}
}
