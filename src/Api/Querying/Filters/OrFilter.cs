using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches the documents any of the filters matches. Written as {"or": {"filters": [..]}}.
    /// </summary>
    [JsonConverter(typeof(WrappedInPropertyConverter<OrFilter>))]
    public class OrFilter : Filter, IWrapInJsonObject
    {
        public OrFilter(params Filter[] filters)
        {
            Filters = new List<Filter>(filters);
        }

        [JsonProperty("filters")]
        public IList<Filter> Filters { get; private set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "or"; }
        }
    }
}
