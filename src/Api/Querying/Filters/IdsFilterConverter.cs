/*
 * Writes an IdsFilter as {"ids": {"type": [...], "values": [...]}}, with both arrays written by
 * the inherited WriteArrayValues.
 */
namespace Jalrelix.Api.Querying.Filters
{
	using System.Linq;
	using Helpers;
	using Json;
	using Newtonsoft.Json;

	internal class IdsFilterConverter : CustomWriteConverterBase<IdsFilter>
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var filter = (IdsFilter)value;

			writer.WriteStartObject();
			writer.WritePropertyName("ids");
			writer.WriteStartObject();
			// The type key is left out when Types is null or empty, so a filter built only from
			// IDs writes just values.
			if (filter.Types.IsNotNull() && filter.Types.Any())
			{
				writer.WritePropertyName("type");
				this.WriteArrayValues(writer, filter.Types, serializer);
			}

			writer.WritePropertyName("values");
			this.WriteArrayValues(writer, filter.Values, serializer);

			writer.WriteEndObject();
			writer.WriteEndObject();
		}
	}
}
