/*
 * Acknowledgement flags read from a create-index response.
 */
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
	public class CreateIndexResult : ICustomContractIgnored
	{
		public bool Ok { get; set; }
		public bool Acknowledged { get; set; }
	}

}
