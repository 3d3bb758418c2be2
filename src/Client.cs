/*
 * Turns calls on documents into commands for the server. Each method builds a command from its
 * Commands field with DefaultIndex, a type name from the conventions and, for indexing, an id,
 * then lets an optional action adjust the command and executes it. Conventions is read at each
 * call, so a replaced conventions object applies to later calls. Fluent searches start at
 * Search<TSource>, whose context hands the source types to the conventions' SearchTypeFilter;
 * SearchForType does the same for a ready request body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalrelix.Api;
using Jalrelix.Api.Ids;
using Jalrelix.Api.Querying;
using Jalrelix.ClientConventions;
using Jalrelix.Connection;
using Jalrelix.Helpers;
using Newtonsoft.Json;

namespace Jalrelix
{
    /// <summary>
    /// Sends documents and searches to one server, into and from its default index, with ids,
    /// type names, field names and JSON given by its conventions.
    /// </summary>
    public class Client : IClient
    {
        private readonly Commands commands;

        public Client(string serviceUrl, string defaultIndex)
        {
            DefaultIndex = defaultIndex;
            Conventions = new DefaultClientConventions();
            // CreateSerializer goes in as a delegate rather than as a serializer, so each call
            // builds one from the Conventions of that moment.
            commands = new Commands(serviceUrl, new JsonRequestFactory(), CreateSerializer, new HttpRuntimeCache());
        }

        /// <summary>
        /// Reads the service URL and default index from the "jalrelix" section of the
        /// application's config file.
        /// </summary>
        public static Client CreateFromConfig()
        {
            var configuration = Configuration.GetConfiguration();
            return new Client(configuration.ServiceUrl, configuration.DefaultIndex);
        }

        public string DefaultIndex { get; private set; }

        public IClientConventions Conventions { get; set; }

        private JsonSerializer CreateSerializer()
        {
            // The contract resolver is set first and the customization runs after it, so the
            // customization can override it; with the defaults it switches dates to UTC.
            var serializer = new JsonSerializer { ContractResolver = Conventions.ContractResolver };
            if (Conventions.CustomizeSerializer.IsNotNull())
            {
                Conventions.CustomizeSerializer(serializer);
            }

            return serializer;
        }

        private string GetTypeName(Type type)
        {
            return Conventions.TypeNameConvention.GetTypeName(type);
        }

        public IndexResult Index(object objectToIndex)
        {
            return Index(objectToIndex, null);
        }

        public IndexResult Index(object objectToIndex, Action<IndexCommand> commandAction)
        {
            var command = commands.Index(DefaultIndex, GetTypeName(objectToIndex.GetType()), objectToIndex);
            // The id comes from the object itself. With DefaultIdConvention, a Book with Id 1 gets
            // "1", and an object without an Id gets null. The id is set before commandAction runs,
            // so the action can replace it.
            command.Id = Conventions.IdConvention.GetId(objectToIndex);
            if (commandAction.IsNotNull())
            {
                commandAction(command);
            }

            return command.Execute();
        }

        public BulkResult Index(IEnumerable objectsToIndex)
        {
            // Each item's type name comes from its own runtime type, so mixed types go into one
            // bulk request; ToList builds every action before anything is sent.
            var actions = objectsToIndex.Cast<object>()
                .Select(x => (BulkAction)new BulkIndexAction(DefaultIndex, GetTypeName(x.GetType()), Conventions.IdConvention.GetId(x), x))
                .ToList();
            return commands.Bulk(actions).Execute();
        }

        public TSource Get<TSource>(DocumentId id)
        {
            return Get<TSource>(id, null);
        }

        public TSource Get<TSource>(DocumentId id, Action<GetCommand<TSource>> commandAction)
        {
            // Only the source is returned; GetWithMeta keeps the rest of the reply.
            return GetWithMeta(id, commandAction).Source;
        }

        public GetResult<TSource> GetWithMeta<TSource>(DocumentId id, Action<GetCommand<TSource>> commandAction)
        {
            // The type name comes from TSource, while Index uses the runtime type, so Get<Base>
            // for an object indexed as a subtype asks for the base type's name.
            var command = commands.Get<TSource>(DefaultIndex, GetTypeName(typeof(TSource)), id);
            if (commandAction.IsNotNull())
            {
                commandAction(command);
            }

            return command.Execute();
        }

        public IEnumerable<GetResult<TSource>> Get<TSource>(IEnumerable<DocumentId> ids)
        {
            var typeName = GetTypeName(typeof(TSource));
            // Every id is paired with the same type name.
            return commands.MultiGet<TSource>(DefaultIndex, ids.Select(id => new IdAndType(id, typeName))).Execute().Results;
        }

        public DeleteResult Delete<T>(DocumentId id)
        {
            return Delete(typeof(T), id, null);
        }

        public DeleteResult Delete<T>(DocumentId id, Action<DeleteCommand> commandAction)
        {
            return Delete(typeof(T), id, commandAction);
        }

        public DeleteResult Delete(Type type, DocumentId id, Action<DeleteCommand> commandAction)
        {
            var command = commands.Delete(DefaultIndex, GetTypeName(type), id);
            if (commandAction.IsNotNull())
            {
                commandAction(command);
            }

            return command.Execute();
        }

        public ITypeSearch<TSource> Search<TSource>()
        {
            return Search<TSource>(Language.None);
        }

        /// <summary>
        /// The root of a fluent search: TSource is its source type, and when the search runs the
        /// conventions' SearchTypeFilter limits it to the source types.
        /// </summary>
        public ITypeSearch<TSource> Search<TSource>(Language language)
        {
            return new Search<TSource, IQuery>(this, context =>
            {
                context.SourceTypes.Add(typeof(TSource));
                context.Language = language;
                // The lambda reads context.SourceTypes when it runs, so it uses the source types
                // the context holds at that time, not just TSource.
                context.CommandAction = command => Conventions.SearchTypeFilter(command, context.SourceTypes);
            });
        }

        public SearchResults<TResult> Search<TResult>(SearchRequestBody requestBody, Action<SearchCommand> commandAction)
        {
            var command = commands.Search<TResult>();
            // Only the default index is searched unless commandAction changes Indexes.
            command.Indexes.Add(DefaultIndex);
            command.Body = requestBody;
            if (commandAction.IsNotNull())
            {
                commandAction(command);
            }

            return new SearchResults<TResult>(command.Execute());
        }

        /// <summary>
        /// Limits the search to TSource and its subtypes, then applies the command action.
        /// </summary>
        public SearchResults<TSource> SearchForType<TSource>(SearchRequestBody requestBody, Action<SearchCommand> commandAction)
        {
            return Search<TSource>(requestBody, command =>
            {
                // The type filter is applied first, so the caller's action sees the query already
                // wrapped in it.
                Conventions.SearchTypeFilter(command, new[] { typeof(TSource) });
                if (commandAction.IsNotNull())
                {
                    commandAction(command);
                }
            });
        }
    }
}
