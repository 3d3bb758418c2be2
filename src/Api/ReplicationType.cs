/*
 * Names the two replication modes, synchronous and asynchronous.
 */
namespace Jalrelix.Api
{
    public enum ReplicationType
    {
        Sync,
        Async
    }
}
