/*
 * Deletes one whole index by sending DELETE to the server URL followed by the index name and a
 * slash.
 */
using System;
using Jalrelix.Json;
using Jalrelix.Connection;
using Jalrelix.Helpers.Text;
using Jalrelix.Api.Ids;

namespace Jalrelix.Api
{
    public class DeleteIndexCommand : Command
    {
        private string index;
        public DeleteIndexCommand(ICommandContext commandContext, IndexName index) : base(commandContext)
        {
            // A name with any upper-case letter is rejected before any request is built.
            if (!index.Id.IsAllLowerCase())
            {
                throw new ArgumentException("The index name must be all lower case", "index");
            }

            // Stored through IndexName's conversion to string, which is the form the URL format
            // uses.
            this.index = index;
        }

        public DeleteIndexResult Execute()
        {
            var url = string.Format("{0}{1}/", GetServerUrl(), index);
            var method = HttpVerbs.Delete;
            IJsonRequest request = CommandContext.RequestFactory.CreateRequest(url, method);

            return GetResponse<DeleteIndexResult>(request);
        }
    }
}
