using System;
using System.Collections;
using System.Collections.Generic;
using Jalrelix.Api;
using Jalrelix.Api.Ids;

namespace Jalrelix
{
    public interface IClient
    {
        /// <summary>
        /// Specifies the default index the client will send requests to, when none is specified otherwise
        /// </summary>
        string DefaultIndex { get; }

        /// <summary>
        /// Indexes an object.
        /// </summary>
        /// <param name="objectToIndex">The object to index.</param>
        /// <exception cref="IndexException">Thrown when something went wrong while indexing the object.</exception>
        IndexResult Index(object objectToIndex);

        /// <summary>
        /// Indexes an object.
        /// </summary>
        /// <param name="objectToIndex">The object to index.</param>
        /// <param name="commandAction">The action to be performed before executing the indexing request to elasticsearch.</param>
        /// <exception cref="IndexException">Thrown when something went wrong while indexing the object.</exception>
        IndexResult Index(object objectToIndex, Action<IndexCommand> commandAction);

        /// <summary>
        /// Indexes multiple objects.
        /// </summary>
        BulkResult Index(IEnumerable objectsToIndex);

        /// <summary>
        /// Gets a document with the specified id.
        /// </summary>
        /// <param name="id">The id of the document.</param>
        TSource Get<TSource>(DocumentId id);

        /// <summary>
        /// Like Get(id), but commandAction can set options on the get command before it runs.
        /// </summary>
        TSource Get<TSource>(DocumentId id, Action<GetCommand<TSource>> commandAction);

        /// <summary>
        /// Returns the whole GetResult wrapper instead of only the source object.
        /// </summary>
        GetResult<TSource> GetWithMeta<TSource>(DocumentId id, Action<GetCommand<TSource>> commandAction);

        /// <summary>
        /// Fetches several documents in one call, giving one GetResult per id.
        /// </summary>
        IEnumerable<GetResult<TSource>> Get<TSource>(IEnumerable<DocumentId> ids);

        /// <summary>
        /// The generic argument names the document type to delete from.
        /// </summary>
        DeleteResult Delete<T>(DocumentId id);

        /// <summary>
        /// commandAction can set options on the delete command before it runs.
        /// </summary>
        DeleteResult Delete<T>(DocumentId id, Action<DeleteCommand> commandAction);

        /// <summary>
        /// Deletes the specified document.
        /// </summary>
        DeleteResult Delete(Type type, DocumentId id, Action<DeleteCommand> commandAction);

        /// <summary>
        /// Gets a chainable search context for the specified type.
        /// </summary>
        ITypeSearch<TSource> Search<TSource>();

        /// <summary>
        /// Gets a chainable search context for the specified type.
        /// </summary>
        ITypeSearch<TSource> Search<TSource>(Language language);

        /// <summary>
        /// Executes a search on any result type and request. Throws an exception when the response is an error
        /// response as defined by elasticsearch.
        /// </summary>
        SearchResults<TResult> Search<TResult>(SearchRequestBody requestBody,
                                               Action<SearchCommand> commandAction);

        /// <summary>
        /// Same inputs as Search&lt;TResult&gt;, but results are typed to the searched source type.
        /// </summary>
        SearchResults<TSource> SearchForType<TSource>(SearchRequestBody requestBody,
                                                      Action<SearchCommand> commandAction);

        /// <summary>
        /// Settable, so naming, id and serializer rules can be swapped on a live client.
        /// </summary>
        IClientConventions Conventions { get; set; }
    }
}
