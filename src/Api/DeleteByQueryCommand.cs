/*
 * Deletes the documents that match a query, optionally limited to indexes and types. Execute
 * builds the URL, sends a DELETE whose body is the Query serialized with the context's serializer,
 * and returns the parsed DeleteByQueryResult through GetResponse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Jalrelix.Connection;
using Jalrelix.Json;
using Jalrelix.Helpers;
using Jalrelix.Api.Querying;
using Jalrelix.Helpers.Text;
using Jalrelix.Api.Ids;

namespace Jalrelix.Api
{
    public class DeleteByQueryCommand : Command
    {
        public DeleteByQueryCommand(ICommandContext commandContext) :
            base(commandContext)
        {
            Indexes = new List<IndexName>();
            Types = new List<TypeName>();
        }
        public IList<IndexName> Indexes { get; private set; }

        public IList<TypeName> Types { get; private set; }

        public IQuery Query { get; set; }

        public virtual DeleteByQueryResult Execute()
		{
			string url = GetUrl();
            IJsonRequest request = CommandContext.RequestFactory.CreateRequest(url, HttpVerbs.Delete);
            var body = Serializer.Serialize(CommandContext.Serializer, Query);
            request.WriteBody(body);
            return GetResponse<DeleteByQueryResult>(request);
		}

		private string GetUrl()
		{
			var builder = new StringBuilder();
			builder.Append(GetServerUrl());
			
			// Indexes are comma-joined; when only types are given, "_all" fills the index slot so
			// the types stay in the second segment. For example, no indexes and types ["t"] give
			// ".../_all/t/_query", while two empty lists give ".../_query".
			if (Indexes.Count > 0)
			{
				builder.Append(string.Join(",", Indexes.ToStringArray()));
				builder.Append("/");
			}
			else if(Types.Count > 0)
			{
				builder.Append("_all/");
			}

			if (Types.Count > 0)
			{
				builder.Append(string.Join(",", Types.ToStringArray()));
				builder.Append("/");
			}

			builder.Append("_query");
			var queryString = GetQueryString();
			if (!queryString.IsNullOrEmpty())
			{
				builder.Append("?");
				builder.Append(queryString);
			}
			return builder.ToString();
		}

		private string GetQueryString()
		{
			// No parameters are produced, so GetUrl appends no query string.
			return string.Empty;
		}

		
    }
}
