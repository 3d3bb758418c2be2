namespace Jalrelix.ClientConventions
{
    using Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Intercepts the json contract, appending $$geo to the name of any property of type GeoLocation
    /// </summary>
    public class IncludeTypeNameInGeoLocationFieldNamesInterceptor : IInterceptObjectContract
    {
        /// <summary>
        /// Renames in place and returns the same contract. Subtypes match too, and "Location"
        /// becomes "Location$$geo".
        /// </summary>
        public JsonObjectContract ModifyContract(JsonObjectContract contract)
        {
            foreach (var property in contract.Properties)
            {
                if (typeof(GeoLocation).IsAssignableFrom(property.PropertyType))
                {
                    // Running this twice on one contract adds the suffix twice.
                    property.PropertyName = property.PropertyName + "$$geo";
                }
            }

            return contract;
        }
    }
}
