/*
 * Writes a FieldHighlightRequest as a JSON object. It puts "order":"score" first when OrderByScore
 * is set, then writes the other properties that are not ignored. It omits pre_tags and post_tags
 * when they are empty. Writes null for a null value, and reading is rejected.
 */
using System;
using Jalrelix.Helpers;
using Jalrelix.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Jalrelix.Api
{
	internal class FieldHighlightRequestConverter : CustomWriteConverterBase<FieldHighlightRequest>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value.IsNull())
			{
				writer.WriteNull();
				return;
			}

			var fieldHighlightRequest = (FieldHighlightRequest)value;
			writer.WriteStartObject();

			if(fieldHighlightRequest.OrderByScore)
			{
				writer.WritePropertyName("order");
				writer.WriteValue("score");
			}

			WriteNonIgnoredProperties(writer, value, serializer);
			writer.WriteEndObject();
		}

		protected override bool ShouldSerializeProperty(JsonProperty property, object propertyValue)
		{
			// The casts rely on PreTags and PostTags being non-null. The constructor sets them,
			// and their setters are private.
			if (property.PropertyName == "pre_tags" && ((System.Collections.Generic.IList<string>)propertyValue).Count == 0)
			{
				return false;
			}

			if (property.PropertyName == "post_tags" && ((System.Collections.Generic.IList<string>)propertyValue).Count == 0)
			{
				return false;
			}

			// Any property other than empty tag lists is left to the base rule.
			return base.ShouldSerializeProperty(property, propertyValue);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException("Reading field highlight requests is not supported.");
		}
	}
}
