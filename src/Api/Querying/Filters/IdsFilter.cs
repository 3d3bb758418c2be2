/*
 * Holds ID values and optional type names for an ids filter, written to JSON by
 * IdsFilterConverter.
 */
namespace Jalrelix.Api.Querying.Filters
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

	[JsonConverter(typeof(IdsFilterConverter))]
	public class IdsFilter : Filter
	{
		public IdsFilter(params string[] ids)
		{
			this.Types = new List<string>();
			var values = new List<string>();
			// AddRange copies the given IDs, so later changes to the caller's array don't reach
			// Values; a null array throws.
			values.AddRange(ids);
			this.Values = values;
		}

		[JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
		public IList<string> Types { get; private set; }

		[JsonProperty("values")]
		public IList<string> Values { get; private set; }
	}
}
