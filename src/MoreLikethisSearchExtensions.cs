/*
 * Extension methods that tune a more-like-this query on a search already typed as querying with
 * MoreLikeThisQuery. Each returns a new Search wrapping the given one plus an action that casts
 * the request body's query to MoreLikeThisQuery and sets one setting. The value is applied only
 * when that action runs against the request body, not when the method is called, so these calls
 * chain freely before execution.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Helpers;

namespace Jalrelix
{
    public static class MoreLikeThisSearchExtensions
    {
        public static IQueriedSearch<TSource, MoreLikeThisQuery> MinimumDocumentFrequency<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int minimumFrequency)
        {
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).MinDocFreq = minimumFrequency);
        }
        
        public static IQueriedSearch<TSource, MoreLikeThisQuery> PercentTermsToMatch<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int percentToMatch)
        {
            // The percentage is turned into a fraction: 30 becomes 0.3. Dividing by 100d avoids
            // integer division, which would give 0 for every value below 100.
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).PercentTermsToMatch = percentToMatch / 100d);
        }
        
        public static IQueriedSearch<TSource, MoreLikeThisQuery> MaximumDocumentFrequency<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int maximumFrequency)
        {
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).MaxDocFreq = maximumFrequency);
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> MinimumTermFrequency<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int minimumFrequency)
        {
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).MinTermFreq = minimumFrequency);
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> MinimumWordLength<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int minimumLength)
        {
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).MinWordLen = minimumLength);
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> MaximumWordLength<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int maximumLength)
        {
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).MaxWordLen = maximumLength);
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> MaximumQueryTerms<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, int maximumTerms)
        {
            return new Search<TSource, MoreLikeThisQuery>(search, context => ((MoreLikeThisQuery)context.RequestBody.Query).MaxQueryTerms = maximumTerms);
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> StopWords<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, params string[] stopWords)
        {
            // Null is checked here, at the call site, rather than later when the action runs.
            stopWords.ValidateNotNullArgument("stopWords");

            // The stop word array is captured, not copied, so changes a caller makes to a passed
            // array before the action runs are seen.
            return new Search<TSource, MoreLikeThisQuery>(search, context =>
                                                                   {
                                                                       var query = (MoreLikeThisQuery) context.RequestBody.Query;
                                                                       // The list is cleared first, so the words from this
                                                                       // call replace earlier ones instead of adding to
                                                                       // them.
                                                                       query.StopWords.Clear();
                                                                       foreach (var stopWord in stopWords)
                                                                       {
                                                                            query.StopWords.Add(stopWord);
                                                                       }
                                                                   });
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> StopWords<TSource>(this IQueriedSearch<TSource, MoreLikeThisQuery> search, IEnumerable<string> stopWords)
        {
            // ToArray evaluates the sequence once, at call time; a null sequence throws from
            // ToArray before the null check in the other overload is reached.
            return search.StopWords(stopWords.ToArray());
        }
    }
}
