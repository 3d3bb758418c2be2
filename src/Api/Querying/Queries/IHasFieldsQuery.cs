/*
 * Marks a query that targets a list of field names, filled in place.
 */
using System.Collections.Generic;

namespace Jalrelix.Api.Querying.Queries
{
    public interface IHasFieldsQuery
    {
        IList<string> Fields { get; }
    }
}
