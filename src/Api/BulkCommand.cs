/*
 * Sends a list of bulk actions in a single POST to the server's _bulk endpoint and reads the reply
 * as a BulkResult.
 */
using System.Collections.Generic;
using System.Text;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class BulkCommand : Command
    {
        private readonly IEnumerable<BulkAction> actions;

        public BulkCommand(ICommandContext commandContext, IEnumerable<BulkAction> actions)
            : base(commandContext)
        {
            this.actions = actions;
        }

        public BulkResult Execute()
        {
            var url = string.Format("{0}_bulk", this.GetServerUrl());
            var request = this.CommandContext.RequestFactory.CreateRequest(url, Connection.HttpVerbs.Post);
            var body = new StringBuilder();

            // Actions are serialized in enumeration order into one buffer, and no separator is
            // added here. Any line breaks between actions come from how each action serializes.
            foreach (var action in this.actions)
            {
                Serializer.SerializeToStringBuilder(this.CommandContext.Serializer, action, body);
            }

            request.WriteBody(body.ToString());
            return this.GetResponse<BulkResult>(request);
        }
    }
}
