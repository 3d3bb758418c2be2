/*
 * One sort entry keyed by field name. The explicit JsonPropertyName returns FieldName, so the
 * field itself becomes the wrapping key. Order and Missing are written inside it only when set.
 */
namespace Jalrelix.Api
{
	using Json;
	using Newtonsoft.Json;

	[JsonConverter(typeof(SortingConverter))]
	public class Sorting : IWrapInJsonObject, ICustomContractIgnored
	{
		public Sorting(string fieldName)
		{
			this.FieldName = fieldName;
		}

		[JsonIgnore]
		public string FieldName { get; private set; }

		/// <summary>
		/// No name is given to JsonProperty, so the key comes from the property name.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public SortOrder? Order { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public SortMissing? Missing { get; set; }

		string IWrapInJsonObject.JsonPropertyName
		{
			get { return this.FieldName; }
		}
	}
}
