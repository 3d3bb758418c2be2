/*
 * Reply to an index deletion: the success and acknowledgement flags returned by the server.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
	public class DeleteIndexResult : ICustomContractIgnored
    {
		public bool Ok { get; set; }

		public bool Acknowledged { get; set; }
    }
}
