/*
 * Models a terms facet result: a count of documents missing the field plus per-term counts. The
 * facet itself enumerates those counts, and TermsFacetConverter handles its JSON.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Jalrelix.Json;

namespace Jalrelix.Api.Facets
{
    [JsonConverter(typeof(TermsFacetConverter))]
    public class TermsFacet : Facet, IEnumerable<TermCount>
    {
        public int Missing { get; set; }

        public IEnumerable<TermCount> Terms { get; set; }

        /// <summary>
        /// Delegates straight to Terms, so enumerating while Terms is null throws a
        /// NullReferenceException.
        /// </summary>
        public IEnumerator<TermCount> GetEnumerator()
        {
            return Terms.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TermCount : ICustomContractIgnored
    {
        public string Term { get; set; }

        public int Count { get; set; }
    }
}
