/*
 * Bundles the serializer, request factory, server address and cache that commands use to build and
 * send requests.
 */
using Newtonsoft.Json;
using Jalrelix.Connection;

namespace Jalrelix.Api
{
    public interface ICommandContext
    {
        JsonSerializer Serializer { get; }
        IJsonRequestFactory RequestFactory { get; }
        string ServerUrl { get; }
        ICache Cache { get; }
    }
}
