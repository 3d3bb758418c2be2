/*
 * Defines the highlight part of a search request and its writer. The converter emits the
 * attribute-mapped settings first, then order score when requested. Last comes a fields object
 * keyed by each field name, with each field serialized as its value. Empty tag lists are dropped,
 * so pre_tags and post_tags appear only after a tag is added.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(HighlightRequestConverter))]
    public class HighlightRequest : ICustomContractIgnored
    {
        /// <summary>
        /// The lists are created here and have private setters, so callers add to them instead of
        /// replacing them, and the converter can read Count without a null check.
        /// </summary>
        public HighlightRequest()
        {
            Fields = new List<FieldHighlightRequest>();
            PreTags = new List<string>();
            PostTags = new List<string>();
        }

        [JsonIgnore]
        public IList<FieldHighlightRequest> Fields { get; private set; }

        [JsonProperty("fragment_size", NullValueHandling = NullValueHandling.Ignore)]
        public int? FragmentSize { get; set; }

        [JsonProperty("number_of_fragments", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumberOfFragments { get; set; }

        [JsonProperty("pre_tags")]
        public IList<string> PreTags { get; private set; }

        [JsonProperty("post_tags")]
        public IList<string> PostTags { get; private set; }

        /// <summary>
        /// The converter writes this as order: score only when true; when false, nothing is
        /// written.
        /// </summary>
        [JsonIgnore]
        public bool OrderByScore { get; set; }
    }

    internal class HighlightRequestConverter : CustomWriteConverterBase<HighlightRequest>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if(value.IsNull())
            {
                writer.WriteNull();
                return;
            }

            var request = (HighlightRequest) value;

            writer.WriteStartObject();

            WriteNonIgnoredProperties(writer, value, serializer);

            if(request.OrderByScore)
            {
                writer.WritePropertyName("order");
                writer.WriteValue("score");
            }

            // Written for every non-null request, as {} when no fields were added.
            writer.WritePropertyName("fields");
            {
                writer.WriteStartObject();

                foreach (var field in request.Fields)
                {
                    writer.WritePropertyName(field.FieldName);

                    // Each field's body comes from serializing the FieldHighlightRequest itself;
                    // adding the same field name twice writes the key twice.
                    serializer.Serialize(writer, field);
                }

                writer.WriteEndObject();
            }

            writer.WriteEndObject();
        }

        protected override bool ShouldSerializeProperty(JsonProperty property, object propertyValue)
        {
            // Both tag lists start empty from the constructor, so these checks drop them until a
            // tag is added; after that the base rule decides.
            if (property.PropertyName == "pre_tags" && ((IList<string>)propertyValue).Count == 0)
            {
                return false;
            }

            if(property.PropertyName == "post_tags" && ((IList<string>)propertyValue).Count == 0)
            {
                return false;
            }

            return base.ShouldSerializeProperty(property, propertyValue);
        }
    }
}
