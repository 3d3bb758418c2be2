/*
 * Stores values by string key under a static cache policy and reads them back typed.
 */
namespace Jalrelix.Connection
{
    public interface ICache
    {
        TCachedObject Get<TCachedObject>(string key);

        void Add(string key, StaticCachePolicy cachePolicy, object value);
    }
}
