/*
 * Converts any value to a JSON string through ToString and reads string tokens back as plain
 * strings.
 */
using Newtonsoft.Json;
using System;
using Jalrelix.Helpers;

namespace Jalrelix.Api.Ids
{
    /// <summary>
    /// Writes a value's ToString() as a JSON string, escaping quotes and backslashes in it.
    /// </summary>
    public class AsStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value.IsNull())
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token gives null. A token whose value is not a string, such as a number, also
            // gives null through the as cast.
            if(reader.Value.IsNull())
            {
                return null;
            }
            return reader.Value as string;
        }

        public override bool CanConvert(Type objectType)
        {
            // Accepts every type, so which values it handles depends entirely on where it is
            // attached.
            return true;
        }
    }
}
