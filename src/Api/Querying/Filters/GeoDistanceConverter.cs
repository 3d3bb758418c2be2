/*
 * Writes a distance as its value followed directly by its unit, with no space between them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    internal class GeoDistanceConverter : CustomWriteConverterBase<GeoDistance>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var distance = (GeoDistance)value;
            // For example, Kilometers(5) gives "5km" and Miles(12) gives "12mi".
            var stringized = string.Format("{0}{1}", distance.Value, distance.Unit);
            writer.WriteValue(stringized);
        }
    }
}
