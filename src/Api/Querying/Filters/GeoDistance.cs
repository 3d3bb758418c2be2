/*
 * Base for a whole-number distance whose unit suffix comes from the subclass. GeoDistanceConverter
 * writes it as one string.
 */
using Newtonsoft.Json;

namespace Jalrelix.Api.Querying.Filters
{
    [JsonConverter(typeof(GeoDistanceConverter))]
    public abstract class GeoDistance
    {
        internal abstract string Unit { get; }

        public GeoDistance(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }
}
