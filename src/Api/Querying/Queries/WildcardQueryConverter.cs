/*
 * Writes a WildcardQuery as {"wildcard": {"<Field>": {...}}}, with the inner object filled by the
 * inherited WriteNonIgnoredProperties; a value of another type writes null.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using Helpers;
	using Json;
	using Newtonsoft.Json;

	internal class WildcardQueryConverter : CustomWriteConverterBase<WildcardQuery>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value.IsNot<WildcardQuery>())
			{
				writer.WriteNull();
				return;
			}

			var wildcard = (WildcardQuery)value;
			// Three objects are opened and each is closed in reverse order; moving any
			// WriteEndObject breaks the nesting.
			writer.WriteStartObject();

			writer.WritePropertyName("wildcard");
			writer.WriteStartObject();
			writer.WritePropertyName(wildcard.Field);
			writer.WriteStartObject();
			WriteNonIgnoredProperties(writer, value, serializer);
			writer.WriteEndObject();
			writer.WriteEndObject();

			writer.WriteEndObject();
		}
	}
}
