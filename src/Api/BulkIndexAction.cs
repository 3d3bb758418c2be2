/*
 * Builds bulk entries with the action name "index" that carry a document source.
 */
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    public class BulkIndexAction : BulkAction
    {
        /// <summary>
        /// Passes null as the id, for documents indexed without one.
        /// </summary>
        public BulkIndexAction(string index, string type, object source)
            : this(index, type, null, source) { }

        public BulkIndexAction(Ids.IndexName index, Ids.TypeName type, Ids.DocumentId id, object source)
            : base(new BulkActionAndMeta("index", index, type, id), source) { }

    }
}
