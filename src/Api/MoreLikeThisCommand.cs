/*
 * Finds documents similar to one stored document. Execute builds ".../index/type/id/_mlt", appends
 * the optional tuning parameters from GetQueryString, issues a GET and parses the hits into a
 * SearchResult through GetResponse. The lists and frequencies are read each time Execute runs.
 */
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Api;
using Jalrelix.Connection;
using Jalrelix.Json;
using Newtonsoft.Json;
using System.Web;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;
using Jalrelix.Api.Ids;

namespace Jalrelix.Api
{
    public class MoreLikeThisCommand<TResult> : Command
    {
        private string index;
        private string type;
        private string id;

        public MoreLikeThisCommand(ICommandContext commandContext, IndexName index, TypeName type, DocumentId id) : base(commandContext)
        {
            // Index, type and id are required up front because each one fills a fixed URL segment.
            ObjectExtensions.ValidateNotNullArgument(index, "index");
            ObjectExtensions.ValidateNotNullArgument(type, "type");
            ObjectExtensions.ValidateNotNullArgument(id, "id");
            this.index = index;
            this.type = type;
            this.id = id;
            MoreLikeFields = new List<string>();
            StopWords = new List<string>();
        }

        /// <summary>
        /// The fields for more like this query
        /// </summary>
        public IList<string> MoreLikeFields { get; private set; }

        /// <summary>
        /// Sent as min_doc_freq when set; null leaves the parameter out.
        /// </summary>
        public int? MinimumDocumentFrequency { get; set; }

        /// <summary>
        /// Sent as min_term_freq when set; null likewise leaves it out.
        /// </summary>
        public int? MinimumTermFrequency { get; set; }

        /// <summary>
        /// Words to ignore, sent as stop_words when the list is not empty.
        /// </summary>
        public IList<string> StopWords { get; private set; }


        public virtual SearchResult<TResult> Execute()
        {
            // Only the id is URL-encoded; index and type go into the path as given.
            var url = string.Format("{0}{1}/{2}/{3}/_mlt", GetServerUrl(), index, type, HttpUtility.UrlEncode(id));
            var queryString = GetQueryString();
            if (!queryString.IsNullOrEmpty())
            {
                url += "?" + queryString;
            }
            IJsonRequest request = CommandContext.RequestFactory.CreateRequest(url, HttpVerbs.Get);
            return GetResponse<SearchResult<TResult>>(request);
        }

        private string GetQueryString()
        {
            var parameters = new List<KeyValuePair<string, string>>();

            if (MoreLikeFields.Count > 0)
            {
                // Each field is encoded separately and then joined with unencoded commas, so the
                // server still receives a list.
                var moreLikeThisFields = MoreLikeFields.Select(HttpUtility.UrlEncode).Concatenate(",");
                parameters.Add(new KeyValuePair<string, string>("mlt_fields", moreLikeThisFields));
            }

            if (MinimumDocumentFrequency.HasValue)
            {
                parameters.Add(new KeyValuePair<string, string>("min_doc_freq", MinimumDocumentFrequency.Value.ToString()));
            }

            if (MinimumTermFrequency.HasValue)
            {
                parameters.Add(new KeyValuePair<string, string>("min_term_freq", MinimumTermFrequency.Value.ToString()));
            }

            if (StopWords.Count > 0)
            {
                var stop_words = StopWords.Select(HttpUtility.UrlEncode).Concatenate(",");
                parameters.Add(new KeyValuePair<string, string>("stop_words", stop_words));
            }

            // Parameters always come in this fixed order. For example, fields ["title","body"]
            // with MinimumTermFrequency 1 give "mlt_fields=title,body&min_term_freq=1", and
            // nothing set gives an empty string, so Execute adds no "?".
            return parameters.Select(x => x.Key + "=" + x.Value).Concatenate("&");
        }
    }
}
