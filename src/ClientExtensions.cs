/*
 * Adds params overloads to IClient that cast the argument array and forward it to the client's
 * collection overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalrelix.Api;
using Jalrelix.Api.Ids;
using Jalrelix.Helpers;

namespace Jalrelix
{
    public static class ClientExtensions
    {
        public static BulkResult Index(this IClient client, params object[] objectsToIndex)
        {
            // Casting to IEnumerable sends the whole array as one bulk index request.
            return client.Index((IEnumerable)objectsToIndex);
        }

        public static IEnumerable<GetResult<TSource>> Get<TSource>(this IClient client,
                                                                   params DocumentId[] ids)
        {
            // Forwards to the client's multi-document Get, returning one result per id.
            return client.Get<TSource>((IEnumerable<DocumentId>)ids);
        }

    }
}
