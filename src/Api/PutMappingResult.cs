/*
 * Holds two boolean flags read from a put-mapping reply.
 */
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class PutMappingResult : ICustomContractIgnored
    {
        public bool Ok { get; set; }

        public bool Acknowledged { get; set; }
    }
}
