/*
 * Multi-get reply: one GetResult for each entry of the server's "docs" array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Helpers;
using Jalrelix.Json;

namespace Jalrelix.Api
{
	public class MultiGetResult<TSource>
	{
		[JsonProperty("docs")]
		public IEnumerable<GetResult<TSource>> Results;
	}
}
