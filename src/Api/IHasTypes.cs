/*
 * Marks a type that carries a list of the type names it targets.
 */
using System.Collections.Generic;
using Jalrelix.Api.Ids;

namespace Jalrelix.Api
{
    public interface IHasTypes
    {
        IList<TypeName> Types { get; }
    }
}
