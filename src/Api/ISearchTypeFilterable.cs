namespace Jalrelix.Api
{
    /// <summary>
    /// A command whose body and types the conventions' SearchTypeFilter can limit to the source
    /// types of a search.
    /// </summary>
    public interface ISearchTypeFilterable : IHasSearchRequestBody, IHasTypes
    {
    }
}
