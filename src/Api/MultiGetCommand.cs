/*
 * Fetches several documents from one index in a single request: a POST to "<server>/<index>/_mget"
 * with a MultiGetRequestBody, returning the "docs" results.
 */
using System.Linq;
using System.Text;
using Jalrelix.Api;
using Jalrelix.Connection;
using Jalrelix.Json;
using System.IO;
using Newtonsoft.Json;
using Jalrelix.Api.Ids;

namespace Jalrelix.Api
{
    public class MultiGetCommand<TSource> : Command, IMultiGetCommand<TSource>
    {
        private string index;

        private MultiGetRequestBody body;

        public MultiGetCommand(ICommandContext commandContext, IndexName index, MultiGetRequestBody requestBody)
            : base(commandContext)
        {
            this.index = index;
            this.body = requestBody;
        }

        public MultiGetResult<TSource> Execute()
        {
			string url = GetUrl();
			IJsonRequest request = CommandContext.RequestFactory.CreateRequest(url, HttpVerbs.Post);
            // The body is written as {"docs":[...]} by MultiGetRequestBodyConverter.
            string data = Serializer.Serialize(CommandContext.Serializer, body);
            request.WriteBody(data);

            // The reply is read and deserialized here rather than through GetResponse, so a
            // WebException reaches the caller unwrapped instead of as a ServiceException.
            string responseBody = request.GetResponse();

            using (var reader = new StringReader(responseBody))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return CommandContext.Serializer.Deserialize<MultiGetResult<TSource>>(jsonReader);
            }
        }

		private string GetUrl()
		{
			var builder = new StringBuilder();
			builder.Append(GetServerUrl());
			builder.Append(index);
			builder.Append("/");
			builder.Append("_mget");
			return builder.ToString();
		}
    }
}
