using System;
using System.Web.Caching;

namespace Jalrelix.Connection
{
    /// <summary>
    /// How long a cached result lives, and optionally a dependency that removes it sooner.
    /// </summary>
    public class StaticCachePolicy
    {
        public StaticCachePolicy(TimeSpan cacheDuration)
        {
            CacheDuration = cacheDuration;
        }

        public TimeSpan CacheDuration { get; private set; }

        public CacheDependency CacheDependency { get; set; }
    }
}
