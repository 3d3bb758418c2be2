/*
 * Describes how one field is highlighted: fragment size and count, pre- and post-tags, and whether
 * to order by score. FieldHighlightRequestConverter writes it. A plain string converts implicitly
 * into a request for that field.
 */
using System.Collections.Generic;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
	[JsonConverter(typeof (FieldHighlightRequestConverter))]
	public class FieldHighlightRequest : ICustomContractIgnored
	{
		public FieldHighlightRequest(string fieldName)
		{
			FieldName = fieldName;
			PreTags = new List<string>();
			PostTags = new List<string>();
		}

		/// <summary>
		/// Excluded from the JSON this object writes.
		/// </summary>
		[JsonIgnore]
		public string FieldName { get; set; }

		[JsonProperty("fragment_size", NullValueHandling = NullValueHandling.Ignore)]
		public int? FragmentSize { get; set; }

		[JsonProperty("number_of_fragments", NullValueHandling = NullValueHandling.Ignore)]
		public int? NumberOfFragments{ get; set; }

		[JsonProperty("pre_tags")]
		public IList<string> PreTags { get; private set; }

		[JsonProperty("post_tags")]
		public IList<string> PostTags { get; private set; }

		/// <summary>
		/// Not written as a property of its own. The converter turns true into "order":"score".
		/// </summary>
		[JsonIgnore]
		public bool OrderByScore { get; set; }

		public static implicit operator FieldHighlightRequest(string fieldName)
		{
			return new FieldHighlightRequest(fieldName);
		}
	}
}
