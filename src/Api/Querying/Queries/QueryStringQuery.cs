/*
 * Options of a query_string query, each mapped to a JSON key. The WrappedInPropertyConverter named
 * on the class nests them under "query_string", the name returned by the explicit
 * IWrapInJsonObject member.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using Json;
	using Newtonsoft.Json;

	[JsonConverter(typeof(WrappedInPropertyConverter<QueryStringQuery>))]
	public class QueryStringQuery : BoostableQuery, IWrapInJsonObject
	{
		public QueryStringQuery(FieldFilterValue query)
		{
			Query = query;
		}

		/// <summary>
		/// Query carries no NullValueHandling setting of its own, unlike the options below it.
		/// </summary>
		[JsonProperty("query")]
		public FieldFilterValue Query { get; set; }

		/// <summary>
		/// Each optional setting is nullable with NullValueHandling.Ignore, so an unset option is
		/// left out of the JSON rather than written as null; setting PhraseSlop to 2 adds
		/// "phrase_slop": 2.
		/// </summary>
		[JsonProperty("default_field", NullValueHandling = NullValueHandling.Ignore)]
		public string DefaultField { get; set; }

		[JsonProperty("analyzer", NullValueHandling = NullValueHandling.Ignore)]
		public string Analyzer { get; set; }

		[JsonProperty("allow_leading_wildcard", NullValueHandling = NullValueHandling.Ignore)]
		public bool? AllowLeadingWildcard { get; set; }

		[JsonProperty("lowercase_expanded_terms", NullValueHandling = NullValueHandling.Ignore)]
		public bool? LowercaseExpandedTerms { get; set; }

		[JsonProperty("enable_position_increments", NullValueHandling = NullValueHandling.Ignore)]
		public bool? EnablePositionIncrements { get; set; }

		[JsonProperty("fuzzy_prefix_length", NullValueHandling = NullValueHandling.Ignore)]
		public int? FuzzyPrefixLength { get; set; }

		[JsonProperty("fuzzy_min_sim", NullValueHandling = NullValueHandling.Ignore)]
		public double? FuzzyMinSim { get; set; }

		[JsonProperty("phrase_slop", NullValueHandling = NullValueHandling.Ignore)]
		public int? PhraseSlop { get; set; }

		[JsonProperty("analyze_wildcard", NullValueHandling = NullValueHandling.Ignore)]
		public bool? AnalyzeWildcard { get; set; }

		[JsonProperty("auto_generate_phrase_queries", NullValueHandling = NullValueHandling.Ignore)]
		public bool? AutoGeneratePhraseQueries { get; set; }

		/// <summary>
		/// Explicit, so this name is seen only through IWrapInJsonObject.
		/// </summary>
		string IWrapInJsonObject.JsonPropertyName
		{
			get { return "query_string"; }
		}
	}
}
