/*
 * Holds the per-index part of a server reply as a collection keyed by name. IndicesResultConverter
 * reads an object whose property names are index names and builds an Index with its "_shards"
 * details for each. Writing throws.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(IndicesResultConverter))]
    public class Indices : IEnumerable<Index>, ICustomContractIgnored
    {
		Dictionary<string, Index> indices = new Dictionary<string, Index>();

		public void Add(Index index)
		{
			// Dictionary.Add throws when the same name is added twice.
			indices.Add(index.Name, index);
		}

		public Index this[string name]
		{
			get
			{
				// An unknown name gives null rather than an exception.
				if(indices.ContainsKey(name)){
					return indices[name];
				}
				return null;
			}	
		}
		public IEnumerator<Index> GetEnumerator()
		{
			foreach(var index in indices.Values)
			{
				yield return index;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
    }

	internal class IndicesResultConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		public override object ReadJson(
			JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var indices = new Indices();

			var depth = reader.Depth;

            while (reader.Read())
			{
				if (reader.Depth <= depth)
				{
					return indices;
				}

				if (reader.TokenType == JsonToken.PropertyName)
				{
					var index = new Index();
					index.Name = reader.Value.ToString();

					reader.Read();
					// Reading the whole value as a JObject moves the reader to the end of that
					// value, so the next Read lands on the following index name.
					var resultItem = serializer.Deserialize<Newtonsoft.Json.Linq.JObject>(reader);

					// Shards are parsed with JsonConvert's default settings, not the passed
					// serializer. For example, {"logs":{"_shards":{...}}} gives one Index named
					// "logs".
					index.Shards = JsonConvert.DeserializeObject<Shards>(resultItem.SelectToken("_shards").ToString());

					indices.Add(index);
				}
            }

			return indices;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(Indices).IsAssignableFrom(objectType);
		}
	}

	public class Index : ICustomContractIgnored
	{
		public string Name { get; set; }

		public Shards Shards { get; set; }
	}
}
