/*
 * Registers a named query by indexing it as a document.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalrelix.Api.Ids;
using Jalrelix.Api.Querying;

namespace Jalrelix.Api
{
    public class RegisterPercolatorCommand : Command
    {
        private string index;
        private string name;
        private IQuery query;

        public RegisterPercolatorCommand(ICommandContext commandContext, string index, string name, IQuery query)
            : base(commandContext)
        {
            this.index = index;
            this.name = name;
            this.query = query;
        }

        public IndexResult Execute()
        {
            // Stores the query in the "_percolator" index under a type equal to the target index
            // name, with the percolator name as its id. Returns the indexing result.
            var indexCommand = new IndexCommand(CommandContext, (IndexName)"_percolator", (TypeName)index, query)
            {
                Id = (DocumentId)name
            };
            return indexCommand.Execute();
        }
    }
}
