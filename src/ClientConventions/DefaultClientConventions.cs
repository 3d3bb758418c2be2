using System;
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Api;
using Jalrelix.Api.Querying;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.ClientConventions
{
    /// <summary>
    /// The conventions a Client starts with: ids from an Id property, full type names, type
    /// suffixes on field names, "___types" in every document, and searches limited to documents
    /// whose "___types" hold a source type.
    /// </summary>
    public class DefaultClientConventions : IClientConventions
    {
        public DefaultClientConventions()
        {
            IdConvention = new DefaultIdConvention();
            TypeNameConvention = new DefaultTypeNameConvention();
            FieldNameConvention = new TypeSuffixFieldNameConvention();
            ContractResolver = new JsonContractResolver();
            ContractResolver.ObjectContractInterceptors.Add(new TypeHierarchyInterceptor());
            ContractResolver.ObjectContractInterceptors.Add(new IncludeTypeInNativeFieldNamesInterceptor());
            ContractResolver.ObjectContractInterceptors.Add(new IncludeTypeNameInGeoLocationFieldNamesInterceptor());
            ContractResolver.ObjectContractInterceptors.Add(new IncludeTypeNameInAttachmentFieldNamesInterceptor());

            // Dates are written in UTC with a "Z", the same form in documents and in filters.
            CustomizeSerializer = serializer => serializer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            SearchTypeFilter = FilterBySourceTypes;
        }

        public IIdConvention IdConvention { get; set; }

        public ITypeNameConvention TypeNameConvention { get; set; }

        public JsonContractResolver ContractResolver { get; private set; }

        public Action<JsonSerializer> CustomizeSerializer { get; set; }

        public FieldNameConvention FieldNameConvention { get; set; }

        public Action<ISearchTypeFilterable, IEnumerable<Type>> SearchTypeFilter { get; set; }

        /// <summary>
        /// Wraps the query in a filter on "___types", so hits and facets only count documents of
        /// the source types or their subtypes.
        /// </summary>
        private static void FilterBySourceTypes(ISearchTypeFilterable search, IEnumerable<Type> sourceTypes)
        {
            var typeFilter = sourceTypes
                .Select(type => (Filter)new TermFilter(TypeHierarchyInterceptor.TypeHierarchyJsonPropertyName, type.FullName))
                .Aggregate((first, second) => first | second);

            if (search.Body.Query == null)
            {
                search.Body.Query = new ConstantScoreQuery(typeFilter);
            }
            else
            {
                search.Body.Query = new FilteredQuery(search.Body.Query, typeFilter);
            }
        }
    }
}
