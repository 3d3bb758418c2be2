/*
 * Gathers the rules a client can swap out: the id and type-name conventions, the JSON contract
 * resolver, a serializer customization hook, field naming and a search type filter.
 */
using System;
using Newtonsoft.Json;
using Jalrelix.Api;
using Jalrelix.ClientConventions;
using Jalrelix.Json;

namespace Jalrelix
{
    public interface IClientConventions
    {
        IIdConvention IdConvention { get; set; }
        ITypeNameConvention TypeNameConvention { get; set; }
        JsonContractResolver ContractResolver { get; }
        Action<JsonSerializer> CustomizeSerializer { get; set; }
        FieldNameConvention FieldNameConvention { get; set; }
        Action<ISearchTypeFilterable, System.Collections.Generic.IEnumerable<Type>> SearchTypeFilter { get; set; }
    }
}
