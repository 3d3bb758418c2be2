/*
 * Holds the body of a create-index request: optional settings and a list of type mappings. The
 * mappings start out empty, and the attached converter writes them.
 */
using System.Collections.Generic;
using Jalrelix.Api.Mapping;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
	[JsonConverter(typeof (CreateIndexBodyConverter))]
	public class CreateIndexBody : ICustomContractIgnored
	{
		public CreateIndexBody()
		{
			Mappings = new List<TypeMapping>();
		}

		[JsonProperty("settings", NullValueHandling = NullValueHandling.Ignore)]
		public IndexSettings Settings { get; set; }

		/// <summary>
		/// Excluded from default property writing. CreateIndexBodyConverter writes it under
		/// "mappings".
		/// </summary>
		[JsonIgnore]
		public IList<TypeMapping> Mappings { get; private set; }
	}
}
