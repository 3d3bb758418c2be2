/*
 * Holds the field and the points of a polygon filter, after checking that both are given and that
 * there are at least three points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Jalrelix.Helpers;

namespace Jalrelix.Api.Querying.Filters
{
    [JsonConverter(typeof(GeoPolygonFilterConverter))]
    public class GeoPolygonFilter : Filter
    {
        public GeoPolygonFilter(string field, IEnumerable<GeoLocation> points)
        {
            field.ValidateNotNullArgument("field");
            points.ValidateNotNullArgument("points");
            // Count() enumerates the sequence here, and Points keeps the same sequence, so a lazy
            // sequence is enumerated again later.
            if (points.Count() < 3)
                throw new ArgumentException("The polygon must consist of at least three points.");

            Field = field;
            Points = points;
        }

        public string Field { get; private set; }

        public IEnumerable<GeoLocation> Points { get; private set; }
    }
}
