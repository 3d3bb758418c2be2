/*
 * Lists how scores from several matching filters may be combined into one.
 */
namespace Jalrelix.Api.Querying.Queries
{
    public enum CustomFiltersScoreMode
    {
        First,

        Max,

        Total,

        Average
    }
}
