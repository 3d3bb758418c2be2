/*
 * Marks a query that carries an optional, nullable boost factor.
 */
namespace Jalrelix.Api.Querying.Queries
{
    public interface IBoostableQuery
    {
        double? Boost { get; set; }
    }
}
