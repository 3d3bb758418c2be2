/*
 * Base for queries with an optional boost, which the default contract leaves out of the JSON when
 * it is null.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Queries
{
    public abstract class BoostableQuery : IQuery, IBoostableQuery, ICustomContractIgnored
    {
        protected BoostableQuery()
        {
        }

        [JsonProperty("boost", NullValueHandling = NullValueHandling.Ignore)]
        public virtual double? Boost { get; set; }
    }
}
