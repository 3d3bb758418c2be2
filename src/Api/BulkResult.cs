/*
 * Holds a deserialized bulk response: one item per action, plus the Took value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
	public class BulkResult : ICustomContractIgnored
	{
		public IEnumerable<BulkResultItem> Items { get; set; }
		public int Took { get; set; }
	}
}
