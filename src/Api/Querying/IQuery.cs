namespace Jalrelix.Api.Querying
{
    /// <summary>
    /// Marks the types that can be sent as a query.
    /// </summary>
    public interface IQuery
    {
    }
}
