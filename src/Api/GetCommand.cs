using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Jalrelix.Api.Ids;
using Jalrelix.Connection;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    /// <summary>
    /// Fetches one document by index, type and id; the arguments are checked in the constructor so
    /// Execute can build the URL without null checks.
    /// </summary>
    public class GetCommand<TSource> : Command, IGetCommand<TSource>
    {
        private string index;
        private string type;
        private string id;

        public GetCommand(ICommandContext commandContext, IndexName index, TypeName type, DocumentId id)
            : base(commandContext)
        {
            // Fails early on null so the casts below never turn a missing name into a broken URL.
            index.ValidateNotNullArgument("index");
            type.ValidateNotNullArgument("type");
            id.ValidateNotNullArgument("id");

            this.index = (string)index;
            this.type = (string)type;
            this.id = (string)id;
        }

        public IList<string> Fields { get; set; }

        public string Routing { get; set; }

        public bool? Refresh { get; set; }

        public string Preference { get; set; }

        #region Implementation of ICommand<GetResult<TSource>>

        public GetResult<TSource> Execute()
        {
            // Only the id is URL-encoded; index and type go into the path as given, so they must
            // already be URL-safe.
            string url = string.Format("{0}{1}/{2}/{3}", GetServerUrl(), index, type, HttpUtility.UrlEncode(id));
            var queryString = GetQueryString();

            // The "?" is added only when at least one option is set, so a plain get has no
            // trailing question mark.
            if (!queryString.IsNullOrEmpty())
            {
                url += "?" + queryString;
            }

            var request = CommandContext.RequestFactory.CreateRequest(url, HttpVerbs.Get);


            try
            {
                var responseText = request.GetResponse();

                using (var responseReader = new StringReader(responseText))
                {
                    var jsonReader = new JsonTextReader(responseReader);
                    return CommandContext.Serializer.Deserialize<GetResult<TSource>>(jsonReader);
                }
            }
            catch (WebException webException)
            {
                // A 404 still carries a JSON body, so it is read here before deciding whether this
                // is a real failure.
                // An unreachable server or a timeout gives no response, and so no body.
                string responseText = null;
                if (webException.Response.IsNotNull())
                {
                    var responseStream = webException.Response.GetResponseStream();

                    var reader = new StreamReader(responseStream, Encoding.UTF8);

                    responseText = reader.ReadToEnd();
                }

                // When the document with the specified id doesn't exist ElasticSearch will respond with a 404 Not Found status code
                // but the response body still contains data, so we check if we got that data and return it instead of throwing a WebException
                if (webException.Status == WebExceptionStatus.ProtocolError
                    && webException.Message.Contains("404"))
                {
                    // The 404 test looks at the exception message text, not a status code, so it
                    // depends on the message containing "404".
                    var resultFromElasticSearch = Serializer.Deserialize<GetResult<TSource>>(CommandContext.Serializer, responseText);

                    // Only throw our own ServiceException when the status code was 404 and the request body did not
                    // contain the data (i.e. Index was null) 
                    if (resultFromElasticSearch.Index.IsNotNullOrEmpty())
                    {
                        return resultFromElasticSearch;
                    }
                }

                // Every other failure, including a 404 without usable data, is rethrown with the
                // response body attached for diagnosis.
                throw new ServiceException(webException.Message + Environment.NewLine + responseText, webException);
            }
        }

        #endregion

        /// <summary>
        /// Builds "key=value" pairs joined by "&amp;"; routing and preference are URL-encoded.
        /// </summary>
        private string GetQueryString()
        {
            var parameters = new List<KeyValuePair<string, string>>();


            if (Routing.IsNotNull())
            {
                parameters.Add(new KeyValuePair<string, string>("routing", HttpUtility.UrlEncode(Routing)));
            }

            if (Fields.IsNotNull() && Fields.Any())
            {
                // Field names are sent as one comma list, e.g. ["a","b"] becomes "fields=a,b"; an
                // empty list adds nothing.
                parameters.Add(new KeyValuePair<string, string>("fields", Fields.Concatenate(",")));
            }

            if (Preference.IsNotNull())
            {
                parameters.Add(new KeyValuePair<string, string>("preference", HttpUtility.UrlEncode(Preference)));
            }

            if (Refresh.HasValue)
            {
                // Booleans are lowered because bool.ToString gives "True" and the server expects
                // "true".
                parameters.Add(new KeyValuePair<string, string>("refresh", Refresh.Value.ToString().ToLowerInvariant()));
            }

            return parameters.Select(x => x.Key + "=" + x.Value).Concatenate("&");
        }
    }
}
