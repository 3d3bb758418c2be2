/*
 * Holds a terms query, meaning one field name with several accepted values and an optional minimum
 * match count. TermsQueryConverter writes it to JSON instead of the default property mapping.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying.Queries
{
    [JsonConverter(typeof(TermsQueryConverter))]
    public class TermsQuery : IQuery, ICustomContractIgnored
    {
        public TermsQuery(string term, IEnumerable<FieldFilterValue> values)
        {
            Term = term;
            Values = values;
        }

        [JsonIgnore]
        public string Term { get; set; }

        [JsonIgnore]
        public IEnumerable<FieldFilterValue> Values { get; private set; }

        [JsonProperty("minimum_match", NullValueHandling = NullValueHandling.Ignore)]
        public int? MinimumMatch { get; set; }
    }
}
