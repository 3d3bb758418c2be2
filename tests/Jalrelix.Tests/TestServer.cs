using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalrelix.Api;
using Jalrelix.Connection;
using Newtonsoft.Json;

namespace Jalrelix.Tests
{
    /// <summary>
    /// Starts the search server stand-in once in the test process, on a free loopback port, and
    /// gives each test a client on an index of its own.
    /// </summary>
    public static class TestServer
    {
        private static readonly Lazy<SearchServer.Server> server = new Lazy<SearchServer.Server>(() =>
        {
            var started = new SearchServer.Server(FreePort());
            started.Start();
            return started;
        });

        /// <summary>
        /// A loopback port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string Url
        {
            get { return server.Value.Url; }
        }

        public static Client NewClient()
        {
            return new Client(Url, "test" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// A serializer set up as the client sets up its own: its conventions' contract resolver
        /// and serializer customization.
        /// </summary>
        public static JsonSerializer CreateSerializer(IClient client)
        {
            var serializer = new JsonSerializer { ContractResolver = client.Conventions.ContractResolver };
            client.Conventions.CustomizeSerializer(serializer);
            return serializer;
        }

        public static CommandContext CommandContext(IClient client)
        {
            return new CommandContext(CreateSerializer(client), new JsonRequestFactory(), Url, null);
        }

        public static Commands Commands(IClient client)
        {
            return new Commands(Url, new JsonRequestFactory(), () => CreateSerializer(client), null);
        }

        /// <summary>
        /// Three articles that differ in every field the filter, sort and facet tests use.
        /// </summary>
        public static Client ClientWithArticles()
        {
            var client = NewClient();
            client.Index(
                new Article
                {
                    Id = 1, Title = "Alpha", Body = "red apple pie, a sweet dessert", Tags = new List<string> { "a", "b" }, Price = 5, Rating = 4.5, Weight = 1.5f,
                    Published = new DateTime(2012, 1, 1), InStock = true, Location = new GeoLocation(59.33, 18.06),
                    Items = new List<Item> { new Item { Id = 1, Code = "X1" } }
                },
                new Article
                {
                    Id = 2, Title = "beta", Body = "green apple from the apple tree", Tags = new List<string> { "b" }, Price = 10,
                    Published = new DateTime(2012, 6, 1), Location = new GeoLocation(57.70, 11.97),
                    Items = new List<Item> { new Item { Id = 2, Code = "y2" } }
                },
                new Article
                {
                    Id = 3, Title = "Gamma", Body = "banana split with red ice cream", Tags = new List<string>(), Price = 20, Rating = 3,
                    Published = new DateTime(2013, 1, 1), InStock = true, Location = new GeoLocation(55.60, 13.00),
                    Items = new List<Item>()
                });
            return client;
        }

        /// <summary>
        /// The ids of the hits, in the order the server gave them.
        /// </summary>
        public static int[] Ids(this ISearch<Article> search)
        {
            return search.GetResult().Select(x => x.Id).ToArray();
        }

        public static int[] SortedIds(this ISearch<Article> search)
        {
            return search.Ids().OrderBy(x => x).ToArray();
        }
    }
}
