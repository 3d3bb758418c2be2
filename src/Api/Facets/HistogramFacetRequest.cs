/*
 * Describes a histogram facet to request and writes it as {"histogram":{...}}. The converter opens
 * both objects and hands the inner properties to the base's property walk. That walk leaves out
 * the JsonIgnore'd Name and drops each null setting because of its NullValueHandling.Ignore.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Facets
{
	internal class HistogramFacetRequestConverter : CustomWriteConverterBase<HistogramFacetRequest>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
            writer.WriteStartObject();
            writer.WritePropertyName("histogram");
            writer.WriteStartObject();
            // For example, Field "price" and Interval 10, with the other settings null, yield
            // {"histogram":{"field":"price","interval":10}}.
            WriteNonIgnoredProperties(writer, value, serializer);
			writer.WriteEndObject();
            writer.WriteEndObject();
		}
	}

    public abstract class FacetRequest : ICustomContractIgnored
    {
        public FacetRequest(string name)
        {
            Name = name;
        }


        /// <summary>
        /// Skipped by the property walk, so the name never appears inside the histogram object.
        /// </summary>
        [JsonIgnore]
        public string Name { get; private set; }
    }

	[JsonConverter(typeof(HistogramFacetRequestConverter))]
    public class HistogramFacetRequest : FacetRequest
    {
        public HistogramFacetRequest(string name) : base(name){}

		[JsonProperty("field", NullValueHandling = NullValueHandling.Ignore)]
        public string Field { get; set; }

		[JsonProperty("key_field", NullValueHandling = NullValueHandling.Ignore)]
        public string KeyField { get; set; }

		[JsonProperty("value_field", NullValueHandling = NullValueHandling.Ignore)]
        public string ValueField { get; set; }

		[JsonProperty("key_script", NullValueHandling = NullValueHandling.Ignore)]
        public string KeyScript { get; set; }

		[JsonProperty("value_script", NullValueHandling = NullValueHandling.Ignore)]
        public string ValueScript { get; set; }

		[JsonProperty("interval", NullValueHandling = NullValueHandling.Ignore)]
        public int? Interval { get; set; }
    }
}
