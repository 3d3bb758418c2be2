/*
 * Plain document classes for the tests to index, search and project. Article has one property for
 * each kind of field that the filters, sorts and facets use. Dog and Cat give a small type
 * hierarchy for the type-name and projection checks, and Note holds HTML for the markup-stripping
 * checks.
 */
using System;
using System.Collections.Generic;
using Jalrelix.Json;

namespace Jalrelix.Tests
{
    public class Article
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public List<string> Tags { get; set; }
        public int Price { get; set; }
        public double? Rating { get; set; }
        public float Weight { get; set; }
        public DateTime Published { get; set; }
        public bool InStock { get; set; }
        public GeoLocation Location { get; set; }
        public List<Item> Items { get; set; }
        /// <summary>
        /// Lets an article point at itself, which indexing must refuse as a self-referencing loop.
        /// </summary>
        public Article Related { get; set; }
    }

    public class Item
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }

    public class Animal
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Dog : Animal
    {
    }

    public class Cat : Animal
    {
    }

    public class Note
    {
        public int Id { get; set; }
        /// <summary>
        /// Markup is stripped from Html during indexing, so reading the note back returns only the
        /// text between the tags.
        /// </summary>
        [RemoveHtmlTagsWhenIndexing]
        public string Html { get; set; }
        public string Text { get; set; }
    }

    public class Summary
    {
        public string Name { get; set; }
    }
}
