/*
 * Writes a PrefixQuery as {"prefix": {"<Field>": {...}}}, nesting the query's serialized content
 * under the field name; values of other types write null.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using Helpers;
	using Json;
	using Newtonsoft.Json;

	internal class PrefixQueryConverter : CustomWriteConverterBase<PrefixQuery>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (value.IsNot<PrefixQuery>())
			{
				writer.WriteNull();
				return;
			}

			var prefix = (PrefixQuery)value;
			writer.WriteStartObject();

			writer.WritePropertyName("prefix");
			writer.WriteStartObject();
			writer.WritePropertyName(prefix.Field);
			writer.WriteStartObject();
			// Field is already used as the key above, so the inner object takes its content from
			// the inherited WriteNonIgnoredProperties.
			WriteNonIgnoredProperties(writer, value, serializer);
			writer.WriteEndObject();
			writer.WriteEndObject();

			writer.WriteEndObject();
		}
	}
}
