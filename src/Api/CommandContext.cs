/*
 * Groups the serializer, request factory, server URL and cache that commands share. Each value is
 * set once in the constructor and has a private setter.
 */
using Jalrelix.Connection;
using Jalrelix.Helpers;
using Jalrelix.Json;
using Newtonsoft.Json;

namespace Jalrelix.Api
{
	public class CommandContext : ICommandContext
	{
		public CommandContext(JsonSerializer serializer, IJsonRequestFactory requestFactory, string serverUrl, ICache cache)
		{
			Serializer = serializer;
			RequestFactory = requestFactory;
			ServerUrl = serverUrl;
			Cache = cache;
		}

		public JsonSerializer Serializer { get; private set; }
		public IJsonRequestFactory RequestFactory { get; private set; }
		public string ServerUrl { get; private set; }
		public ICache Cache { get; private set; }
	}
}
