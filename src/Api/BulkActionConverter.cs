/*
 * Serializes a BulkAction into the line-based form of a bulk request. It writes an object keyed by
 * the action name that holds the action's metadata, then a newline. If the action has a source
 * document, it writes that document and another newline. Reading is rejected.
 */
using System;
using Jalrelix.Helpers;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
	internal class BulkActionConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var action = (BulkAction)value;
			writer.WriteStartObject();
			// The action name is the property key, so an action named "index" produces
			// {"index":{...metadata...}}.
			writer.WritePropertyName(action.ActionAndMeta.Action);
			serializer.Serialize(writer, action.ActionAndMeta);
			writer.WriteEndObject();
			// action must be on one line
            writer.WriteWhitespace("\n");
			// Actions without a source, such as deletes, produce only the metadata line.
			if (action.Source.IsNotNull())
			{
				serializer.Serialize(writer, action.Source);
				writer.WriteWhitespace("\n"); // Body must be on one line

			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException("Reading bulk actions is not supported.");
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(BulkAction).IsAssignableFrom(objectType);
		}
	}
}
