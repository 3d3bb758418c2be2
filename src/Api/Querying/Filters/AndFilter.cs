/*
 * A filter that matches only the documents every inner filter matches; WrappedInPropertyConverter
 * nests the "filters" array under the "and" name that JsonPropertyName gives.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Filters
{
    /// <summary>
    /// Matches the documents every filter matches. Written as {"and": {"filters": [..]}}.
    /// </summary>
    [JsonConverter(typeof(WrappedInPropertyConverter<AndFilter>))]
    public class AndFilter : Filter, IWrapInJsonObject
    {
        /// <summary>
        /// The params array is copied into a new list; with no arguments, Filters is empty.
        /// </summary>
        public AndFilter(params Filter[] filters)
        {
            Filters = new List<Filter>(filters);
        }

        [JsonProperty("filters")]
        public IList<Filter> Filters { get; private set; }

        string IWrapInJsonObject.JsonPropertyName
        {
            get { return "and"; }
        }
    }
}
