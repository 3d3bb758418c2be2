using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix
{
    /// <summary>
    /// A point on earth, written as {"lat": latitude, "lon": longitude}.
    /// </summary>
    public class GeoLocation : ICustomContractIgnored
    {
        public GeoLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        [JsonProperty("lat")]
        public double Latitude { get; private set; }

        [JsonProperty("lon")]
        public double Longitude { get; private set; }
    }
}
