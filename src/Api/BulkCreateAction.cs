/*
 * Builds a bulk entry with the action name "create" that carries the given document as its source.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class BulkCreateAction : BulkAction
    {
        public BulkCreateAction(string index, string type, string id, object source)
            : base(new BulkActionAndMeta("create", index, type, id), source) { }
    }
}
