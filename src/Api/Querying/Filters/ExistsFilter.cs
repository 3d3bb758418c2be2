using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches documents that hold a value for the field. Written as {"exists": {"field": ..}}.
    /// </summary>
    [JsonConverter(typeof(WrappedInPropertyConverter<ExistsFilter>))]
    public class ExistsFilter : Filter, IWrapInJsonObject
    {
        public ExistsFilter(string field)
        {
            Field = field;
        }

        [JsonProperty("field")]
        public string Field { get; private set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "exists"; }
        }
    }
}
