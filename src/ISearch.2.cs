/*
 * Extends a search with a GetResult that returns results typed as TResult.
 */
using Jalrelix.Api;

namespace Jalrelix
{
    public interface ISearch<TResult> : ISearch
    {
        SearchResults<TResult> GetResult();
    }
}
