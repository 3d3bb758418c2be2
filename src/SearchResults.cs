/*
 * Wraps a deserialized search response for callers, exposing the total match count, the hits, the
 * facets and processing details. Enumerating it yields each hit's document in hit order. Facet
 * lookup turns a field selector into a field path and casts the facet found under that path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Jalrelix.Api;
using Jalrelix.Api.Facets;
using Jalrelix.Helpers.Reflection;

namespace Jalrelix
{
    public class SearchResults<T> : IEnumerable<T>
    {
        private SearchResult<T> searchResult;

        public SearchResults(SearchResult<T> searchResult)
        {
            this.searchResult = searchResult;
        }

        public int TotalMatching
        {
            get
            {
                // SearchExtensions.Count returns this value as the number of matches.
                return searchResult.Hits.Total;
            }
        }

        public IEnumerable<SearchHit<T>> Hits
        {
            get
            {
                return searchResult.Hits.Hits;
            }
        }

        public FacetResults Facets
        {
            get
            {
                return searchResult.Facets;
            }
        }

        public HistogramFacet HistogramFacetFor(Expression<System.Func<T, object>> fieldSelector)
        {
            return GetFacetFor<HistogramFacet>(fieldSelector);
        }

        public TermsFacet TermsFacetFor(Expression<System.Func<T, object>> fieldSelector)
        {
            return GetFacetFor<TermsFacet>(fieldSelector);
        }

        private TFacet GetFacetFor<TFacet>(Expression<System.Func<T, object>> fieldSelector) where TFacet : Facet
        {
            string fieldPath = fieldSelector.GetFieldPath();
            Facet facet = this.Facets[fieldPath];
            // A missing facet gives null, and a facet of another kind also gives null through the
            // as cast, so callers cannot tell the two cases apart.
            if (facet == null) return default(TFacet);

            return facet as TFacet;
        }

        public SearchInfo ProcessingInfo
        {
            get
            {
                // A new SearchInfo is built on each read from the shard summary, the timeout flag
                // and the response's took value.
                return new SearchInfo(searchResult.Shards, searchResult.TimedOut, searchResult.Took);
            }
        }

        public class SearchInfo
        {
            public SearchInfo(Shards shards, bool timedOut, int duration)
            {
                this.Shards = shards;
                this.TimedOut = timedOut;
                this.ServerDuration = duration;
            }

            public Shards Shards
            {
                get;
                private set;
            }

            public bool TimedOut
            {
                get;
                private set;
            }

            /// <summary>
            /// Holds the took value exactly as the response reported it.
            /// </summary>
            public int ServerDuration
            {
                get;
                private set;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (var item in this.Hits)
            {
                // Documents are yielded lazily as the caller iterates. A hit whose JSON had no
                // _source or fields keeps Document at default(T), and that value is yielded as is.
                yield return item.Document;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<T>)this).GetEnumerator();
        }
    }
}
