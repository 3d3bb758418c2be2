/*
 * Positive and negative queries plus a negative_boost factor, written under the name "boosting"
 * that its explicit IWrapInJsonObject member supplies to the WrappedInPropertyConverter named on
 * the class.
 */
namespace Jalrelix.Api.Querying.Queries
{
	using Json;
	using Newtonsoft.Json;

	[JsonConverter(typeof(WrappedInPropertyConverter<BoostingQuery>))]
	public class BoostingQuery : IQuery, IWrapInJsonObject, ICustomContractIgnored
	{
		public BoostingQuery(IQuery positiveQuery, IQuery negativeQuery, double negativeBoost)
		{
			Positive = positiveQuery;
			Negative = negativeQuery;
			NegativeBoost = negativeBoost;
		}

		[JsonProperty("positive")]
		public IQuery Positive { get; private set; }

		[JsonProperty("negative")]
		public IQuery Negative { get; private set; }

		[JsonProperty("negative_boost")]
		public double NegativeBoost { get; private set; }

		/// <summary>
		/// Explicit implementation, so the name is reachable only through the interface, not as a
		/// public member.
		/// </summary>
		string IWrapInJsonObject.JsonPropertyName
		{
			get { return "boosting"; }
		}
	}
}
