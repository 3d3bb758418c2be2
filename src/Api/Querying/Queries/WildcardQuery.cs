/*
 * Boostable wildcard query on one field; WildcardQueryConverter uses Field as a JSON key, so it is
 * ignored as a property.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using Newtonsoft.Json;

	[JsonConverter(typeof(WildcardQueryConverter))]
	public class WildcardQuery : BoostableQuery
	{
		public WildcardQuery(string field, string value)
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
