/*
 * Marks a query that can carry a filter, read and replaced through one property.
 */
namespace Jalrelix.Api.Querying.Queries
{
    public interface IFilterableQuery
    {
        Filter Filter { get; set; }
    }
}
