/*
 * Runs the client end to end against a running search server. Each fact builds a client on a fresh
 * index, either empty from TestServer.NewClient or filled with the three articles from
 * TestServer.ClientWithArticles. It then drives one library feature through that client and
 * asserts on what comes back. Low-level commands come from TestServer.Commands or
 * TestServer.CommandContext, so they share the client's serializer and server address. Several
 * commands are built first and executed only inside the assertions, so writes made in between are
 * visible to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Caching;
using Jalrelix.Api;
using Jalrelix.Api.Facets;
using Jalrelix.Api.Mapping;
using Jalrelix.Api.Querying.Filters;
using Jalrelix.Api.Querying.Queries;
using Jalrelix.ClientConventions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalrelix.Tests
{
    /// <summary>
    /// One test per job a caller does with the library, each against the search server stand-in.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Job01_ClientFromConfigFile()
        {
            // A fresh index name keeps this fact's article apart from other facts that share the
            // server.
            var index = "configured" + Guid.NewGuid().ToString("N");
            var configFile = Path.GetTempFileName();
            // The configuration declares the jalrelix section with the server address and default
            // index, which Client.CreateFromConfig reads.
            File.WriteAllText(configFile, "<?xml version=\"1.0\"?><configuration><configSections>"
                + "<section name=\"jalrelix\" type=\"Jalrelix.Configuration, Jalrelix\"/></configSections>"
                + "<jalrelix serviceUrl=\"" + TestServer.Url + "\" defaultIndex=\"" + index + "\"/></configuration>");
            // The new domain uses configFile as its configuration and shares the base directory,
            // so the same assemblies load there.
            var domain = AppDomain.CreateDomain("configured", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = configFile
            });
            try
            {
                // DoCallBack runs the static method inside the new domain, so the client there
                // takes its settings from configFile.
                domain.DoCallBack(IndexWithClientFromConfig);
            }
            finally
            {
                // Runs even when indexing fails, so neither the domain nor the temporary file
                // outlives the fact.
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }

            // Reads back through an explicitly built client on the same url and index, which shows
            // that the configured client wrote where the file pointed.
            Assert.Equal("From config", new Client(TestServer.Url, index).Get<Article>(1).Title);
        }

        private static void IndexWithClientFromConfig()
        {
            // Kept static so the cross-domain callback carries no instance. With no url or index
            // given, this client depends entirely on the domain's configuration.
            Client.CreateFromConfig().Index(new Article { Id = 1, Title = "From config" });
        }

        [Fact]
        public void Job02_IndexOneWithOptionsAndManyInBulk()
        {
            var client = TestServer.NewClient();
            // The type name is the CLR full name. It is used below for raw commands and for
            // checking the stored type list.
            var typeName = typeof(Article).FullName;

            // The first write of id 1 reports version 1.
            var first = client.Index(new Article { Id = 1, Title = "One" });
            // The expected version 1 equals the stored one, so the overwrite succeeds and returns
            // version 2. Refresh and Routing travel on the same command.
            var second = client.Index(new Article { Id = 1, Title = "One again" }, command =>
            {
                command.Version = 1;
                command.Refresh = true;
                command.Routing = "r";
            });
            // command.Id replaces the id taken from Article.Id, and Parent ties this document to
            // the one indexed next under id Shelf.
            var child = client.Index(new Article { Id = 5, Title = "Child" }, command =>
            {
                command.Id = "child";
                command.Parent = "Shelf";
            });
            client.Index(new Article { Id = 6 }, command => command.Id = "Shelf");
            // Built now but executed only at the assertion, after the Shelf parent exists. One
            // parent has a child matching Child, so the count is 1.
            var parents = TestServer.Commands(client).Count(new SearchRequestBody { Query = new HasChildQuery(typeName, new QueryStringQuery("Child")) });
            parents.Indexes.Add(client.DefaultIndex);
            // Several documents go out as one bulk request, whose Items report the outcome for
            // each document.
            var bulk = client.Index(new Article { Id = 2, Title = "Two" }, new Article { Id = 3, Title = "Three" });
            // The raw bulk request holds a create with an id containing a backslash, followed by a
            // delete of article 3.
            var actions = TestServer.Commands(client).Bulk(new BulkAction[]
            {
                new BulkCreateAction(client.DefaultIndex, typeName, @"shelf\4", new Article { Id = 4, Title = "Four" }),
                new BulkDeleteAction(client.DefaultIndex, typeName, "3")
            }).Execute();

            Assert.Equal(new[] { "1", typeName, "1" }, new[] { first.Id, first.Type, first.Version.ToString() });
            Assert.Equal(2, second.Version);
            Assert.Equal("child", child.Id);
            Assert.Equal(1, parents.Execute().Count);
            Assert.Throws<ServiceException>(() => client.Index(new Article { Id = 1 }, command => { command.Routing = "shelf#1"; command.Version = 1; }));
            // Keeps only the items that succeeded; both writes are expected to be ok, in the order
            // they were sent.
            Assert.Equal(new[] { "2", "3" }, bulk.Items.Where(x => x.Ok).Select(x => x.Id));
            Assert.Equal(new[] { "Create", "Delete" }, actions.Items.Where(x => x.Ok).Select(x => x.ActionType.ToString()));
            Assert.Equal("One again", client.Get<Article>(1).Title);
            // Multi-get returns hits in the order the ids were asked for, so Four comes before
            // Two.
            Assert.Equal(new[] { "Four", "Two" }, client.Get<Article>(@"shelf\4", 2).Select(x => x.Source.Title));
            Assert.Null(client.Get<Article>(3));

            // The raw JSON shows how fields are stored: each name gets a type suffix such as
            // $$string or $$number, and ___types lists the type names the document belongs to.
            var stored = TestServer.Commands(client).Get<JObject>(client.DefaultIndex, typeName, "2").Execute().Source;
            Assert.Equal("Two", (string)stored["Title$$string"]);
            Assert.Equal(2, (int)stored["Id$$number"]);
            Assert.Contains(typeName, stored["___types"].Values<string>());
        }
    
        [Fact]
        public void Job03_GetOneWithMetaAndFieldsManyAndMissing()
        {
            var client = TestServer.ClientWithArticles();

            // Fields limits the returned source to the suffixed Title field, so Body comes back
            // null while Title is filled.
            var withMeta = client.GetWithMeta<Article>(2, command => command.Fields = new List<string> { "Title$$string" });
            // A missing id gives a result with Exists false rather than an exception; Get on the
            // same id returns null instead.
            var missing = client.GetWithMeta<Article>(99, null);

            var article = client.Get<Article>(1);

            Assert.Equal(new object[] { "Alpha", new DateTime(2012, 1, 1), 59.33 }, new object[] { article.Title, article.Published, article.Location.Latitude });
            // Ids come back in the order requested, 2 then 1.
            Assert.Equal(new[] { 2, 1 }, client.Get<Article>(2, 1).Select(x => x.Source.Id));
            Assert.True(withMeta.Exists);
            Assert.Equal("beta", withMeta.Source.Title);
            Assert.Null(withMeta.Source.Body);
            Assert.False(missing.Exists);
            Assert.Null(client.Get<Article>(99));
            // FreePort returns a port nothing listens on, so the request fails and surfaces as a
            // ServiceException.
            Assert.Throws<ServiceException>(() => new Client("http://localhost:" + TestServer.FreePort() + "/", client.DefaultIndex).Get<Article>(1));
        }

        [Fact]
        public void Job04_DeleteById()
        {
            var client = TestServer.NewClient();
            client.Index(new Article { Id = 1 }, new Article { Id = 2 });

            // Both overloads report Found. The second names the type at runtime and refreshes, and
            // the Get calls that follow find neither document.
            Assert.True(client.Delete<Article>(1).Found);
            Assert.True(client.Delete(typeof(Article), 2, command => command.Refresh = true).Found);
            Assert.Null(client.Get<Article>(1));
            Assert.Null(client.Get<Article>(2));
        }

        [Fact]
        public void Job05_CreateIndexPutMappingDeleteIndex()
        {
            var commands = TestServer.Commands(TestServer.NewClient());
            var index = "mapped" + Guid.NewGuid().ToString("N");
            // One shard, plus a custom analyzer named folding built from the standard tokenizer
            // and the lowercase filter.
            var body = new CreateIndexBody
            {
                Settings = new IndexSettings
                {
                    NumberOfShards = 1,
                    Analysis = new AnalysisSettings { Analyzers = new[] { new Analyzer("folding") { Type = "custom", Tokenizer = "standard", Filter = new[] { "lowercase" } } } }
                }
            };
            var articleMapping = new TypeMapping("article");
            // Maps the suffixed Location field of the article type explicitly as a geo point.
            articleMapping.Properties.Add(new PropertyMapping("Location$$geo", new GeoPointFieldMapping()));
            body.Mappings.Add(articleMapping);
            var noteMapping = new TypeMapping("note");
            // For notes, a dynamic template maps any field ending in $$geo as a geo point, and
            // Meta attaches a version value to the mapping.
            noteMapping.DynamicTemplates.Add(new MappingTemplate("geo", "*$$geo", new GeoPointFieldMapping()));
            noteMapping.Meta.Add("version", 2);
            // Built before the index exists but executed only after CreateIndex succeeds, when the
            // target index is there.
            var putMapping = commands.PutMapping(noteMapping);
            putMapping.Indexes.Add(index);

            Assert.True(commands.CreateIndex(index, body).Execute().Ok);
            // Creating the same index a second time fails, just as deleting an index that is
            // already gone fails below.
            Assert.Throws<ServiceException>(() => commands.CreateIndex(index).Execute());
            Assert.True(putMapping.Execute().Acknowledged);
            Assert.True(commands.DeleteIndex(index).Execute().Ok);
            Assert.Throws<ServiceException>(() => commands.DeleteIndex(index).Execute());
        }

        [Fact]
        public void Job06_FreeTextSearch()
        {
            var client = TestServer.ClientWithArticles();

            // apple occurs in articles 1 and 2. The expected order puts article 2, whose body has
            // the word twice, first.
            var results = client.Search<Article>().For("apple").GetResult();
            // Language.English targets a language-specific subfield, which is why the highlight's
            // field name ends in .en.
            var highlighted = client.Search<Article>(Language.English).For("dessert").InField(x => x.Body).WithHighlight(x => x.Body).GetResult();

            Assert.Equal(2, results.TotalMatching);
            Assert.Equal(new[] { 2, 1 }, results.Select(x => x.Id));
            // No title contains red, so restricting the search to Title finds nothing.
            Assert.Empty(client.Search<Article>().For("red").InField(x => x.Title).Ids());
            // Only article 1 has both words, so every term must match: article 2 has only apple
            // and article 3 only red.
            Assert.Equal(new[] { 1 }, client.Search<Article>().For("red apple").Ids());
            // Article 4 has apple only in its title and beta only in its tags.
            client.Index(new Article { Id = 4, Title = "Apple", Tags = new List<string> { "beta" } });
            // Boosting Title by 5 lifts article 4, a title match, above the two body matches.
            Assert.Equal(new[] { 4, 2, 1 }, client.Search<Article>().For("apple").InField(x => x.Body).AndInField(x => x.Title, 5).Ids());
            // beta is article 2's title and article 4's tag. SortedIds takes score order out of
            // the check.
            Assert.Equal(new[] { 2, 4 }, client.Search<Article>().For("beta").InFields(x => x.Title, x => x.Tags).SortedIds());
            Assert.Equal("Body$$string.en", highlighted.Hits.Single().Highlights.Single().FieldName);
            Assert.Contains("<em>dessert</em>", highlighted.Hits.Single().Highlights.Single().Single());
        }
    
        [Fact]
        public void Job07_Filtering()
        {
            var client = TestServer.ClientWithArticles();
            // These are article 1's coordinates. The square around them spans latitudes 59 to 60
            // and longitudes 17 to 19, so only article 1 falls inside it.
            var stockholm = new GeoLocation(59.33, 18.06);
            var aroundStockholm = new[] { new GeoLocation(60, 17), new GeoLocation(60, 19), new GeoLocation(59, 19), new GeoLocation(59, 17) };
            // This is article 2's publish moment. After and Before both exclude it, leaving
            // article 3 and article 1 respectively.
            var june = new DateTime(2012, 6, 1);

            Assert.Equal(new[] { 2 }, client.Search<Article>().Filter(x => x.Title.Match("beta")).SortedIds());
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Title.MatchCaseInsensitive("ALPHA")).SortedIds());
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Title.Prefix("Al")).SortedIds());
            Assert.Equal(new[] { 3 }, client.Search<Article>().Filter(x => x.Title.PrefixCaseInsensitive("GA")).SortedIds());
            // Prices are 5, 10 and 20. InRange includes both ends and gives 1 and 2, while
            // GreaterThan(5) and LessThan(10) exclude their bound and give 2 and 3, then 1.
            Assert.Equal(new[] { 1, 2 }, client.Search<Article>().Filter(x => x.Price.InRange(5, 10)).SortedIds());
            Assert.Equal(new[] { 2, 3 }, client.Search<Article>().Filter(x => x.Price.GreaterThan(5)).SortedIds());
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Price.LessThan(10)).SortedIds());
            Assert.Equal(new[] { 3 }, client.Search<Article>().Filter(x => x.Published.After(june)).SortedIds());
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Published.Before(june)).SortedIds());
            // Article 2 has no Rating, so Exists leaves articles 1 and 3.
            Assert.Equal(new[] { 1, 3 }, client.Search<Article>().Filter(x => x.Rating.Exists()).SortedIds());
            // Count(2) compares the number of tags, and only article 1 has two.
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Tags.Count(2)).SortedIds());
            // Matches a nested item by its Id; only article 2 holds an item with Id 2.
            Assert.Equal(new[] { 2 }, client.Search<Article>().Filter(x => x.Items.MatchContained(item => item.Id, 2)).SortedIds());
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Location.Within(aroundStockholm)).SortedIds());
            Assert.Equal(new[] { 1 }, client.Search<Article>().Filter(x => x.Location.WithinDistanceFrom(stockholm, new Kilometers(100))).SortedIds());
            // Article 1 sits at the centre yet is excluded, so the two distances act as a lower
            // and an upper bound. Only article 2 lies between them.
            Assert.Equal(new[] { 2 }, client.Search<Article>().Filter(x => x.Location.WithinDistanceFrom(stockholm, new Kilometers(300), new Miles(300))).SortedIds());
            // Article 1 is in stock but tagged a, and article 2 is not in stock, which leaves
            // article 3.
            Assert.Equal(new[] { 3 }, client.Search<Article>().Filter(x => x.InStock.Match(true) & !x.Tags.Match("a")).SortedIds());
            // Price 5 is article 1 and price 20 is article 3.
            Assert.Equal(new[] { 1, 3 }, client.Search<Article>().Filter(x => x.Price.Match(5) | x.Price.Match(20)).SortedIds());
            // OrFilter widens the preceding Filter, so prices 5 or 10 give articles 1 and 2.
            Assert.Equal(new[] { 1, 2 }, client.Search<Article>().Filter(x => x.Price.Match(5)).OrFilter(x => x.Price.Match(10)).SortedIds());
            // For and Filter leave article 2, whose single tag passes Count(1). FilterHits then
            // keeps hits that are not in stock, and article 2 is not.
            Assert.Equal(new[] { 2 }, client.Search<Article>().For("apple").Filter(x => x.Tags.Count(1)).FilterHits(x => !x.InStock.Match(true)).SortedIds());
        }

        [Fact]
        public void Job08_SortingAndPaging()
        {
            var client = TestServer.ClientWithArticles();

            // Ascending price gives 1, 2, 3. Skipping one and taking one leaves article 2, while
            // TotalMatching still counts all three.
            var page = client.Search<Article>().OrderBy(x => x.Price).Skip(1).Take(1).GetResult();

            Assert.Equal(new[] { 3, 2, 1 }, client.Search<Article>().OrderByDescending(x => x.Price).Ids());
            // false sorts first, so article 2 leads. Among the in-stock articles, the
            // later-published article 3 comes before article 1.
            Assert.Equal(new[] { 2, 3, 1 }, client.Search<Article>().OrderBy(x => x.InStock).ThenByDescending(x => x.Published).Ids());
            // Ratings are 4.5, none and 3. SortMissing.First puts article 2 ahead of 3 and 1, and
            // SortMissing.Last puts it after them.
            Assert.Equal(new[] { 2, 3, 1 }, client.Search<Article>().OrderBy(x => x.Rating, SortMissing.First).Ids());
            Assert.Equal(new[] { 3, 1, 2 }, client.Search<Article>().OrderBy(x => x.Rating, SortMissing.Last).Ids());
            // Title order is case-sensitive: Alpha, Gamma, then beta, because capitals sort before
            // lower-case letters.
            Assert.Equal(new[] { 1, 3, 2 }, client.Search<Article>().OrderBy(x => x.Title).Ids());
            Assert.Equal(3, page.TotalMatching);
            Assert.Equal(new[] { 2 }, page.Select(x => x.Id));
        }

        [Fact]
        public void Job09_Facets()
        {
            var client = TestServer.ClientWithArticles();

            // FilterHits narrows only the hits, to price 20; the three facets are still computed
            // over all three articles.
            var results = client.Search<Article>()
                .TermsFacetFor(x => x.Tags)
                .TermsFacetForWordsIn(x => x.Body, 2)
                .HistogramFacetFor(x => x.Price, 10)
                .FilterHits(x => x.Price.Match(20))
                .GetResult();
            var tags = results.TermsFacetFor(x => x.Tags);

            Assert.Equal(new[] { 3 }, results.Select(x => x.Id));
            // b is on articles 1 and 2 and a is on article 1. Article 3 has no tags, hence Missing
            // is 1.
            Assert.Equal(new[] { "b:2", "a:1" }, tags.Select(x => x.Term + ":" + x.Count));
            Assert.Equal(1, tags.Missing);
            // Body words are counted per document and limited to the top 2: apple appears in
            // articles 1 and 2, and red in articles 1 and 3.
            Assert.Equal(new[] { "apple:2", "red:2" }, results.TermsFacetFor(x => x.Body).Select(x => x.Term + ":" + x.Count));
            // With interval 10, prices 5, 10 and 20 fall into buckets 0, 10 and 20, one article
            // each. Bucket 30 has no entry, so the indexer gives null.
            Assert.Equal(new int?[] { 1, 1, 1, null }, new[] { 0, 10, 20, 30 }.Select(key => results.HistogramFacetFor(x => x.Price)[key]));
        }

        [Fact]
        public void Job10_Counting()
        {
            var client = TestServer.ClientWithArticles();
            // A raw count over a constant-score term filter on the unsuffixed Tags field; tag b is
            // on articles 1 and 2.
            var count = TestServer.Commands(client).Count(new SearchRequestBody { Query = new ConstantScoreQuery(new TermFilter("Tags", "b")) });
            count.Indexes.Add(client.DefaultIndex);

            // Prices above 5 are 10 and 20, so the count is 2.
            Assert.Equal(2, client.Search<Article>().Filter(x => x.Price.GreaterThan(5)).Count());
            Assert.Equal(2, count.Execute().Count);
        }

        [Fact]
        public void Job11_Projections()
        {
            var client = TestServer.ClientWithArticles();
            // Puts documents of other types into the same index for the projection and type-name
            // checks.
            client.Index(new Dog { Id = 10, Name = "Rex" }, new Cat { Id = 11, Name = "Tom" });

            // Only article 1 mentions dessert. The projection reads stored fields and replaces
            // Body with a highlighted version that uses brackets as tags.
            var projected = client.Search<Article>().For("dessert")
                .Select(x => new { x.Title, x.Tags, x.Weight, Body = x.Body.AsHighlighted(new HighlightSpec { PreTag = "[", PostTag = "]" }) })
                .GetResult().Single();
            // IncludeType adds Dog documents to the Article search, each with its own projection
            // to Summary. Cat is not included, so Tom is absent.
            var summaries = client.Search<Article>()
                .Select(x => new Summary { Name = x.Title })
                .IncludeType((Dog dog) => new Summary { Name = dog.Name })
                .GetResult();

            Assert.Equal("Alpha", projected.Title);
            Assert.Equal(new[] { "a", "b" }, projected.Tags);
            Assert.Equal(1.5f, projected.Weight);
            Assert.Equal("red apple pie, a sweet [dessert]", projected.Body);
            // Ordinal ordering puts the capitalised names before beta.
            Assert.Equal(new[] { "Alpha", "Gamma", "Rex", "beta" }, summaries.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
            // Searching the base type returns both subtypes, while searching Dog returns only the
            // dog.
            Assert.Equal(new[] { "Rex", "Tom" }, client.Search<Animal>().GetResult().Select(x => x.Name).OrderBy(x => x));
            Assert.Equal(new[] { "Rex" }, client.Search<Dog>().GetResult().Select(x => x.Name));
        }

        [Fact]
        public void Job12_BoostMatching()
        {
            var client = TestServer.ClientWithArticles();

            Assert.Equal(new[] { 2, 1 }, client.Search<Article>().For("apple").Ids());
            // Boosting price 5 by a factor of 3 lifts article 1 above article 2, which ranks first
            // without the boost.
            Assert.Equal(new[] { 1, 2 }, client.Search<Article>().For("apple").BoostMatching(x => x.Price.Match(5), 3).Ids());
        }

        [Fact]
        public void Job13_MoreLikeThis()
        {
            var client = TestServer.ClientWithArticles();
            // Shares red and apple with article 1's body.
            client.Index(new Article { Id = 4, Body = "red apple crumble" });
            var typeName = typeof(Article).FullName;
            // Raw more-like-this based on document 1, restricted to the suffixed Body field.
            // Thresholds of 1 let terms found in a single document count in this small corpus.
            var command = new MoreLikeThisCommand<Article>(TestServer.CommandContext(client), client.DefaultIndex, typeName, 1)
            {
                MinimumDocumentFrequency = 1,
                MinimumTermFrequency = 1
            };
            command.MoreLikeFields.Add("Body$$string");

            // At least half of the terms of ice cream banana must match, which only article 3
            // does.
            var likeText = client.Search<Article>().MoreLike("ice cream banana").MinimumDocumentFrequency(1).MinimumTermFrequency(1).PercentTermsToMatch(50);

            Assert.Equal(new[] { 3 }, likeText.Ids());
            // The hits leave out document 1, the source of the query, and contain only article 4.
            Assert.Equal(new[] { "4" }, command.Execute().Hits.Hits.Select(x => x.Id));
        }

        [Fact]
        public void Job14_CachedSearch()
        {
            var client = TestServer.NewClient();
            var dependencyFile = Path.GetTempFileName();
            client.Index(new Article { Id = 1 });
            // Caches the result for five minutes with no dependency, so later indexing does not
            // change what it returns.
            var cached = client.Search<Article>().StaticallyCacheFor(TimeSpan.FromMinutes(5));
            // Same duration, but the cache entry is tied to a file dependency and is dropped when
            // the file changes.
            var dependent = client.Search<Article>().Take(10).StaticallyCacheFor(TimeSpan.FromMinutes(5), new CacheDependency(dependencyFile));

            Assert.Equal(1, cached.GetResult().TotalMatching);
            Assert.Equal(1, dependent.GetResult().TotalMatching);
            client.Index(new Article { Id = 2 });
            // Changing the file invalidates only the dependent entry; cached keeps reporting 1.
            File.AppendAllText(dependencyFile, "changed");
            Assert.Equal(1, cached.GetResult().TotalMatching);
            Assert.Equal(2, client.Search<Article>().GetResult().TotalMatching);
            // File change notices arrive asynchronously, so this polls up to 50 times at 100 ms,
            // about five seconds, until the dependent search sees both articles.
            for (var wait = 0; wait < 50 && dependent.GetResult().TotalMatching == 1; wait++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(2, dependent.GetResult().TotalMatching);
        }

        [Fact]
        public void Job15_DeleteByQuery()
        {
            var client = TestServer.ClientWithArticles();
            var command = TestServer.Commands(client).DeleteByQuery();
            command.Indexes.Add(client.DefaultIndex);
            // Deletes every article tagged b, which is articles 1 and 2, and leaves article 3.
            command.Query = new ConstantScoreQuery(new TermFilter("Tags", "b"));

            Assert.True(command.Execute().Ok);
            Assert.Equal(new[] { 3 }, client.Search<Article>().Ids());
        }

        [Fact]
        public void Job16_Percolation()
        {
            var client = TestServer.NewClient();
            var context = TestServer.CommandContext(client);
            // Registers two named queries on the index, so that later writes can be checked
            // against them.
            new RegisterPercolatorCommand(context, client.DefaultIndex, "apples", new QueryStringQuery("apple")).Execute();
            new RegisterPercolatorCommand(context, client.DefaultIndex, "bananas", new QueryStringQuery("banana")).Execute();

            // Percolate set to * checks the new document against every registered query and
            // returns the names that match; only apples matches.
            var matches = client.Index(new Article { Id = 1, Body = "an apple a day" }, command => command.Percolate = "*").Matches;

            Assert.Equal(new[] { "apples" }, matches);
        }

        [Fact]
        public void Job17_Conventions()
        {
            var client = TestServer.NewClient();
            // Wraps the existing id convention so that an Animal's Name becomes its id.
            // Get<Note>(1) below shows that other objects keep the id from the wrapped convention.
            client.Conventions.IdConvention = new CompositeIdConvention(client.Conventions.IdConvention, x => x is Animal ? ((Animal)x).Name : null);
            // Every subtype of Animal is indexed under Animal's type name, so the dog comes back
            // with that type and Get<Animal> finds it.
            client.Conventions.TypeNameConvention = new SameNameForAllSubTypesConvention(typeof(Animal), client.Conventions.TypeNameConvention);
            // Sets conventions for Note's Text: markup is stripped and the value is upper-cased
            // before serializing, so the italic shout reads back as SHOUT.
            var notes = new TypeConventionBuilder(client.Conventions.ContractResolver, typeof(Note));
            new FieldConventionBuilder<string>(notes, property => property.UnderlyingName == "Text").StripHtml().ConvertBeforeSerializing(x => x.ToUpperInvariant());

            var dog = client.Index(new Dog { Id = 1, Name = "rex" });
            // Html loses its tags through the attribute on Note, giving Hello you.
            client.Index(new Note { Id = 1, Html = "<p>Hello <b>you</b></p>", Text = "<i>shout</i>" });
            var note = client.Get<Note>(1);

            Assert.Equal(new[] { "rex", typeof(Animal).FullName }, new[] { dog.Id, dog.Type });
            Assert.Equal("rex", client.Get<Animal>("rex").Name);
            Assert.Equal("Hello you", note.Html);
            Assert.Equal("SHOUT", note.Text);
        }
    }
}
