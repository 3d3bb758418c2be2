/*
 * Adds the fluent steps that build a query-string search. For sets the query text, InField sets a
 * default field, InFields and AndInField turn the query into a multi-field query, and
 * WithHighlight requests highlighting. Each step checks its arguments at once but returns a new
 * Search that wraps the previous one and defers its change to a context action, so the request
 * body is only built when the chain is applied, oldest step first. The later steps cast the query
 * already in the context, so they need For earlier in the chain.
 */
namespace Jalrelix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Api;
    using Api.Querying;
    using Api.Querying.Queries;
    using Helpers;
    using Helpers.Reflection;

    public static class QueryStringSearchExtensions
    {
        /// <summary>
        /// A field type passes when one of these types is assignable from it, so List&lt;string&gt;
        /// and string[] pass through IEnumerable&lt;string&gt;, while double or DateTime are
        /// rejected.
        /// </summary>
        private static HashSet<Type> validFieldTypes = new HashSet<Type>
                                                       {
                                                           typeof(string),
                                                           typeof(int),
                                                           typeof(int?),
                                                           typeof(IEnumerable<string>),
                                                           typeof(IEnumerable<int>),
                                                           typeof(IEnumerable<int?>)
                                                       };

        public static IQueriedSearch<TSource, MultiFieldQueryStringQuery> AndInField<TSource>(
            this IQueriedSearch<TSource, QueryStringQuery> search,
            Expression<Func<TSource, object>> fieldSelector)
        {
            // Passing null importance means no boost suffix is added to the field name.
            return search.AndInField(fieldSelector, relativeImportance: null);
        }

        public static IQueriedSearch<TSource, MultiFieldQueryStringQuery> AndInField<TSource>(
            this IQueriedSearch<TSource, QueryStringQuery> search,
            Expression<Func<TSource, object>> fieldSelector,
            int? relativeImportance)
        {
            // The selector is checked when the chain is built, not when it is applied, so a bad
            // field type fails right away.
            ValidateFieldSelector(fieldSelector);

            return new Search<TSource, MultiFieldQueryStringQuery>(search, context =>
            {
                // The cast expects an earlier step to have set a QueryStringQuery; any other query
                // type throws InvalidCastException when the chain is applied.
                var query = (QueryStringQuery)context.RequestBody.Query;
                // The new query copies only the old query text, its default field and, for a
                // multi-field query, its field list, so repeated AndInField calls add up fields.
                var newQuery = new MultiFieldQueryStringQuery(query.Query);

                if (query.DefaultField.IsNotNull())
                {
                    newQuery.Fields.Add(query.DefaultField);
                }

                if (query is MultiFieldQueryStringQuery) 
                {
                    foreach (var field in ((MultiFieldQueryStringQuery)query).Fields)
                    {
                        newQuery.Fields.Add(field);
                    }
                }

                var fieldNameForSearch = search.Client.Conventions.FieldNameConvention.GetFieldNameForSearch(fieldSelector, context.Language);

                if (relativeImportance.HasValue)
                {
                    // A resolved field name "title" with relative importance 3 becomes "title^3".
                    fieldNameForSearch = String.Format("{0}^{1}", fieldNameForSearch, relativeImportance);
                }
                
                newQuery.Fields.Add(fieldNameForSearch);

                context.RequestBody.Query = newQuery;
            });            
        }

        public static IQueriedSearch<TSource, MultiFieldQueryStringQuery> InFields<TSource>(
            this IQueriedSearch<TSource, QueryStringQuery> search,
            params Expression<Func<TSource, object>>[] fieldSelectors)
        {
            // A null array throws, and each selector is checked before any search step is created.
            fieldSelectors.ValidateNotNullArgument("fieldSelectors");

            foreach (var fieldSelector in fieldSelectors)
            {
                ValidateFieldSelector(fieldSelector);
            }

            return new Search<TSource, MultiFieldQueryStringQuery>(search, context =>
            {
                var query = (QueryStringQuery)context.RequestBody.Query;
                // InFields starts a new field list from its own selectors only; unlike AndInField,
                // it drops a default field set by InField and any fields from an earlier
                // multi-field step.
                var newQuery = new MultiFieldQueryStringQuery(query.Query);

                foreach (var fieldSelector in fieldSelectors)
                {
                    // Field names are resolved when the chain is applied and use the context's
                    // Language as earlier steps left it.
                    var fieldNameForSearch = search.Client.Conventions.FieldNameConvention.GetFieldNameForSearch(fieldSelector, context.Language);
                    
                    newQuery.Fields.Add(fieldNameForSearch);
                }

                context.RequestBody.Query = newQuery;
            });
        }
        
        public static IQueriedSearch<TSource, QueryStringQuery> For<TSource>(
            this ISearch<TSource> search,
            string queryString)
        {
            if (search == null)
            {
                throw new ArgumentNullException("search");
            }

            if (queryString == null)
            {
                throw new ArgumentNullException("queryString");
            }

            return new Search<TSource, QueryStringQuery>(search, context =>
            {
                // The text goes through QueryEscaping.Quote, while the FieldFilterValue overload
                // below passes its value to the query unchanged.
                var queryStringQuery = new QueryStringQuery(QueryEscaping.Quote(queryString));
                context.RequestBody.Query = queryStringQuery;
            });
        }

        public static IQueriedSearch<TSource, QueryStringQuery> For<TSource>(
            this ISearch<TSource> search,
            FieldFilterValue filterValue)
        {
            if (search == null)
            {
                throw new ArgumentNullException("search");
            }

            if (filterValue == null)
            {
                throw new ArgumentNullException("filterValue");
            }

            return new Search<TSource, QueryStringQuery>(search, context =>
            {
                var queryStringQuery = new QueryStringQuery(filterValue);
                context.RequestBody.Query = queryStringQuery;
            });
        }

        public static IQueriedSearch<TSource, QueryStringQuery> InField<TSource>(
            this IQueriedSearch<TSource, QueryStringQuery> search,
            Expression<Func<TSource, object>> fieldSelector)
        {
            ValidateFieldSelector(fieldSelector);

            return new Search<TSource, QueryStringQuery>(search, context =>
            {
                // InField changes the existing query in place instead of replacing it, so a second
                // InField call overwrites the default field set by the first.
                var queryStringQuery = (QueryStringQuery)context.RequestBody.Query;
                
                queryStringQuery.DefaultField = search.Client.Conventions.FieldNameConvention.GetFieldNameForSearch(fieldSelector, context.Language);   
            });
        }

        private static void ValidateFieldSelector<TSource>(Expression<Func<TSource, object>> fieldSelector)
        {
            fieldSelector.ValidateNotNullArgument("fieldSelector");

            var fieldType = fieldSelector.GetReturnType();

            // Any one assignable entry is enough; see validFieldTypes for which types are
            // accepted.
            if (validFieldTypes.Any(x => x.IsAssignableFrom(fieldType)))
            {
                return;
            }

            // The message names the selector expression and the simple type name, for example "...
            // its return type is Double.".
            const string ExceptionMessageFormat = "Cannot include {0} in the search as its return type is {1}. Only fields of type string, int, int? and collections of string, int and int?, can be included explicitly in searches.";

            throw new InvalidSearchRequestException(
                string.Format(
                    ExceptionMessageFormat,
                    fieldSelector,
                    fieldType.Name));
        }

        public static IQueriedSearch<TSource, QueryStringQuery> WithHighlight<TSource>(
            this IQueriedSearch<TSource, QueryStringQuery> search,
            Expression<Func<TSource, string>> fieldSelector)
        {
            // A null action means the highlight request is added with its defaults.
            return search.WithHighlight(fieldSelector, highlightAction: null);
        }

        public static IQueriedSearch<TSource, QueryStringQuery> WithHighlight<TSource>(
            this IQueriedSearch<TSource, QueryStringQuery> search,
            Expression<Func<TSource, string>> fieldSelector,
            Action<FieldHighlightRequest> highlightAction)
        {
            // Unlike the field steps, this one does not check the selector; it is typed to return
            // string instead.
            return new Search<TSource, QueryStringQuery>(search, context =>
            {
                var fieldName = search.Client.Conventions.FieldNameConvention.GetFieldNameForSearch(fieldSelector, context.Language);
                var fieldHighlightRequest = new FieldHighlightRequest(fieldName);
                // The caller's action can change the request before it is added to the body.
                if (highlightAction.IsNotNull())
                {
                    highlightAction(fieldHighlightRequest);
                }

                // Each call adds one more highlight request, and duplicates for the same field are
                // not checked.
                context.RequestBody.Highlight.Fields.Add(fieldHighlightRequest);
            });
        }
    }
}
