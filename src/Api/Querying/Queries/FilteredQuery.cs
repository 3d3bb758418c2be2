namespace Jalrelix.Api.Querying.Queries
{
    using Json;
    using Newtonsoft.Json;

    /// <summary>
    /// Limits a query to the documents the filter matches, keeping the query's scores. Written as
    /// {"filtered": {"query": .., "filter": ..}}.
    /// </summary>
    [JsonConverter(typeof(WrappedInPropertyConverter<FilteredQuery>))]
    public class FilteredQuery : IQuery, IFilterableQuery, IWrapInJsonObject, ICustomContractIgnored
    {
        public FilteredQuery(IQuery query, Filter filter)
        {
            Query = query;
            Filter = filter;
        }

        [JsonProperty("query")]
        public IQuery Query { get; private set; }

        [JsonProperty("filter")]
        public Filter Filter { get; set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "filtered"; }
        }
    }
}
