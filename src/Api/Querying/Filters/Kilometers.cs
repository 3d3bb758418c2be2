/*
 * A distance in kilometers, written with the "km" suffix, so 3 becomes "3km".
 */
namespace Jalrelix.Api.Querying.Filters
{
    public class Kilometers : GeoDistance
    {
        public Kilometers(int value) : base(value) { }

        internal override string Unit
        {
            get { return "km"; }
        }
    }
}
