/*
 * Adds fluent extension methods that wrap an existing search in a new Search object carrying one
 * delegate that edits the request context. Paging sets From and Size, caching and counting extend
 * the command action, IncludeType registers an extra source type with its projection, and MoreLike
 * replaces the query. Delegates that change CommandAction keep the action already present and call
 * it first, so settings stack in call order. Count runs the search immediately and returns only
 * the total.
 */
using System;
using System.Web.Caching;
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Helpers;
using Jalrelix.Connection;
using System.Linq.Expressions;

namespace Jalrelix
{
    public static class SearchExtensions
    {
        /// <summary>
        /// The result type is object because only TotalMatching is read from the response.
        /// </summary>
        public static int Count(this ISearch search)
        {
            var searchCountCommand = new Search<object, IQuery>(
                search,
                context =>
                {
                    // Captures the action set by earlier steps so it still runs; without this, the
                    // count setting would discard it.
                    var existingAction = context.CommandAction;
                    context.CommandAction =
                        command =>
                        {
                            if (existingAction.IsNotNull())
                                existingAction(command);
                            // This runs after the earlier action, so it overrides any search type
                            // that action set.
                            command.SearchType = Api.SearchType.Count;
                        };
                });

            return searchCountCommand.GetResult().TotalMatching;
        }
        
        public static ISearch<TResult> StaticallyCacheFor<TResult>(this ISearch<TResult> search, TimeSpan cacheDuration)
        {
            // Passes a null dependency, so the cache policy is built from the duration alone.
            return search.StaticallyCacheFor(cacheDuration, (CacheDependency)null);
        }

        public static ITypeSearch<TResult> StaticallyCacheFor<TResult>(this ITypeSearch<TResult> search, TimeSpan cacheDuration)
        {
            return search.StaticallyCacheFor(cacheDuration, (CacheDependency)null);
        }

        public static ISearch<TResult> StaticallyCacheFor<TResult>(this ISearch<TResult> search, TimeSpan cacheDuration, CacheDependency cacheDependency)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   var existingAction = context.CommandAction;
                                                   context.CommandAction =
                                                       command =>
                                                       {
                                                           if (existingAction.IsNotNull())
                                                               existingAction(command);
                                                           // A new policy is created for each command from the
                                                           // duration and dependency captured here. A later
                                                           // StaticallyCacheFor runs after this action, so its
                                                           // policy replaces this one.
                                                           command.StaticCachePolicy = new StaticCachePolicy(cacheDuration){CacheDependency = cacheDependency};
                                                       };
                                               });
        }

        public static ITypeSearch<TResult> StaticallyCacheFor<TResult>(this ITypeSearch<TResult> search, TimeSpan cacheDuration, CacheDependency cacheDependency)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   var existingAction = context.CommandAction;
                                                   context.CommandAction =
                                                       command =>
                                                       {
                                                           if (existingAction.IsNotNull())
                                                               existingAction(command);
                                                           // Works the same as the ISearch overload, and
                                                           // chaining order decides which policy remains.
                                                           command.StaticCachePolicy = new StaticCachePolicy(cacheDuration){CacheDependency = cacheDependency};
                                                       };
                                               });
        }

        public static ISearch<TResult> Skip<TResult>(this ISearch<TResult> search, int skip)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   // Sets the number of hits to skip. For example,
                                                   // Skip(20).Take(10) asks for the third page of ten
                                                   // hits.
                                                   context.RequestBody.From = skip;
                                               });
        }

        public static ITypeSearch<TResult> Skip<TResult>(this ITypeSearch<TResult> search, int skip)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   context.RequestBody.From = skip;
                                               });
        }

        public static ISearch<TResult> Take<TResult>(this ISearch<TResult> search, int take)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   // Goes through the Size setter, so a value above
                                                   // SizeMaxValue (100) throws
                                                   // ArgumentOutOfRangeException when this delegate is
                                                   // applied to the request body.
                                                   context.RequestBody.Size = take;
                                               });
        }

        public static ITypeSearch<TResult> Take<TResult>(this ITypeSearch<TResult> search, int take)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   // The same cap of 100 applies here.
                                                   context.RequestBody.Size = take;
                                               });
        }

        public static ISearch<TResult> IncludeType<TResult, TAdditional>(this ISearch<TResult> search, Expression<Func<TAdditional, TResult>> selector)
        {
            return new Search<TResult, IQuery>(search,
                                               context =>
                                               {
                                                   // Adds the type to the search's source types and
                                                   // stores its selector under the same type key, so
                                                   // its documents can be turned into TResult.
                                                   context.SourceTypes.Add(typeof(TAdditional));
                                                   context.Projections.Add(typeof(TAdditional), selector);
                                               });
        }

        public static IQueriedSearch<TSource, MoreLikeThisQuery> MoreLike<TSource>(this ITypeSearch<TSource> search, string likeText)
        {
            // The arguments are checked here, when the search is built, rather than when it runs.
            if (search == null) throw new ArgumentNullException("search");
            if (likeText == null) throw new ArgumentNullException("likeText");

            return new Search<TSource, MoreLikeThisQuery>(search,
                                                          context =>
                                                          {
                                                              // Escapes and quotes the text first, so red car
                                                              // becomes "red car" and a+b becomes a\+b. Any query
                                                              // set earlier is replaced.
                                                              var moreLikeThisQuery = new MoreLikeThisQuery(likeText.Quote());
                                                              context.RequestBody.Query = moreLikeThisQuery;
                                                          });
        }

    }
}
