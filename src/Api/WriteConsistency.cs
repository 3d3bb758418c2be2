/*
 * Names the three write consistency levels: quorum, one or all.
 */
namespace Jalrelix.Api
{
    public enum WriteConsistency
    {
        Quorum,
        One,
        All
    }
}
