/*
 * Keeps parsed facets keyed by name. The attached converter fills it, and callers look facets up
 * by name or enumerate them.
 */
using Jalrelix.Api.Facets;
using Jalrelix.Json;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;

namespace Jalrelix.Api
{
	[JsonConverter(typeof (FacetResultsConverter))]
	public class FacetResults : IEnumerable<Facet>, ICustomContractIgnored
	{
		Dictionary<string, Facet> facets = new Dictionary<string, Facet>();
		public void Add(Facet facet)
		{
			// Dictionary.Add throws if two facets share a name, or if the name is null.
			facets.Add(facet.Name, facet);
		}

		/// <summary>
		/// Returns null for an unknown name instead of throwing.
		/// </summary>
		public Facet this[string name]
		{
			get {
				if(facets.ContainsKey(name)) {
					return facets[name];
				}

				return null;
			}
		}
		
		#region IEnumerable<Facet> Members

		public IEnumerator<Facet> GetEnumerator()
		{
			foreach (var item in facets.Values)
			{
				yield return item;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
