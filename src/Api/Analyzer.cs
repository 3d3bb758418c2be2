/*
 * Holds one text analyzer's definition and writes it as a JSON object containing only the settings
 * that are set. The name is fixed at construction and this converter does not write it;
 * AnalysisSettingsConverter uses it as the key instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Jalrelix.Json;
using Jalrelix.Helpers;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(AnalyzerConverter))]
    public class Analyzer
    {
        public Analyzer(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string Type { get; set; }

        public string Tokenizer { get; set; }

        public IEnumerable<string> Filter { get; set; }
    }

    internal class AnalyzerConverter : CustomWriteConverterBase<Analyzer>
    {
        /// <summary>
        /// Replaces the base's property walk entirely, so only type, tokenizer and filter can
        /// appear, and a null setting is left out rather than written as null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value.IsNull())
            {
                writer.WriteNull();
                return;
            }
            var analyzer = (Analyzer)value;

            writer.WriteStartObject();
            if (analyzer.Type.IsNotNull())
            {
                writer.WritePropertyName("type");
                writer.WriteValue(analyzer.Type);
            }
            if (analyzer.Tokenizer.IsNotNull())
            {
                writer.WritePropertyName("tokenizer");
                writer.WriteValue(analyzer.Tokenizer);
            }
            if (analyzer.Filter.IsNotNull())
            {
                writer.WritePropertyName("filter");
                // Filter names are written as a JSON array, for example ["lowercase","stop"].
                WriteArrayValues(writer, analyzer.Filter, serializer);
            }
            writer.WriteEndObject();
        }
    }
}
