/*
 * Names the three operations a bulk request can carry for a document.
 */
namespace Jalrelix.Api
{
    public enum BulkActionType
    {
        Index,
        Create,
        Delete
    }
}
