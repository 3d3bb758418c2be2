/*
 * Builds command objects without sending anything. Each public method creates a new CommandContext
 * from the stored server URL, the request factory, a serializer from the factory delegate and the
 * shared cache. It passes that context, with the method's arguments, to a new command. String
 * index, type and id arguments are cast to their typed wrappers before construction. Callers then
 * configure the returned command and call its Execute.
 */
using System;
using System.Collections.Generic;
using Jalrelix.Api.Ids;
using Jalrelix.Api.Mapping;
using Jalrelix.Connection;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
    public class Commands : ICommands
    {
        /// <summary>
        /// Set once in the constructor and read by every command this instance creates, so the same
        /// cache object reaches all of them.
        /// </summary>
        private string serverUrl;
        private IJsonRequestFactory jsonRequestFactory;
        private Func<JsonSerializer> serializerFactoryMethod;
        private ICache cache;
        
        public Commands(string serverUrl, IJsonRequestFactory jsonRequestFactory, Func<JsonSerializer> serializerFactoryMethod, ICache cache)
        {
            this.serverUrl = serverUrl;
            this.jsonRequestFactory = jsonRequestFactory;
            this.serializerFactoryMethod = serializerFactoryMethod;
            this.cache = cache;
        }

        /// <summary>
        /// Invokes the serializer factory once for each command built; whether that yields a
        /// distinct serializer depends on the delegate passed in.
        /// </summary>
        private CommandContext GetCommandContext()
        {
            return new CommandContext(serializerFactoryMethod(), jsonRequestFactory, serverUrl, cache);
        }

        public virtual BulkCommand Bulk(IEnumerable<BulkAction> actions)
        {
            return new BulkCommand(GetCommandContext(), actions);
        }

        public virtual CountCommand Count(SearchRequestBody searchRequestBody)
        {
            return new CountCommand(GetCommandContext(), searchRequestBody);
        }

        public virtual DeleteCommand Delete(string index, string type, string id)
        {
            return new DeleteCommand(GetCommandContext(), (IndexName)index, (TypeName)type, (DocumentId)id);
        }

        public virtual GetCommand<TResult> Get<TResult>(string index, string type, string id)
        {
            return new GetCommand<TResult>(GetCommandContext(), (IndexName)index, (TypeName)type, (DocumentId)id);
        }

        public virtual MultiGetCommand<TSource> MultiGet<TSource>(IndexName indexName, IEnumerable<IdAndType> idAndTypes)
        {
            // Unlike the other methods, MultiGet takes an IndexName directly and wraps the id/type
            // pairs in a MultiGetRequestBody.
            return new MultiGetCommand<TSource>(GetCommandContext(), indexName, new MultiGetRequestBody(idAndTypes));
        }

        public virtual IndexCommand Index(string index, string type, object document)
        {
            return new IndexCommand(GetCommandContext(), (IndexName)index, (TypeName)type, document);
        }

        public virtual PutMappingCommand PutMapping(TypeMapping typeMapping)
        {
            return new PutMappingCommand(GetCommandContext(), typeMapping);
        }

        /// <summary>
        /// Passes a null body, so the command is created with no settings body.
        /// </summary>
        public virtual CreateIndexCommand CreateIndex(string indexName)
        {
            return CreateIndex(indexName, null);
        }

        public virtual CreateIndexCommand CreateIndex(string indexName, CreateIndexBody requestBody)
        {
            return new CreateIndexCommand(GetCommandContext(), (IndexName)indexName, requestBody);
        }

        /// <summary>
        /// This method is not virtual, unlike the others here, so a subclass cannot override it.
        /// </summary>
        public DeleteIndexCommand DeleteIndex(string indexName)
        {
            return new DeleteIndexCommand(GetCommandContext(), (IndexName)indexName);
        }

        /// <summary>
        /// The returned command has empty index and type lists and a fresh body; callers fill these
        /// before Execute.
        /// </summary>
        public virtual SearchCommand<TResult> Search<TResult>()
        {
            return new SearchCommand<TResult>(GetCommandContext());
        }

        public virtual DeleteByQueryCommand DeleteByQuery()
        {
            return new DeleteByQueryCommand(GetCommandContext());
        }
    }
}
