// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    /// <summary>A parsed query_string query: terms, phrases, wildcards, fields, boosts and boolean operators.</summary>
    internal class QueryString
    {
        const int Should = 0, Must = 1, MustNot = 2;

        /// <summary>A node: a term (Words or Pattern), a phrase, or a group of clauses.</summary>
        class Node
        {
            public string Field;
            public List<string> Words;
            public Regex Pattern;
            public bool All, Phrase;
            public double Boost = 1;
            public List<KeyValuePair<int, Node>> Clauses;
        }

        readonly Node root;
        readonly List<KeyValuePair<string, double>> fields = new List<KeyValuePair<string, double>>();
        readonly double boost;
        string s;
        int pos;

        public QueryString(JObject body)
        {
            s = Fields.Text(body["query"]);
            boost = Fields.Dbl(body["boost"], 1);
            var list = body["fields"] as JArray;
            if (list != null && list.Count > 0)
            {
                foreach (var f in list.Select(Fields.Text)) fields.Add(FieldBoost(f));
            }
            else
            {
                fields.Add(new KeyValuePair<string, double>(Fields.Text(body["default_field"] ?? "_all"), 1));
            }
            root = ParseGroup(false);
        }

        static KeyValuePair<string, double> FieldBoost(string f)
        {
            int caret = f.LastIndexOf('^');
            double b;
            if (caret > 0 && double.TryParse(f.Substring(caret + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out b))
            {
                return new KeyValuePair<string, double>(f.Substring(0, caret), b);
            }
            return new KeyValuePair<string, double>(f, 1);
        }

        /// <summary>Scores a document, or null when it does not match.</summary>
        public double? Score(JObject doc)
        {
            var score = Eval(root, doc, fields);
            return score == null ? (double?)null : score.Value * boost;
        }

        /// <summary>Adds the query's words and wildcard patterns (for highlighting).</summary>
        public void Collect(HashSet<string> words, List<Regex> patterns)
        {
            Collect(root, words, patterns);
        }

        static void Collect(Node n, HashSet<string> words, List<Regex> patterns)
        {
            if (n.Words != null) words.UnionWith(n.Words);
            if (n.Pattern != null) patterns.Add(n.Pattern);
            if (n.Clauses != null)
            {
                foreach (var c in n.Clauses.Where(c => c.Key != MustNot)) Collect(c.Value, words, patterns);
            }
        }

        double? Eval(Node n, JObject doc, List<KeyValuePair<string, double>> targets)
        {
            if (n.Field != null)
            {
                targets = new List<KeyValuePair<string, double>> { new KeyValuePair<string, double>(n.Field == "*" ? "_all" : n.Field, 1) };
            }
            if (n.All) return n.Boost;
            double score = 0;
            if (n.Clauses != null)
            {
                bool hasMust = false, hasShould = false, anyShould = false;
                foreach (var c in n.Clauses)
                {
                    var sc = Eval(c.Value, doc, targets);
                    if (c.Key == MustNot)
                    {
                        if (sc != null) return null;
                    }
                    else if (c.Key == Must)
                    {
                        if (sc == null) return null;
                        hasMust = true;
                        score += sc.Value;
                    }
                    else
                    {
                        hasShould = true;
                        if (sc != null) { anyShould = true; score += sc.Value; }
                    }
                }
                if (n.Clauses.Count == 0 || (!hasMust && hasShould && !anyShould)) return null;
                if (!hasMust && !hasShould) score = 1;
                return score * n.Boost;
            }
            foreach (var target in targets)
            {
                var terms = Fields.Terms(doc, target.Key);
                int count = 0;
                if (n.Phrase)
                {
                    for (int i = 0; i + n.Words.Count <= terms.Count; i++)
                    {
                        if (n.Words.Count > 0 && !n.Words.Where((w, k) => terms[i + k] != w).Any()) count++;
                    }
                }
                else if (n.Pattern != null) count = terms.Count(n.Pattern.IsMatch);
                else count = terms.Count(n.Words.Contains);
                // Each target field adds its match count times its field boost. This is a plain
                // count in this stub, unlike Elasticsearch, which scores with Lucene's similarity
                // (term frequency, inverse document frequency and length norms).
                score += count * target.Value;
            }
            return score > 0 ? score * n.Boost : (double?)null;
        }

        bool AtWord(string word)
        {
            int end = pos + word.Length;
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
            if (end < s.Length && !char.IsWhiteSpace(s[end]) && s[end] != '(' && word[0] != '&' && word[0] != '|') return false;
            pos = end;
            return true;
        }

        Node ParseGroup(bool inParens)
        {
            var group = new Node { Clauses = new List<KeyValuePair<int, Node>>() };
            bool and = false;
            while (true)
            {
                while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
                if (pos >= s.Length) break;
                if (s[pos] == ')')
                {
                    pos++;
                    if (inParens) break;
                    continue;
                }
                if (AtWord("AND") || AtWord("&&")) { and = true; continue; }
                if (AtWord("OR") || AtWord("||")) { and = false; continue; }
                int mod = Should;
                if (AtWord("NOT")) mod = MustNot;
                else if (s[pos] == '+') { mod = Must; pos++; }
                else if (s[pos] == '-' || s[pos] == '!') { mod = MustNot; pos++; }
                var node = ParsePrimary(null);
                if (node == null) continue;
                int occur = mod != Should ? mod : and ? Must : Should;
                int last = group.Clauses.Count - 1;
                if (and && last >= 0 && group.Clauses[last].Key == Should)
                {
                    group.Clauses[last] = new KeyValuePair<int, Node>(Must, group.Clauses[last].Value);
                }
                group.Clauses.Add(new KeyValuePair<int, Node>(occur, node));
                and = false;
            }
            return group;
        }

        Node ParsePrimary(string field)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            if (pos >= s.Length) return null;
            Node node;
            if (s[pos] == '(')
            {
                pos++;
                node = ParseGroup(true);
            }
            else if (s[pos] == '"')
            {
                var text = new StringBuilder();
                for (pos++; pos < s.Length && s[pos] != '"'; pos++)
                {
                    if (s[pos] == '\\' && pos + 1 < s.Length) pos++;
                    text.Append(s[pos]);
                }
                pos++;
                node = new Node { Phrase = true, Words = Fields.Words(text.ToString()) };
            }
            else
            {
                var text = new StringBuilder();
                var pattern = new StringBuilder("^");
                bool wild = false;
                for (; pos < s.Length; pos++)
                {
                    char c = s[pos];
                    if (c == '\\' && pos + 1 < s.Length)
                    {
                        c = s[++pos];
                        text.Append(c);
                        pattern.Append(Regex.Escape(char.ToLowerInvariant(c).ToString()));
                        continue;
                    }
                    if (char.IsWhiteSpace(c) || "():^~\"".IndexOf(c) >= 0) break;
                    text.Append(c);
                    wild |= c == '*' || c == '?';
                    pattern.Append(c == '*' ? ".*" : c == '?' ? "." : Regex.Escape(char.ToLowerInvariant(c).ToString()));
                }
                if (text.Length == 0)
                {
                    pos++;
                    return null;
                }
                if (pos < s.Length && s[pos] == ':')
                {
                    pos++;
                    return ParsePrimary(text.ToString());
                }
                if (wild && text.ToString() == "*") node = new Node { All = true };
                else if (wild) node = new Node { Pattern = new Regex(pattern.Append("$").ToString()) };
                else node = new Node { Words = Fields.Words(text.ToString()) };
            }
            // The ~ suffix and its number are skipped, so fuzzy and proximity searches act as
            // exact ones in this stub, unlike Lucene's query string syntax, where they give
            // edit-distance and slop matching.
            if (pos < s.Length && s[pos] == '~')
            {
                for (pos++; pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.'); pos++) { }
            }
            if (pos < s.Length && s[pos] == '^')
            {
                int start = ++pos;
                while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.')) pos++;
                double b;
                if (double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out b)) node.Boost = b;
            }
            node.Field = field;
            if (node.Words != null && node.Words.Count == 0) return null;
            if (node.All && field != null && field != "*") node = new Node { Field = field, Pattern = new Regex("^.*$"), Boost = node.Boost };
            return node;
        }
    }
}
