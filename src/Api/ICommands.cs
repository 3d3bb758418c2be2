/*
 * Serves as the factory surface for request commands. Each method takes the target index, type,
 * id, document or body and returns a command object for that one operation. CreateIndex has two
 * overloads, one with only a name and one with a request body.
 */
using System.Collections.Generic;
using Jalrelix.Api.Ids;
using Jalrelix.Api.Mapping;

namespace Jalrelix.Api
{
    public interface ICommands
    {
        BulkCommand Bulk(IEnumerable<BulkAction> actions);

        CountCommand Count(SearchRequestBody searchRequestBody);

        DeleteCommand Delete(string index, string type, string id);

        GetCommand<TResult> Get<TResult>(string index, string type, string id);

        IndexCommand Index(string index, string type, object document);

        PutMappingCommand PutMapping(TypeMapping typeMapping);

        CreateIndexCommand CreateIndex(string indexName);

        CreateIndexCommand CreateIndex(string indexName, CreateIndexBody requestBody);

        DeleteIndexCommand DeleteIndex(string indexName);

        SearchCommand<TResult> Search<TResult>();

        /// <summary>
        /// MultiGet takes an index name plus id-and-type pairs, so one command can fetch documents
        /// of several types.
        /// </summary>
        MultiGetCommand<TSource> MultiGet<TSource>(IndexName indexName, IEnumerable<IdAndType> idAndTypes); 
    }
}
