using Jalrelix.Api.Querying;

namespace Jalrelix
{
    /// <summary>
    /// A typed search that holds a query, so the query can be boosted.
    /// </summary>
    public interface IQueriedSearch<TSource> : ITypeSearch<TSource>
    {
    }

    /// <summary>
    /// Covariant in TQuery, so a search holding a MultiFieldQueryStringQuery also serves where one
    /// holding a QueryStringQuery is expected.
    /// </summary>
    public interface IQueriedSearch<TSource, out TQuery> : IQueriedSearch<TSource>
        where TQuery : class, IQuery
    {
    }
}
