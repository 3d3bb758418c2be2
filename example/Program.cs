/*
 * Shows the client end to end: it builds a Client from config, indexes four books, runs a search
 * for "winter" limited to books after 1950 with a facet on genres, and prints the hits and each
 * genre's count.
 */
using System;
using System.Collections.Generic;
using Jalrelix;

namespace Example
{
    /// <summary>
    /// With the default conventions, Id becomes the document id (1 gives "1"), and the type name is
    /// "Example.Book".
    /// </summary>
    public class Book
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Year { get; set; }
        public List<string> Genres { get; set; }
    }

    /// <summary>
    /// Indexes a few books with a client set up from App.config, then prints the hits of a
    /// filtered search and the counts of its genre facet.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var client = Client.CreateFromConfig();
            client.Index(
                new Book { Id = 1, Title = "The Long Winter", Year = 1940, Genres = new List<string> { "novel", "children" } },
                new Book { Id = 2, Title = "Winter Tales", Year = 1988, Genres = new List<string> { "stories" } },
                new Book { Id = 3, Title = "A Winter Garden", Year = 2004, Genres = new List<string> { "novel" } },
                new Book { Id = 4, Title = "Summer Light", Year = 2010, Genres = new List<string> { "novel" } });

            var results = client.Search<Book>()
                .For("winter")
                .Filter(x => x.Year.GreaterThan(1950))
                .TermsFacetFor(x => x.Genres)
                .GetResult();

            Console.WriteLine("{0} hits for \"winter\" after 1950:", results.TotalMatching);
            foreach (var book in results)
            {
                Console.WriteLine("  {0} ({1})", book.Title, book.Year);
            }

            Console.WriteLine("Genres:");
            foreach (var genre in results.TermsFacetFor(x => x.Genres))
            {
                Console.WriteLine("  {0}: {1}", genre.Term, genre.Count);
            }
        }
    }
}
