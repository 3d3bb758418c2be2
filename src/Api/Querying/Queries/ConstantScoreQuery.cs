namespace Jalrelix.Api.Querying.Queries
{
    using Json;
    using Newtonsoft.Json;

    /// <summary>
    /// Matches the documents the filter matches, all with the same score. Written as
    /// {"constant_score": {"filter": ..}}.
    /// </summary>
    [JsonConverter(typeof(WrappedInPropertyConverter<ConstantScoreQuery>))]
    public class ConstantScoreQuery : IQuery, IFilterableQuery, IWrapInJsonObject, ICustomContractIgnored
    {
        public ConstantScoreQuery(Filter filter)
        {
            Filter = filter;
        }

        [JsonProperty("filter")]
        public Filter Filter { get; set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "constant_score"; }
        }
    }
}
