/*
 * Builds a bulk entry with the action name "delete" and a null source, since a delete has no
 * document body.
 */
using Newtonsoft.Json;
using Jalrelix.Json;

namespace Jalrelix.Api
{
    public class BulkDeleteAction : BulkAction
    {
        public BulkDeleteAction(string index, string type, string id)
            : base(new BulkActionAndMeta("delete", index, type, id), null) { }
    }
}
