/*
 * Chooses whether documents missing the sort value sort first or last.
 */
namespace Jalrelix.Api
{
    public enum SortMissing
    {
        First,

        Last
    }
}
