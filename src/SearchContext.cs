/*
 * Holds the mutable state that the steps of one search share: the request body, language, source
 * types, projections and an optional command action. It starts with an empty body, Language.None
 * and empty collections. Only the body and collection setters are private, so steps change their
 * contents instead of replacing them.
 */
namespace Jalrelix
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Api;
    using Api.Querying;

    public class SearchContext : ISearchContext
    {
        public SearchContext()
        {
            RequestBody = new SearchRequestBody();
            Language = Language.None;
            SourceTypes = new List<Type>();
            Projections = new Dictionary<Type, Expression>();
        }

        public Action<SearchCommand> CommandAction { get; set; }

        public SearchRequestBody RequestBody { get; private set; }

        public Language Language { get; set; }

        public IList<Type> SourceTypes { get; private set; }

        public IDictionary<Type, Expression> Projections { get; private set; }
    }
}
