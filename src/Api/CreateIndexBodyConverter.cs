/*
 * Writes a CreateIndexBody as one JSON object. It first writes the properties that are not
 * ignored, such as settings, then adds a "mappings" object only when at least one mapping exists.
 */
using Jalrelix.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Jalrelix.Api
{
    internal class CreateIndexBodyConverter : CustomWriteConverterBase<CreateIndexBody>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            WriteNonIgnoredProperties(writer, value, serializer);

            var cib = (CreateIndexBody) value;
           
            if(cib.Mappings.Count > 0)
            {
                writer.WritePropertyName("mappings");
                writer.WriteStartObject();
                // Each mapping is written straight inside the mappings object, with no property
                // name written here. Each mapping's serialization must therefore begin with its
                // own property name, or the JSON writer rejects it.
                foreach (var v in cib.Mappings)
                {
                    serializer.Serialize(writer, v);
                }
                writer.WriteEndObject();
            }

            writer.WriteEndObject();
        }
    }
}
