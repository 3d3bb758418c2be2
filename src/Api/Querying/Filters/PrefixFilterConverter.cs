/*
 * Writes a PrefixFilter as {"prefix": {"<Field>": <Value>}}; Field "user" with Value "ki" gives
 * {"prefix":{"user":"ki"}}.
 */
namespace Jalrelix.Api.Querying.Filters
{
	using Helpers;
	using Json;
	using Newtonsoft.Json;

	internal class PrefixFilterConverter : CustomWriteConverterBase<PrefixFilter>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// A value of any other type writes JSON null instead of an object.
			if (value.IsNot<PrefixFilter>())
			{
				writer.WriteNull();
				return;
			}

			var prefix = (PrefixFilter)value;
			writer.WriteStartObject();

			writer.WritePropertyName("prefix");
			writer.WriteStartObject();
			writer.WritePropertyName(prefix.Field);
			serializer.Serialize(writer, prefix.Value);
			writer.WriteEndObject();

			writer.WriteEndObject();
		}
	}
}
