/*
 * Exposes the "jalrelix" application configuration section. Its serviceUrl and defaultIndex
 * attributes are declared required and are read back as strings.
 */
namespace Jalrelix
{
    using System.Configuration;

    public class Configuration : ConfigurationSection
    {
        /// <summary>
        /// Never returns null. Without a "jalrelix" section, a fresh unconfigured instance comes
        /// back.
        /// </summary>
        public static Configuration GetConfiguration()
        {
            var configuration = ConfigurationManager.GetSection("jalrelix") as Configuration;

            if (configuration != null)
            {
                return configuration;
            }

            return new Configuration();
        }

        [ConfigurationProperty("serviceUrl", IsRequired = true)]
        public string ServiceUrl
        {
            // The "as string" cast gives null instead of throwing when the stored value is not a
            // string.
            get { return this["serviceUrl"] as string; }
        }

        [ConfigurationProperty("defaultIndex", IsRequired = true)]
        public string DefaultIndex
        {
            get { return this["defaultIndex"] as string; }
        }
    }
}
