/*
 * Sends a type mapping with PUT to <indexes>/<type>/_mapping, falling back to _all when no index
 * is named. An optional ignore_conflicts flag can be added, and the reply is parsed as
 * PutMappingResult. Indexes starts empty, so adding names before Execute narrows the target; the
 * mapping's TypeName supplies the type segment.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalrelix.Connection;
using Jalrelix.Helpers.Text;
using Jalrelix.Api.Mapping;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class PutMappingCommand : Command
    {
        private TypeMapping typeMapping;
        
        public PutMappingCommand(ICommandContext commandContext, TypeMapping typeMapping)
            : base(commandContext)
        {
            Indexes = new List<string>();

            this.typeMapping = typeMapping;
        }

        public PutMappingResult Execute()
        {
            string url = GetUrl();

            IJsonRequest request = CommandContext.RequestFactory.CreateRequest(url, HttpVerbs.Put);

            var json = Jalrelix.Json.Serializer.Serialize(CommandContext.Serializer, typeMapping);

            request.WriteBody(json);

            return GetResponse<PutMappingResult>(request);
        }

        private string GetUrl()
        {
            var url = new StringBuilder();

            url.Append(GetServerUrl());

            // Indexes a and b give a,b/<type>/_mapping; an empty list gives _all/<type>/_mapping.
            if(Indexes.Count > 0)
            {
                url.Append(Indexes.Concatenate(","));
                url.Append("/");
            }
            else
            {
                url.Append("_all/");
            }

            url.Append(typeMapping.TypeName);
            url.Append("/");

            url.Append("_mapping");

            var queryString = GetQueryString();

            if(!queryString.IsNullOrEmpty())
            {
                url.Append("?");
                url.Append(queryString);
            }

            return url.ToString();
        }

        private string GetQueryString()
        {
            var parameters = new List<KeyValuePair<string, string>>();

            if(IgnoreConflicts.HasValue)
            {
                // ToString on the nullable bool gives True or False, lowered to true or false.
                parameters.Add(new KeyValuePair<string, string>("ignore_conflicts", IgnoreConflicts.ToString().ToLowerInvariant()));
            }

            return parameters.Select(x => x.Key + "=" + x.Value).Concatenate("&");
        }

        public IList<string> Indexes { get; private set; }

        public bool? IgnoreConflicts { get; set; }
    }
}
