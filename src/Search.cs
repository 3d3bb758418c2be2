/*
 * A single step of a search chain, holding the client, an optional wrapped earlier step and an
 * action on the search context. ApplyActions runs the wrapped chain first and this step's action
 * second, so changes build up in call order on one shared SearchContext. GetResult makes a fresh
 * context, applies the whole chain and sends the request. When projections were registered, it
 * searches for raw JSON objects and maps them to TResult through ProjectionHelper instead of
 * deserializing directly.
 */
namespace Jalrelix
{
    using System;
    using Api;
    using Api.Querying;
    using Helpers;
    using Newtonsoft.Json.Linq;

    public class Search<TResult, TQuery> : IQueriedSearch<TResult, TQuery>
        where TQuery : class, IQuery
    {
        private readonly ISearch wrapped;
        private readonly Action<ISearchContext> contextAction;

        /// <summary>
        /// This constructor starts a chain: no wrapped step, so ApplyActions runs only this action.
        /// </summary>
        public Search(IClient client, Action<ISearchContext> contextAction)
        {
            client.ValidateNotNullArgument("client");
            contextAction.ValidateNotNullArgument("contextAction");

            this.Client = client;
            this.contextAction = contextAction;
        }

        public Search(ISearch wrapped, Action<ISearchContext> contextAction)
        {
            wrapped.ValidateNotNullArgument("wrapped");
            contextAction.ValidateNotNullArgument("contextAction");
            
            this.wrapped = wrapped;
            this.Client = wrapped.Client;
            this.contextAction = contextAction;
        }

        public IClient Client { get; private set; }

        public void ApplyActions(ISearchContext searchContext)
        {
            // The recursion ends at the step built with a client, whose wrapped field is null.
            if (wrapped.IsNotNull())
            {
                wrapped.ApplyActions(searchContext);
            }

            if (contextAction.IsNotNull())
            {
                contextAction(searchContext);
            }
        }

        public SearchResults<TResult> GetResult()
        {
            // A new context is made for each call, so GetResult can run again and each call sends
            // its own request.
            var searchContext = new SearchContext();

            ApplyActions(searchContext);

            // Without projections, results are deserialized straight into TResult.
            if (searchContext.Projections.Count == 0)
            {
                var searchResult = Client.Search<TResult>(searchContext.RequestBody, searchContext.CommandAction);
                return searchResult;
            }
            else
            {
                var projectionHelper = new ProjectionHelper(Client.Conventions, searchContext.Projections, searchContext.Language);
                foreach (var projection in searchContext.Projections.Values)
                {
                    // Each projection is applied to the request body before sending, and the same
                    // helper then maps the raw hits back to TResult.
                    projectionHelper.ApplySelector(projection, searchContext.RequestBody, searchContext.Language);
                }

                var rawResult = Client.Search<JObject>(searchContext.RequestBody, searchContext.CommandAction);

                var mappedResult = projectionHelper.GetMappedResult<TResult>(searchContext.RequestBody, rawResult);

                return new SearchResults<TResult>(mappedResult);
            }
        }
    }
}
