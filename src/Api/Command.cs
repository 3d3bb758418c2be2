/*
 * Base for request commands. Subclasses build a URL from GetServerUrl, create a request through
 * the context's RequestFactory, and pass it to GetResponse. GetResponse deserializes the reply
 * with the context's serializer and reports web failures as ServiceException.
 */
using System;
using System.Text;
using Jalrelix.Helpers;
using System.IO;
using System.Net;
using Jalrelix.Json;
using Jalrelix.Connection;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    public abstract class Command
    {
        public Command(ICommandContext commandContext)
        {
            this.CommandContext = commandContext;
        }

		protected virtual TResult GetResponse<TResult>(IJsonRequest request)
		{
			string responseText;
			try
			{
				responseText = request.GetResponse();

				using (var reader = new StringReader(responseText))
				using (var jsonReader = new JsonTextReader(reader))
				{
                    return CommandContext.Serializer.Deserialize<TResult>(jsonReader);
				}
			}
			catch (WebException ex)
			{
				var message = ex.Message;
				// When the server sent an error body, its text is appended to the message on a new
				// line, so the caller sees the server's explanation.
				if (ex.Response.IsNotNull())
				{
					var stream = ex.Response.GetResponseStream();

					var responseReader = new StreamReader(stream, System.Text.Encoding.UTF8);

					string responseBody = responseReader.ReadToEnd();
					message += Environment.NewLine + responseBody;
				}
                throw new ServiceException(message, ex);
			}
		}


        public virtual ICommandContext CommandContext { get; private set; }

        protected string GetServerUrl()
        {
            var url = this.CommandContext.ServerUrl;
            // Ensures a single trailing slash so callers can append paths directly: a base of
            // "srv" becomes "srv/".
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            return url;
        }
        
    }
}
