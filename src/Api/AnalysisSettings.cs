/*
 * Serializes a set of analyzers as an "analyzer" object keyed by each analyzer's name. The
 * converter's base writes the surrounding object braces and then calls WriteNonIgnoredProperties,
 * which writes the keyed entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Jalrelix.Json;
using Jalrelix.Helpers;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(AnalysisSettingsConverter))]
    public class AnalysisSettings
    {
        public IEnumerable<Analyzer> Analyzers { get; set; }

    }

    internal class AnalysisSettingsConverter : CustomWriteConverterBase<AnalysisSettings>
    {
        protected override void WriteNonIgnoredProperties(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (value.IsNull())
            {
                writer.WriteNull();
                return;
            }
            var settings = (AnalysisSettings)value;

            writer.WritePropertyName("analyzer");

            writer.WriteStartObject();
            foreach (var item in settings.Analyzers)
            {
                // The analyzer's name becomes the key and the analyzer's own converter writes the
                // value, which leaves the name out of the body.
                writer.WritePropertyName(item.Name);
                serializer.Serialize(writer, item);
            }
            writer.WriteEndObject();
        }
    }
}
