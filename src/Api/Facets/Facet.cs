/*
 * Facet results: each has a name, and the histogram variant maps integer keys to values.
 */
using System;
using System.Linq;
using Jalrelix.Json;

namespace Jalrelix.Api.Facets
{
    public abstract class Facet : ICustomContractIgnored
    {
        public string Name { get; set; }
    }



    public class HistogramFacet : Facet
    {
        public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, int>> Entries { get; set; }

        public int? this[int key]
        {
            get
            {
                // Returns the first matching entry's value, or null if no entry matches. With
                // entries (0,3) and (10,5), this[10] is 5 and this[20] is null.
                if (Entries.Any(x => x.Key.Equals(key)))
                {
                    return Entries.First(x => x.Key.Equals(key)).Value;
                }
                return null;
            }
        }
    }
}
