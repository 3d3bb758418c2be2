/*
 * Boostable prefix query on one field; PrefixQueryConverter uses Field as a JSON key, so it is
 * ignored as a property.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using Newtonsoft.Json;

	[JsonConverter(typeof(PrefixQueryConverter))]
	public class PrefixQuery : BoostableQuery
	{
		public PrefixQuery(string field, string value)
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
