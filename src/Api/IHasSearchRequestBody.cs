/*
 * Marks a type that exposes the search request body it carries.
 */
namespace Jalrelix.Api
{
    public interface IHasSearchRequestBody
    {
        SearchRequestBody Body { get; }
    }
}
