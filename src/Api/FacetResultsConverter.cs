/*
 * Reads a facets object, in which each property is a facet's name mapped to its JSON. The
 * converter uses each facet's "_type" to pick a concrete Facet class. Each facet is named after
 * its property key and added to a FacetResults. Writing is rejected.
 */
using System;
using Jalrelix.Helpers;
using Jalrelix.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalrelix.Api.Facets;

namespace Jalrelix.Api
{
	internal class FacetResultsConverter : JsonConverter
	{

		#region Overrides of JsonConverter

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException("Writing facet results is not supported.");
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var facets = new FacetResults();
			// The depth is recorded so the loop can tell when the reader has left the facets
			// object.
			var startingDepth = reader.Depth;

			while (reader.Read())
			{
				// Returning to the starting depth means the closing brace of the facets object was
				// read.
				if (reader.Depth <= startingDepth)
				{
					return facets;
				}

				if (reader.TokenType == JsonToken.PropertyName)
				{
					var propertyName = reader.Value.ToString();
					reader.Read();
					// Loads the whole facet value so its _type can be read before a concrete class
					// is chosen.
					var deserialized = serializer.Deserialize<JObject>(reader);

					// Throws if the facet has no _type, because SelectToken then returns null.
					var facetType = ((JValue) deserialized.SelectToken("_type")).Value.ToString();

					Facet facet = null;
					switch (facetType)
					{
						case "terms":
							// The facet is re-parsed from text with JsonConvert's default
							// settings, not with the serializer passed in.
							facet = JsonConvert.DeserializeObject<TermsFacet>(deserialized.ToString());
							break;
						case "histogram":
							facet = JsonConvert.DeserializeObject<HistogramFacet>(deserialized.ToString());
							break;
						default:
							// Any facet type other than terms or histogram fails the whole read.
							throw new NotSupportedException("Unsupported facet type: " + facetType);
					}

					facet.Name = propertyName;
					facets.Add(facet);
				}
			}

			return facets;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(FacetResults).IsAssignableFrom(objectType);
		}

		#endregion
	}
}
