/*
 * Reuses the has_child filter's data so it can be passed anywhere an IQuery is expected.
 */
using Jalrelix.Api.Ids;
using Jalrelix.Api.Querying.Filters;

namespace Jalrelix.Api.Querying.Queries
{
    public class HasChildQuery : HasChildFilter, IQuery
    {
        public HasChildQuery(TypeName type, IQuery query)
            : base(type, query)
        {
        }
    }
}
