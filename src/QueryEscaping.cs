/*
 * Escapes query syntax characters with backslashes and quotes the result if it contains a space or
 * is empty.
 */
using System;
using System.Text.RegularExpressions;
namespace Jalrelix
{
    public static class QueryEscaping
    {
        public static readonly Regex SpecialCharactersRx = new Regex("(\\+|\\-|\\&\\&|\\|\\||\\!|\\{|\\}|\\[|\\]|\\^|\\(|\\)|\\\"|\\~|\\:|\\;|\\\\|\\?|\\*)", RegexOptions.Compiled);

        public static string Quote(this string value)
        {
            // For example, a+b becomes a\+b. The && and || operators are matched as pairs, so a
            // lone & or | is left unchanged.
            string quotedValue = SpecialCharactersRx.Replace(value, "\\$1");
            if (quotedValue.IndexOf(' ') != -1 || quotedValue == "")
                quotedValue = String.Format("\"{0}\"", quotedValue);

            return quotedValue;
        }
    }
}
