/*
 * Reads one bulk result item from the response. The item is wrapped in a single property whose
 * name gives the action type. Writing is rejected.
 */
using System;
using Jalrelix.Helpers;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
	internal class BulkResultItemConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException("Writing bulk result items is not supported.");
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var bulkResultItem = (BulkResultItem)Activator.CreateInstance(objectType);

			// Moves onto the wrapper's single property name. For {"create":{...}} that name is
			// "create", which selects BulkActionType.Create.
			reader.Read();
			var startProperty = (string)reader.Value;

			if (startProperty == "index")
			{
				bulkResultItem.ActionType = BulkActionType.Index;
			}
			else if (startProperty == "create")
			{
				bulkResultItem.ActionType = BulkActionType.Create;
			}
			else
			{
				// Any name other than "index" or "create" is treated as Delete, with no further
				// check.
				bulkResultItem.ActionType = BulkActionType.Delete;
			}

			// Steps onto the inner object so that Populate fills the item's fields from it.
			reader.Read();
			serializer.Populate(reader, bulkResultItem);
			// Consumes the wrapper's closing brace so the reader ends on this item's last token,
			// as the caller expects.
			reader.Read();
			return bulkResultItem;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(BulkResultItem).IsAssignableFrom(objectType);
		}
	}
}
