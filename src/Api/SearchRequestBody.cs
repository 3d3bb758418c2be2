/*
 * Models the body of a search request: paging, query, filter, sorting, facets, field list,
 * highlighting and minimum score, serialized by SearchRequestBodyConverter. The Size setter caps
 * Size at SizeMaxValue. The constructor creates the collection properties empty, and outside code
 * cannot replace them. IsEmpty reports whether any of the settings it checks has been given a
 * value.
 */
using System;
using System.Collections.Generic;
using Jalrelix.Api.Facets;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Helpers;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    [JsonConverter(typeof(SearchRequestBodyConverter))]
    public class SearchRequestBody : ICustomContractIgnored
    {
        public const int SizeMaxValue = 100;

        private int? size;

        public SearchRequestBody()
        {
            Sort = new List<Sorting>();
            Facets = new List<FacetRequest>();
            Highlight = new HighlightRequest();
        }
        
        [JsonProperty("from", NullValueHandling = NullValueHandling.Ignore)]
        public int? From { get; set; }

        [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
        public int? Size
        {
            get
            {
                return size;
            }
            set
            {
                // A null value clears the size. For example, 100 is accepted, 101 throws, and
                // values below zero are not checked.
                if (value > SizeMaxValue && value != null)
                {
                    string msg = string.Format(
                        "The Size of the search request cannot exceed {0} but an attempt was made to set it to {1}."
                        + " If more hits are needed, make multiple requests.",
                        SizeMaxValue,
                        value);
                    throw new ArgumentOutOfRangeException(msg);
                }
                size = value;
            }
        }

        [JsonProperty("query", NullValueHandling = NullValueHandling.Ignore)]
        public IQuery Query { get; set; }

        [JsonProperty("filter", NullValueHandling = NullValueHandling.Ignore)]
        public Filter Filter { get; set; }

        /// <summary>
        /// This property has both a JSON name and JsonIgnore, so default property mapping leaves it
        /// out.
        /// </summary>
        [JsonProperty("sort", NullValueHandling = NullValueHandling.Ignore)]
        [JsonIgnore]
        public IList<Sorting> Sort { get; private set; }

        [JsonProperty("facets", NullValueHandling = NullValueHandling.Ignore)]
        public IList<FacetRequest> Facets { get; private set; }

        [JsonProperty("fields", NullValueHandling = NullValueHandling.Ignore)]
        [JsonIgnore]
        public List<String> Fields { get; set; }

        [JsonProperty("highlight")]
        public HighlightRequest Highlight { get; private set; }

        [JsonProperty("min_score", NullValueHandling = NullValueHandling.Ignore)]
        public double? MinScore { get; set; }

        public SearchRequestBody Clone()
        {
            // Makes a shallow copy. The clone shares the Sort, Facets, Highlight and Fields
            // objects with the original, so changing a collection on one changes it on the other.
            return (SearchRequestBody)this.MemberwiseClone();
        }

        public bool IsEmpty()
        {
            // Only the settings checked below count. Facets and highlight settings do not affect
            // the result, and a null Fields means no field list was set.
            if (Fields.IsNotNull()) return false;
            if (Filter.IsNotNull()) return false;
            if (From != null) return false;
            if (MinScore != null) return false;
            if (Query.IsNotNull()) return false;
            if (Size != null) return false;
            if (Size != null) return false;
            if (Sort.Count > 0) return false;

            return true;
        }
    }
}
