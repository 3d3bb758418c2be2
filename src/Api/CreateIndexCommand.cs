/*
 * Creates an index by sending a PUT to the index's URL, with an optional JSON body for settings
 * and mappings. The reply is read as a CreateIndexResult.
 */
using System;
using Jalrelix.Api.Ids;
using Jalrelix.Api.Mapping;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class CreateIndexCommand : Command
    {
        private readonly string index;
        private CreateIndexBody body;

        /// <summary>
        /// Delegates with a null body, so Execute sends the PUT with no body.
        /// </summary>
        public CreateIndexCommand(ICommandContext commandContext, IndexName index)
            : this(commandContext, index, (CreateIndexBody) null)
        {
        }

        public CreateIndexCommand(ICommandContext commandContext, IndexName index, CreateIndexBody createIndexBody)
            : base(commandContext)
        {
            // Names that are not all lower case are rejected here, before any request is built.
            if(!StringExtensions.IsAllLowerCase(index.Id))
            {
                throw new ArgumentException("The index name must be all lower case", "index");
            }

            this.index = (string)index;
		    this.body = createIndexBody;
        }

        public CreateIndexResult Execute()
        {
	        // For index "books" the URL is the server URL followed by books/.
	        var url = string.Format("{0}{1}/", this.GetServerUrl(), this.index);
	        var verb = Connection.HttpVerbs.Put;
	        var request = this.CommandContext.RequestFactory.CreateRequest(url, verb);

			// The body is serialized only when one was supplied.
			if (this.body.IsNotNull())
			{
				var body = Serializer.Serialize(this.CommandContext.Serializer, this.body);
				request.WriteBody(body);
			}

	        return this.GetResponse<CreateIndexResult>(request);
        }
    }
}
