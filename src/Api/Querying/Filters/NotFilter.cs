using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches the documents the inner filter does not. Written as {"not": {"filter": ..}}.
    /// </summary>
    [JsonConverter(typeof(WrappedInPropertyConverter<NotFilter>))]
    public class NotFilter : Filter, IWrapInJsonObject
    {
        public NotFilter(Filter filter)
        {
            Filter = filter;
        }

        [JsonProperty("filter")]
        public Filter Filter { get; private set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "not"; }
        }
    }
}
