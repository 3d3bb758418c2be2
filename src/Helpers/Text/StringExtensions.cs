/*
 * Small string helpers: null-or-empty tests that wrap string.IsNullOrEmpty, an upper-case check,
 * tag removal through one shared compiled regex, joining, per-item ToString and Guid parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jalrelix.Helpers.Text
{
    public static class StringExtensions
    {
        /// <summary>
        /// Matches from a "&lt;" up to the next "&gt;", so "a &lt; b &gt; c" loses "&lt; b &gt;",
        /// and a "&lt;" with no later "&gt;" stays.
        /// </summary>
        private static readonly Regex HtmlTagRx = new Regex("<[^>]*>", RegexOptions.Compiled);

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// True for the empty string; digits, spaces and symbols never count as upper case.
        /// </summary>
        public static bool IsAllLowerCase(this string value)
        {
            return !value.Any(char.IsUpper);
        }

        /// <summary>
        /// Removes every tag, so "&lt;p&gt;Hello &lt;b&gt;you&lt;/b&gt;&lt;/p&gt;" becomes "Hello you".
        /// </summary>
        public static string StripHtml(this string value)
        {
            return HtmlTagRx.Replace(value, string.Empty);
        }

        public static string Concatenate(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }

        public static string[] ToStringArray<T>(this IEnumerable<T> values)
        {
            // ToString is called on each item, so the items must not be null.
            return values.Select(x => x.ToString()).ToArray();
        }

        public static bool TryParse(this string value, out Guid guid)
        {
            return Guid.TryParse(value, out guid);
        }
    }
}
