using System;
using System.Web;
using System.Web.Caching;

namespace Jalrelix.Connection
{
    /// <summary>
    /// Keeps entries in the process-wide HttpRuntime.Cache, each for its policy's duration and
    /// with its policy's dependency.
    /// </summary>
    public class HttpRuntimeCache : ICache
    {
        public TCachedObject Get<TCachedObject>(string key)
        {
            return (TCachedObject)HttpRuntime.Cache.Get(key);
        }

        public void Add(string key, StaticCachePolicy cachePolicy, object value)
        {
            HttpRuntime.Cache.Insert(key, value, cachePolicy.CacheDependency, DateTime.UtcNow.Add(cachePolicy.CacheDuration), Cache.NoSlidingExpiration);
        }
    }
}
