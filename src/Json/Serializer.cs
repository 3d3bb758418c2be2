using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Jalrelix.Json
{
    /// <summary>
    /// Writes and reads request and response JSON with the serializer of a command.
    /// </summary>
    public static class Serializer
    {
        public static string Serialize(JsonSerializer serializer, object value)
        {
            var builder = new StringBuilder();
            SerializeToStringBuilder(serializer, value, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Appends the value as JSON on one line. A self-referencing loop in the value becomes a
        /// SelfReferencingLoopException that names where the loop is.
        /// </summary>
        public static void SerializeToStringBuilder(JsonSerializer serializer, object value, StringBuilder builder)
        {
            using (var writer = new JsonTextWriter(new StringWriter(builder, CultureInfo.InvariantCulture)) { Formatting = Formatting.None })
            {
                try
                {
                    serializer.Serialize(writer, value);
                }
                catch (JsonSerializationException exception) when (exception.Message.StartsWith("Self referencing loop detected"))
                {
                    throw new SelfReferencingLoopException(exception.Path, value.GetType(), exception);
                }
            }
        }

        public static T Deserialize<T>(JsonSerializer serializer, string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                return serializer.Deserialize<T>(reader);
            }
        }
    }
}
