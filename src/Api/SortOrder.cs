/*
 * Names the two sort directions, ascending and descending.
 */
namespace Jalrelix.Api
{
    public enum SortOrder
    {
        Ascending,

        Descending
    }
}
