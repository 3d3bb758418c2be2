/*
 * Builds and runs a search. The non-generic class holds the target indexes and types, the body,
 * routing, search type and an optional cache policy. The generic subclass turns these into a POST
 * to a _search URL and parses a SearchResult. With a cache policy set, Execute looks up a key
 * built from URL, verb and serialized body before sending, and stores the response under that key
 * afterwards. Because the key includes the serialized body, any change to the query gives a
 * different cache entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Jalrelix.Api.Ids;
using Jalrelix.Connection;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;

namespace Jalrelix.Api
{
    public class SearchCommand : Command, ISearchTypeFilterable, IHasSearchRequestBody, IHasTypes
    {
        /// <summary>
        /// The lists and body exist from the start, so callers can add indexes and types and set
        /// queries without null checks; Body can still be replaced through its public setter.
        /// </summary>
        public SearchCommand(ICommandContext commandContext)
            : base(commandContext)
        {
            Indexes = new List<IndexName>();
            Types = new List<TypeName>();

            Body = new SearchRequestBody();
        }

        public IList<IndexName> Indexes { get; private set; }

        public IList<TypeName> Types { get; private set; }

        public SearchRequestBody Body { get; set; }

        public string Routing { get; set; }

        public SearchType? SearchType { get; set; }

        /// <summary>
        /// Null disables both the cache lookup and the cache store in Execute.
        /// </summary>
        public StaticCachePolicy StaticCachePolicy { get; set; }
    }

    public class SearchCommand<TResult> : SearchCommand
    {
        public SearchCommand(ICommandContext commandContext)
            : base(commandContext)
        {
        }

        public virtual SearchResult<TResult> Execute()
        {
            var url = GetUrl();

            // The request object is created even when a cached result is returned; its body is
            // written only on a cache miss.
            var request = CommandContext.RequestFactory.CreateRequest(url, HttpVerbs.Post);

            var requestBody = Jalrelix.Json.Serializer.Serialize(CommandContext.Serializer, Body);

            // When a cache policy is set we check if we have a cached result and return 
            // it insted of executing the search at ElasticSearch
            if (StaticCachePolicy.IsNotNull())
            {
                // The key is built from the same url and serialized body used for the store below,
                // so a later identical search finds this entry.
                var cacheKey = GetCacheKey(requestBody, url);

                var result = CommandContext.Cache.Get<SearchResult<TResult>>(cacheKey);

                if (result.IsNotNull())
                {
                    return result;
                }
            }

            request.WriteBody(requestBody);

            var response = GetResponse<SearchResult<TResult>>(request);

            // Reached only after GetResponse has returned, so the response stored is the parsed
            // result of this call.
            if (StaticCachePolicy.IsNotNull())
            {
                var cacheKey = GetCacheKey(requestBody, url);

                CommandContext.Cache.Add(cacheKey, StaticCachePolicy, response);
            }

            return response;
        }

        /// <summary>
        /// The key has the form url||verb||body, where the verb part is HttpVerbs.Post converted to
        /// a string.
        /// </summary>
        private static string GetCacheKey(string requestBody, string url)
        {
            var cacheKey = url + "||" + HttpVerbs.Post + "||" + requestBody;

            return cacheKey;
        }

        private string GetUrl()
        {
            var url = new StringBuilder();

            url.Append(GetServerUrl());

            // Indexes only gives a,b/_search; types only gives _all/t/_search because a type path
            // needs an index segment; with neither, the URL is just _search.
            if (Indexes.Count > 0)
            {
                url.Append(string.Join(",", Indexes.ToStringArray()));
                url.Append("/");
            }
            else if (Types.Count > 0)
            {
                url.Append("_all/");
            }

            if (Types.Count > 0)
            {
                url.Append(string.Join(",", Types.ToStringArray()));
                url.Append("/");
            }

            url.Append("_search");

            var queryString = GetQueryString();

            if (!queryString.IsNullOrEmpty())
            {
                url.Append("?");
                url.Append(queryString);
            }

            return url.ToString();
        }

        private string GetQueryString()
        {
            var parameters = new List<KeyValuePair<string, string>>();

            if (Routing.IsNotNull())
            {
                parameters.Add(new KeyValuePair<string, string>("routing", HttpUtility.UrlEncode(Routing)));
            }

            if (SearchType.HasValue)
            {
                // SearchType is enum and can only contain valid characters, convert from "DFSQueryAndFetch" to "dfs_query_and_fetch"
                var parameterValue = new StringBuilder();
                bool first = true;
                // Every capital letter starts a new underscore-separated, lower-cased part, and
                // that includes consecutive capitals. A name such as QueryThenFetch would give
                // query_then_fetch.
                SearchType.Value.ToString().ToList().ForEach(x =>
                    {
                        if (char.IsUpper(x))
                        {
                            if (!first)
                            {
                                parameterValue.Append('_');
                            }
                            else
                            {
                                first = false;
                            }
                            parameterValue.Append(x.ToString().ToLowerInvariant());
                        }
                        else
                        {
                            parameterValue.Append(x);
                        }
                    });

                parameters.Add(new KeyValuePair<string, string>("search_type", parameterValue.ToString()));
            }

            // An empty parameter list yields an empty string, so GetUrl appends no question mark.
            return parameters.Select(x => x.Key + "=" + x.Value).Concatenate("&");
        }
    }
}
