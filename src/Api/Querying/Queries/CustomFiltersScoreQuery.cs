/*
 * Holds a required inner query, a list of filter/boost pairs and an optional score mode for
 * combining them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Helpers;

namespace Jalrelix.Api.Querying.Queries
{
    [JsonConverter(typeof(CustomFiltersScoreQueryConverter))]
    public class CustomFiltersScoreQuery : IQuery
    {
        public CustomFiltersScoreQuery(IQuery query)
        {
            query.ValidateNotNullArgument("query");
            Query = query;
            // Starts empty. Callers add FilterBoost items to the list directly, since the property
            // has no public setter.
            Filters = new List<FilterBoost>();
        }

        public IQuery Query { get; private set; }

        public IList<FilterBoost> Filters { get; private set; }

        public CustomFiltersScoreMode? ScoreMode { get; set; }
    }

    [JsonConverter(typeof(FilterBoostConverter))]
    public class FilterBoost
    {
        public FilterBoost(Filter filter, double boost)
        {
            // A filter is required; the boost may be any double.
            filter.ValidateNotNullArgument("filter");
            Filter = filter;
            Boost = boost;
        }

        public Filter Filter { get; private set; }

        public double Boost { get; private set; }
    }
}
