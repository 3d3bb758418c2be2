/*
 * A distance in miles, written with the "mi" suffix, so 4 becomes "4mi".
 */
namespace Jalrelix.Api.Querying.Filters
{
    public class Miles : GeoDistance
    {
        public Miles(int value) : base(value) { }

        internal override string Unit
        {
            get { return "mi"; }
        }
    }
}
