/*
 * Extension methods that build up a search request one step at a time. Each public method returns
 * a new Search wrapping the incoming search together with an action on the ISearchContext. The
 * action edits the request body: its query, top-level filter, sort list, facets, requested fields
 * or projections. Filter expressions become Filter objects through FilterExpressionParser with the
 * client's conventions, and field names come from the conventions' FieldNameConvention. Argument
 * checks such as sort type, histogram type and interval run when the method is called, while
 * parsing and request edits happen inside the action.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Contexts;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Api.Querying.PartialQueries;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Reflection;
using Jalrelix.Api.Facets;
using Jalrelix.Helpers.Collections;

namespace Jalrelix
{
    public static class TypeSearchExtensions
    {
        /// <summary>
        /// Attaches a FilterBoost, made of the parsed filter and the given boost, to a
        /// CustomFiltersScoreQuery around the current query.
        /// </summary>
        public static IQueriedSearch<TSource, CustomFiltersScoreQuery> BoostMatching<TSource>(this IQueriedSearch<TSource> search, Expression<Func<TSource, Filter>> filterExpression, double boost)
        {
            search.ValidateNotNullArgument("search");
            filterExpression.ValidateNotNullArgument("filterExpression");

            return new Search<TSource, CustomFiltersScoreQuery>(search, (ISearchContext context) =>
            {
                Filter filter = ParseFilterExpression(search, filterExpression);

                var customFilter = new FilterBoost(filter, boost);

                // An existing wrapper is reused only when its score mode is Total, so consecutive
                // BoostMatching calls collect in one query: two calls give one
                // CustomFiltersScoreQuery holding two FilterBoost entries.
                if (context.RequestBody.Query is CustomFiltersScoreQuery
                    && ((CustomFiltersScoreQuery)context.RequestBody.Query).ScoreMode == CustomFiltersScoreMode.Total)
                {
                    var customFiltersScoreQuery = (CustomFiltersScoreQuery)context.RequestBody.Query;
                    customFiltersScoreQuery.Filters.Add(customFilter);
                }
                else
                {
                    // Otherwise the current query becomes the inner query of a new Total-mode
                    // wrapper; a wrapper with another score mode is wrapped again, not changed.
                    var customFiltersScoreQuery = new CustomFiltersScoreQuery(context.RequestBody.Query);
                    customFiltersScoreQuery.ScoreMode = CustomFiltersScoreMode.Total;
                    customFiltersScoreQuery.Filters.Add(customFilter);
                    context.RequestBody.Query = customFiltersScoreQuery;
                }
            });
        }

        /// <summary>
        /// Changes the result type to TProjection by registering the selector under typeof(TSource)
        /// in the context's projections.
        /// </summary>
        public static ISearch<TProjection> Select<TSource, TProjection>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProjection>> selector)
        {
            selector.ValidateNotNullArgument("selector");

            return new Search<TProjection, IQuery>(search, (ISearchContext context) =>
            {
                context.Projections.Add(typeof(TSource), selector);

                // Fields may be null when no field list has been requested yet; it is created here
                // so the type field can be added.
                if (context.RequestBody.Fields.IsNull())
                {
                    context.RequestBody.Fields = new List<string>();
                }

                // "___types" is added at most once, even if an earlier step already requested it.
                if (context.RequestBody.Fields.Contains("___types") == false)
                {
                    context.RequestBody.Fields.Add("___types");
                }
            });
        }

        /// <summary>
        /// Sets the request body's top-level Filter rather than the query's filter; a previous
        /// top-level filter is kept by ANDing it after the new one.
        /// </summary>
        public static ITypeSearch<TSource> FilterHits<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, Filter>> filterExpression)
        {
            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
                // Parsed inside the action with the client's conventions, the same way
                // ParseFilterExpression does.
                FilterExpressionParser parser = new FilterExpressionParser(search.Client.Conventions);
                Filter filter = parser.GetFilter(filterExpression);

                if (context.RequestBody.Filter.IsNotNull())
                {
                    filter &= context.RequestBody.Filter;
                }

                context.RequestBody.Filter = filter;
            });
        }

        /// <summary>
        /// Adds a filter to the query, with the way chosen by the current query: a filterable query
        /// absorbs it, any other query is wrapped, and no query becomes a ConstantScoreQuery.
        /// </summary>
        public static ITypeSearch<TSource> Filter<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, Filter>> filterExpression)
        {
            // Only the arguments are checked at call time; the expression is parsed when the
            // action runs.
            search.ValidateNotNullArgument("search");
            filterExpression.ValidateNotNullArgument("filterExpression");

            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
				Filter filter = ParseFilterExpression(search, filterExpression);

                if (context.RequestBody.Query.IsNotNull())
                {
					if(context.RequestBody.Query is IFilterableQuery)
					{
						var query = (IFilterableQuery)context.RequestBody.Query;

						var oldFilter = query.Filter;
						// The existing filter comes first: old & new. With no existing filter, the
						// new one is set alone.
						if(oldFilter.IsNotNull())
						{
							filter = oldFilter & filter;
						}

						query.Filter = filter;
					}
					else
					{
						// A query that cannot hold a filter is kept intact as the inner query of a
						// FilteredQuery.
						context.RequestBody.Query = new FilteredQuery(
							query: context.RequestBody.Query,
							filter: filter);
					}
                }
                else
                {
                    // With no query yet, the filter alone becomes a ConstantScoreQuery.
                    context.RequestBody.Query = new ConstantScoreQuery(filter);
                }
            });
        }

        /// <summary>
        /// Shared by BoostMatching and Filter; a new parser is built on each call from the search
        /// client's conventions.
        /// </summary>
        private static Filter ParseFilterExpression<TSource>(
			ITypeSearch<TSource> search,
			Expression<Func<TSource, Filter>> filterExpression)
        {
            var parser = new FilterExpressionParser(search.Client.Conventions);
            Filter filter = parser.GetFilter(filterExpression);
            return filter;
        }

		/// <summary>
		/// ORs a filter with the filter already on the current query. It needs a query that
		/// implements IFilterableQuery and already has a filter; otherwise it throws
		/// InvalidSearchRequestException.
		/// </summary>
		public static ITypeSearch<TSource> OrFilter<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, Filter>> filterExpression)
        {
            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
                FilterExpressionParser parser = new FilterExpressionParser(search.Client.Conventions);
                Filter filter = parser.GetFilter(filterExpression);

                if (context.RequestBody.Query.IsNull())
                {
                    // NoExistingFilterFound always throws, so no later step runs for a missing
                    // query, a query that is not filterable, or a query without a filter.
                    NoExistingFilterFound();
                }

                if (context.RequestBody.Query.IsNot<IFilterableQuery>())
                {
                    NoExistingFilterFound();
                }

                var query = (IFilterableQuery)context.RequestBody.Query;

                var oldFilter = query.Filter;
                if (oldFilter.IsNull())
                {
                    NoExistingFilterFound();
                }

                // Example: if the query's filter is a, OrFilter(b) leaves a | b; a top-level
                // filter set by FilterHits is not looked at.
                filter = oldFilter | filter;

                query.Filter = filter;
            });
        }

        /// <summary>
        /// Always throws; callers depend on the throw to stop their own processing.
        /// </summary>
        private static void NoExistingFilterFound()
        {
            string message = "No existing filter found. The OrFilter method can only be called after first adding a filter. Try using the Filter method instead.";
            throw new InvalidSearchRequestException(message);
        }

        /// <summary>
        /// All OrderBy, ThenBy and descending overloads lead to the four-argument OrderBy, with
        /// null meaning not set. ThenBy does exactly what OrderBy does: each call appends one
        /// Sorting, so sort priority follows call order.
        /// </summary>
        public static ITypeSearch<TSource> OrderBy<TSource, TProperty>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProperty>> fieldSelector)
        {
            return search.OrderBy(fieldSelector, null);
        }   

        public static ITypeSearch<TSource> ThenBy<TSource, TProperty>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProperty>> fieldSelector)
        {
            return search.OrderBy(fieldSelector, null);
        }

        public static ITypeSearch<TSource> OrderBy<TSource, TProperty>(
           this ITypeSearch<TSource> search,
           Expression<Func<TSource, TProperty>> fieldSelector,
           SortMissing? sortMissing)
        {
            return search.OrderBy(fieldSelector, sortMissing, null);
        }

        public static ITypeSearch<TSource> ThenBy<TSource, TProperty>(
           this ITypeSearch<TSource> search,
           Expression<Func<TSource, TProperty>> fieldSelector,
           SortMissing? sortMissing)
        {
            return search.OrderBy(fieldSelector, sortMissing, null);
        }

        public static ITypeSearch<TSource> ThenBy<TSource, TProperty>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProperty>> fieldSelector, 
            SortMissing? sortMissing, 
            SortOrder? order)
        {
            return search.OrderBy(fieldSelector, sortMissing, order);
        }

        public static ITypeSearch<TSource> OrderBy<TSource, TProperty>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProperty>> fieldSelector,
            SortMissing? sortMissing,
            SortOrder? order)
        {
            // Validation happens at call time, outside the action, so an unsortable type or a
            // string field with SortMissing throws while the search is being built.
            fieldSelector.ValidateNotNullArgument("fieldSelector");
            SortingValidationHelper.ValidateSortingExpression(fieldSelector, sortMissing);

            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
                // Sort keys are appended, never replaced: OrderBy(x => x.A).OrderByDescending(x =>
                // x.B) gives A with no order set, then B descending.
                context.RequestBody
                    .Sort
                    .Add(new Sorting(search.Client.Conventions.FieldNameConvention.GetFieldName(fieldSelector))
                    {
                        Missing = sortMissing,
                        Order = order
                    });
            });
        }

        public static ITypeSearch<TSource> OrderByDescending<TSource, TProperty>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProperty>> fieldSelector)
        {
            return search.OrderByDescending(fieldSelector, null);
        }

        public static ITypeSearch<TSource> ThenByDescending<TSource, TProperty>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, TProperty>> fieldSelector)
        {
            return search.OrderByDescending(fieldSelector, null);
        }

        public static ITypeSearch<TSource> OrderByDescending<TSource, TProperty>(
           this ITypeSearch<TSource> search,
           Expression<Func<TSource, TProperty>> fieldSelector,
           SortMissing? sortMissing)
        {
            // The descending overloads differ only in passing SortOrder.Descending.
            return search.OrderBy(fieldSelector, sortMissing, SortOrder.Descending);
        }

        public static ITypeSearch<TSource> ThenByDescending<TSource, TProperty>(
            this ITypeSearch<TSource> search, 
            Expression<Func<TSource, TProperty>> fieldSelector, 
            SortMissing? sortMissing)
        {
            return search.OrderBy(fieldSelector, sortMissing, SortOrder.Descending);
        }

        #region Single Term Facets

        /// <summary>
        /// Terms facet overloads take a single string field or a string collection; when size is
        /// omitted it is passed on as null.
        /// </summary>
        public static ITypeSearch<TSource> TermsFacetFor<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, IEnumerable<string>>> fieldSelector)
        {
            return search.AddTermsFacetFor(fieldSelector, null);
        }

        public static ITypeSearch<TSource> TermsFacetFor<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, IEnumerable<string>>> fieldSelector,
            int size)
        {
            return search.AddTermsFacetFor(fieldSelector, size);
        }

        public static ITypeSearch<TSource> TermsFacetFor<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, string>> fieldSelector)
        {
            return search.AddTermsFacetFor(fieldSelector, null);
        }

        public static ITypeSearch<TSource> TermsFacetFor<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, string>> fieldSelector,
            int size)
        {
            return search.AddTermsFacetFor(fieldSelector, size);
        }

        /// <summary>
        /// The facet name comes from the selector's field path, and the Field from the convention's
        /// GetFieldName; the two come from different helpers.
        /// </summary>
        private static ITypeSearch<TSource> AddTermsFacetFor<TSource>(this ITypeSearch<TSource> search, Expression fieldSelector, int? size)
        {
            fieldSelector.ValidateNotNullArgument("fieldSelector");

            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
                string facetName = fieldSelector.GetFieldPath();
                TermsFacetRequest termsFacet = new TermsFacetRequest(facetName);

                string fieldName = search.Client.Conventions.FieldNameConvention.GetFieldName(fieldSelector);
                termsFacet.Field = fieldName;
                termsFacet.Size = size;

                context.RequestBody.Facets.Add(termsFacet);
            });
        }

        #endregion Single Term Facets

        #region AnalyzedString Term Facets

        public static ITypeSearch<TSource> TermsFacetForWordsIn<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, string>> fieldSelector)
        {
            return search.AddTermsFacetForWordsIn(fieldSelector, null);
        }

        public static ITypeSearch<TSource> TermsFacetForWordsIn<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, string>> fieldSelector,
            int size)
        {
            return search.AddTermsFacetForWordsIn(fieldSelector, size);
        }

        public static ITypeSearch<TSource> TermsFacetForWordsIn<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, IEnumerable<string>>> fieldSelector)
        {
            return search.AddTermsFacetForWordsIn(fieldSelector, null);
        }

        public static ITypeSearch<TSource> TermsFacetForWordsIn<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, IEnumerable<string>>> fieldSelector,
            int size)
        {
            return search.AddTermsFacetForWordsIn(fieldSelector, size);
        }

        /// <summary>
        /// Same as AddTermsFacetFor except that the field name comes from GetFieldNameForAnalyzed.
        /// </summary>
        private static ITypeSearch<TSource> AddTermsFacetForWordsIn<TSource>(this ITypeSearch<TSource> search, Expression fieldSelector, int? size)
        {
            fieldSelector.ValidateNotNullArgument("fieldSelector");

            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
                string facetName = fieldSelector.GetFieldPath();
                TermsFacetRequest termsFacet = new TermsFacetRequest(facetName);

                string fieldName = search.Client.Conventions.FieldNameConvention.GetFieldNameForAnalyzed(fieldSelector);
                termsFacet.Field = fieldName;
                termsFacet.Size = size;

                context.RequestBody.Facets.Add(termsFacet);
            });
        }

        #endregion AnalyzedString Term Facets

        #region Histogram Fields

        /// <summary>
        /// Adds a histogram facet on a numeric field with the given interval, named after the
        /// selector's field path.
        /// </summary>
        public static ITypeSearch<TSource> HistogramFacetFor<TSource>(
            this ITypeSearch<TSource> search,
            Expression<Func<TSource, object>> fieldSelector,
            int interval)
        {
            // All three checks run at call time; for example, an int field with interval 0 or -5
            // throws NotSupportedException here.
            fieldSelector.ValidateNotNullArgument("fieldSelector");
            ValidateValidHistogramType(fieldSelector);
            ValidateValidHistogramInterval(interval, fieldSelector);

            return new Search<TSource, IQuery>(search, (ISearchContext context) =>
            {
                string facetName = fieldSelector.GetFieldPath();
                HistogramFacetRequest histogramFacet = new HistogramFacetRequest(facetName);

                string fieldName = search.Client.Conventions.FieldNameConvention.GetFieldName(fieldSelector);
                histogramFacet.Field = fieldName;
                histogramFacet.Interval = interval;

                context.RequestBody.Facets.Add(histogramFacet);
            });
        }

        /// <summary>
        /// Numeric types and their nullable forms only; unlike the sortable set, string, DateTime
        /// and bool are refused, and so is decimal.
        /// </summary>
        private static HashSet<Type> validHistogramFieldTypes = new HashSet<Type>
        {
            typeof(int),
            typeof(int?),
            typeof(double),
            typeof(double?),
            typeof(short),
            typeof(short?),
            typeof(long),
            typeof(long?),
            typeof(float),
            typeof(float?)
        };

        private static void ValidateValidHistogramType(Expression fieldSelector)
        {
            // The type that GetReturnType reports is matched exactly, so a decimal or byte field
            // is rejected.
            Type type = fieldSelector.GetReturnType();
            if (validHistogramFieldTypes.Contains(type))
            {
                return;
            }

            string errorMessage = string.Format("Cannot create histogram for {0}. " +
                "Histograms can only be created for numerical types and their nullable counterparts.", 
                fieldSelector.GetFieldPath());

            throw new NotSupportedException(errorMessage);
        }

        private static void ValidateValidHistogramInterval(int interval, Expression fieldSelector)
        {
            // Zero is refused along with negative intervals.
            if (interval > 0)
            {
                return;
            }

            string errorMessage = string.Format("Cannot create histogram for {0}. " +
                "The interval must be a positive number but is {1}.",
                fieldSelector.GetFieldPath(),
                interval);

            throw new NotSupportedException(errorMessage);
        }

        #endregion Histogram Fields
    }
}
