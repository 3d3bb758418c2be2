/*
 * A query_string query over several fields. It adds Fields, UseDisMax and TieBreaker to the
 * inherited options and names its own converter in place of the base class's wrapper.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

	[JsonConverter(typeof(MultiFieldQueryStringQueryConverter))]
	public class MultiFieldQueryStringQuery : QueryStringQuery, IHasFieldsQuery
	{
		public MultiFieldQueryStringQuery(FieldFilterValue query)
			: base(query)
		{
			// Fields starts empty rather than null, so callers can add field names to it directly.
			Fields = new List<string>();
		}

		[JsonProperty("fields")]
		[JsonIgnore]
		public IList<string> Fields { get; private set; }

		[JsonProperty("use_dis_max", NullValueHandling = NullValueHandling.Ignore)]
		public bool? UseDisMax { get; set; }

		[JsonProperty("tie_breaker", NullValueHandling = NullValueHandling.Ignore)]
		public double? TieBreaker { get; set; }
	}
}
