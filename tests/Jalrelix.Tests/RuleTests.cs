/*
 * Checks rules that apply before anything reaches the server. Filter lambdas and search chains are
 * turned into request JSON and compared as exact strings. Misused search calls and invalid names
 * must throw, and a document that contains itself must be refused. The client points at port 1,
 * and no check relies on a response.
 */
using System;
using Jalrelix.Api;
using Jalrelix.Api.Ids;
using Jalrelix.Json;
using Xunit;

namespace Jalrelix.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the JSON that searches and filters become, and what the client
    /// refuses before it sends anything.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Supplies the conventions and serializer setup; its url and index are never reached by
        /// these checks.
        /// </summary>
        private readonly Client client = new Client("http://localhost:1/", "unused");

        /// <summary>
        /// Uses the same contract resolver and customization as the client, so suffixed field names
        /// appear as the server would receive them.
        /// </summary>
        private string Json(object value)
        {
            return Serializer.Serialize(TestServer.CreateSerializer(client), value);
        }

        /// <summary>
        /// Applies the search's pending actions to an empty context and returns the request body as
        /// JSON, without executing the search.
        /// </summary>
        private string BodyJson(ISearch search)
        {
            var context = new SearchContext();
            search.ApplyActions(context);
            return Json(context.RequestBody);
        }

        [Fact]
        public void FilterLambdaBecomesTheFilterItDescribes()
        {
            // GreaterThan(5) becomes a range from 5 up to int.MaxValue with the lower bound
            // excluded. MatchCaseInsensitive lowercases AbC to abc against the lowercase subfield.
            // The operators & and | become and and or, and ! becomes not.
            var filter = new FilterExpressionParser(client.Conventions).GetFilter<Article>(
                x => x.Price.GreaterThan(5) & (x.Title.MatchCaseInsensitive("AbC") | !x.Tags.Match("a")));

            Assert.Equal(
                "{\"and\":{\"filters\":[{\"range\":{\"Price$$number\":{\"from\":5,\"to\":2147483647,\"include_lower\":false,\"include_upper\":true}}},"
                + "{\"or\":{\"filters\":[{\"term\":{\"Title$$string.lowercase\":\"abc\"}},{\"not\":{\"filter\":{\"term\":{\"Tags\":\"a\"}}}}]}}]}}",
                Json(filter));
        }

        [Fact]
        public void FilterWrapsTheQueryOrNarrowsTheFilterOfAFilterableOne()
        {
            // After For, a filter wraps the query in filtered. With no query, two Filter calls
            // join into one and inside constant_score.
            var afterFor = client.Search<Article>().For("apple").Filter(x => x.Tags.Match("a"));
            var twice = client.Search<Article>().Filter(x => x.Tags.Match("a")).Filter(x => x.InStock.Match(true));

            Assert.Equal(
                "{\"query\":{\"filtered\":{\"query\":{\"query_string\":{\"query\":\"apple\"}},\"filter\":{\"term\":{\"Tags\":\"a\"}}}}}",
                BodyJson(afterFor));
            Assert.Equal(
                "{\"query\":{\"constant_score\":{\"filter\":{\"and\":{\"filters\":[{\"term\":{\"Tags\":\"a\"}},{\"term\":{\"InStock$$bool\":true}}]}}}}}",
                BodyJson(twice));
        }

        [Fact]
        public void MisusedSearchesAreRefused()
        {
            // Take above 100 is out of range, and OrFilter needs a preceding Filter even after
            // For. A DateTime field cannot serve as a free-text field, and a histogram needs a
            // numeric field with a non-zero interval. SortMissing is refused on a string field.
            Assert.Throws<ArgumentOutOfRangeException>(() => BodyJson(client.Search<Article>().Take(101)));
            Assert.Throws<InvalidSearchRequestException>(() => BodyJson(client.Search<Article>().OrFilter(x => x.Price.Match(1))));
            Assert.Throws<InvalidSearchRequestException>(() => BodyJson(client.Search<Article>().For("apple").OrFilter(x => x.Price.Match(1))));
            Assert.Throws<InvalidSearchRequestException>(() => client.Search<Article>().For("apple").InField(x => x.Published));
            Assert.Throws<NotSupportedException>(() => client.Search<Article>().HistogramFacetFor(x => x.Title, 10));
            Assert.Throws<NotSupportedException>(() => client.Search<Article>().HistogramFacetFor(x => x.Price, 0));
            Assert.Throws<NotSupportedException>(() => client.Search<Article>().OrderBy(x => x.Title, SortMissing.First));
        }

        [Fact]
        public void NamesAreValidatedConvertedAndCompared()
        {
            var commands = TestServer.Commands(client);

            // A space, a slash or null makes a name invalid, and create and delete need lower-case
            // index names. Names compare by value, nulls included. A DateTime converts to a
            // compact timestamp string with seven fractional digits.
            Assert.Throws<InvalidDocumentIdException>(() => (DocumentId)"two words");
            Assert.Throws<InvalidIndexIdException>(() => (IndexName)"no/slash");
            Assert.Throws<InvalidTypeIdException>(() => (TypeName)(string)null);
            Assert.Throws<ArgumentException>(() => commands.CreateIndex("Upper"));
            Assert.Throws<ArgumentException>(() => commands.DeleteIndex("Upper"));
            Assert.Equal(new object[] { (DocumentId)"same", (IndexName)"same", (TypeName)"same" }, new object[] { (DocumentId)"same", (IndexName)"same", (TypeName)"same" });
            Assert.Equal((DocumentId)(string)null, (DocumentId)(string)null);
            Assert.Equal(new[] { "20120101T000000.0000000", "20120101T000000.0000000" }, new string[] { (DocumentId)new DateTime(2012, 1, 1), (TypeName)new DateTime(2012, 1, 1) });
        }

        [Fact]
        public void DocumentThatRefersToItselfIsRefused()
        {
            // Related pointing back at the article would make serialization loop forever, and the
            // exception message names that property.
            var article = new Article { Id = 1 };
            article.Related = article;

            var exception = Assert.Throws<SelfReferencingLoopException>(() => client.Index(article));

            Assert.Contains("Related", exception.Message);
        }
    }
}
