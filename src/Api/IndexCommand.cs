/*
 * Sends one document to an index. Execute joins the server URL, index and type, then picks POST
 * without an id or PUT with the URL-encoded id appended. It adds any optional query parameters,
 * serializes the document as the body and parses the reply as IndexResult. The optional settings
 * are plain properties read only inside Execute, so they must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Jalrelix.Api.Ids;
using Jalrelix.Connection;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class IndexCommand : Command
    {
        private string index;
        private string type;
        private object document;

        /// <summary>
        /// Arguments are stored as given; nothing is validated here.
        /// </summary>
        public IndexCommand(ICommandContext commandContext, IndexName index, TypeName type, object document)
            : base(commandContext)
        {
            this.index = (string)index;
            this.type = (string)type;
            this.document = document;
        }

        /// <summary>
        /// A null or empty Id makes Execute POST to the type URL, with no id in the path.
        /// </summary>
        public DocumentId Id { get; set; }

        public string Routing { get; set; }

        public int? Version { get; set; }

        public string Parent { get; set; }

        public string Percolate { get; set; }

        public WriteConsistency? Consistency { get; set; }

        public ReplicationType? Replication { get; set; }

        public bool? Refresh { get; set; }

        public TimeSpan? Timeout { get; set; }

        public IndexResult Execute()
        {
            // The trailing slash lets an id be appended directly: index docs, type post and Id 42
            // give docs/post/42 after the server URL, which is joined with no separator added
            // here.
            var url = string.Format("{0}{1}/{2}/", GetServerUrl(), index, type);

            var httpVerb = HttpVerbs.Post;

            // When id has a value we use PUT instead of POST because we know the id of the new document
            if (!string.IsNullOrEmpty((string)Id))
            {
                httpVerb = HttpVerbs.Put;
                url += HttpUtility.UrlEncode((string)Id);
            }

            var queryString = GetQueryString();

            if (!queryString.IsNullOrEmpty())
            {
                url += "?" + queryString;
            }

            var jsonRequest = CommandContext.RequestFactory.CreateRequest(url, httpVerb);

            var requestJson = Serializer.Serialize(CommandContext.Serializer, document);

            jsonRequest.WriteBody(requestJson);

            return GetResponse<IndexResult>(jsonRequest);
        }

        private string GetQueryString()
        {
            var parameters = new List<KeyValuePair<string, string>>();

            if (Routing.IsNotNull())
            {
                parameters.Add(new KeyValuePair<string, string>("routing", HttpUtility.UrlEncode(Routing)));
            }

            // The bool's True/False is lowered, giving refresh=true or refresh=false.
            if (Refresh.HasValue)
            {
                parameters.Add(new KeyValuePair<string, string>("refresh", Refresh.Value.ToString().ToLowerInvariant()));
            }

            if (Version.HasValue)
            {
                parameters.Add(new KeyValuePair<string, string>("version", Version.Value.ToString().ToLowerInvariant()));
            }

            if (Timeout.HasValue)
            {
                // Sent as seconds with an s suffix: a 90-second span gives timeout=90s and 500 ms
                // gives 0.5s. The invariant culture keeps the decimal separator a dot.
                parameters.Add(new KeyValuePair<string, string>("timeout", Timeout.Value.TotalSeconds.ToString(CultureInfo.InvariantCulture).ToLowerInvariant() + "s"));
            }

            if (Consistency.HasValue)
            {
                // ToString on the nullable enum gives the member name, which is sent lower-cased.
                parameters.Add(new KeyValuePair<string, string>("consistency", Consistency.ToString().ToLowerInvariant()));
            }

            if (!Percolate.IsNullOrEmpty())
            {
                // Percolate is lowered before sending.
                parameters.Add(new KeyValuePair<string, string>("percolate", Percolate.ToLowerInvariant()));
            }

            if (!Parent.IsNullOrEmpty())
            {
                parameters.Add(new KeyValuePair<string, string>("parent", HttpUtility.UrlEncode(Parent)));
            }

            if(Replication.HasValue)
            {
                parameters.Add(new KeyValuePair<string, string>("replication", Replication.Value.ToString().ToLowerInvariant()));
            }

            // Parameters keep the order they were added. With none the result is empty and Execute
            // adds no question mark. Routing "a b" with Refresh true gives
            // routing=a+b&refresh=true.
            return parameters.Select(x => x.Key + "=" + x.Value).Concatenate("&");
        }
    }
}
