namespace Jalrelix
{
    /// <summary>
    /// A search over documents of TSource and its subtypes, which the typed fluent extensions
    /// (filters, sorting, facets, projections) build on.
    /// </summary>
    public interface ITypeSearch<TSource> : ISearch<TSource>
    {
    }
}
