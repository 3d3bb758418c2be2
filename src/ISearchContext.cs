/*
 * Holds the state a search builds up: the request body, the command action, the language, the
 * source types, and one projection expression per type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Jalrelix.Api;

namespace Jalrelix
{
    public interface ISearchContext
    {
        Action<SearchCommand> CommandAction { get; set; }
        SearchRequestBody RequestBody { get; } 
        Language Language { get; set; }
        IList<Type> SourceTypes { get; }
        IDictionary<Type, Expression> Projections { get; }
    }
}
