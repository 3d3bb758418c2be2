/*
 * Base for all filters, with &, | and ! operators that build And, Or and Not filters.
 * Serialization goes through a write converter for each type.
 */
using Newtonsoft.Json;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Json;

namespace Jalrelix.Api.Querying
{
    [JsonConverter(typeof(CustomWriteConverterBase<Filter>))]
    public abstract class Filter : ICustomContractIgnored
    {
        protected Filter()
        {
        }

        public static Filter operator &(Filter first, Filter second)
        {
            // A left AndFilter takes in the right operand and is returned itself, so (a & b) & c
            // gives one AndFilter of a, b, c. That instance is changed in place.
            if (first is AndFilter)
            {
                ((AndFilter)first).Filters.Add(second);
                return first;
            }

            // A right AndFilter gets the left operand inserted first, which keeps a, b, c order
            // for a & (b & c).
            if (second is AndFilter)
            {
                ((AndFilter)second).Filters.Insert(0, first);
                return second;
            }

            return new AndFilter(first, second);
        }

        public static Filter operator |(Filter first, Filter second)
        {
            // The same flattening as &, applied to OrFilter.
            if (first is OrFilter)
            {
                ((OrFilter)first).Filters.Add(second);
                return first;
            }

            if (second is OrFilter)
            {
                ((OrFilter)second).Filters.Insert(0, first);
                return second;
            }

            return new OrFilter(first, second);
        }

        public static Filter operator !(Filter filter)
        {
            return new NotFilter(filter);
        }
    }
}
