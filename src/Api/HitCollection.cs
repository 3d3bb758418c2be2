using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    /// <summary>
    /// The "hits" object of a search reply: the total number of matches and the hits of this page.
    /// </summary>
    public class HitCollection<T> : ICustomContractIgnored
    {
        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("hits")]
        public IList<SearchHit<T>> Hits { get; set; }
    }
}
