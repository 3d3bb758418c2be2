/*
 * Field name and prefix value for a prefix filter; PrefixFilterConverter writes Field as a JSON
 * key, so it is ignored as a property.
 */
using Jalrelix.Api.Querying.Queries;

namespace Jalrelix.Api.Querying.Filters
{
	using Newtonsoft.Json;

	[JsonConverter(typeof(PrefixFilterConverter))]
	public class PrefixFilter : Filter
	{
		public PrefixFilter(string field, string value)
		{
			Field = field;
			Value = value;
		}

		[JsonIgnore]
		public string Field { get; set; }

		[JsonProperty("value")]
		public string Value { get; set; }
	}
}
