// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    /// <summary>Runs a search body over a corpus: matching, post-filter, sort, paging, fields, facets and highlight.</summary>
    internal static class Search
    {
        static readonly Regex WordSpan = new Regex(@"[\p{L}\p{Nd}]+");

        class Hit
        {
            public Doc Doc;
            public double Score;
            public JToken[] Keys;
        }

        public static JObject Shards()
        {
            // The shard counts are fixed at one successful shard in this stub, whereas
            // Elasticsearch reports the shards actually searched for the request.
            return new JObject { { "total", 1 }, { "successful", 1 }, { "failed", 0 } };
        }

        /// <summary>Searches the corpus (skipping <paramref name="exclude"/>) and builds the search answer.</summary>
        public static JObject Run(Store store, List<Doc> corpus, JObject body, bool countOnly, Doc exclude)
        {
            var m = new Matcher(store, corpus);
            var query = body["query"];
            var minScore = body["min_score"];
            var matched = new List<Hit>();
            foreach (var d in corpus)
            {
                var score = d == exclude ? null : m.Score(query, d);
                if (score != null && (minScore == null || score >= Fields.Dbl(minScore, 0))) matched.Add(new Hit { Doc = d, Score = score.Value });
            }
            var filter = body["filter"];
            var hits = filter == null || filter.Type == JTokenType.Null ? matched : matched.Where(h => m.Filter(filter, h.Doc)).ToList();
            Sort(hits, body["sort"]);
            int from = Math.Max(0, Fields.Int(body["from"], 0)), size = Math.Min(Math.Max(0, Fields.Int(body["size"], 10)), 10000);
            var list = new JArray();
            var highlight = body["highlight"] as JObject;
            var words = new HashSet<string>();
            var patterns = new List<Regex>();
            if (highlight != null) m.CollectTerms(query, words, patterns);
            foreach (var h in countOnly ? new List<Hit>() : hits.Skip(from).Take(size))
            {
                var o = new JObject { { "_index", h.Doc.Index }, { "_type", h.Doc.Type }, { "_id", h.Doc.Id }, { "_score", h.Score } };
                var fields = body["fields"];
                if (fields == null) o["_source"] = new JRaw(h.Doc.Raw);
                else o["fields"] = SelectFields(h.Doc, Matcher.Items(fields).Select(Fields.Text));
                if (highlight != null)
                {
                    var hl = Highlight(highlight, h.Doc, words, patterns);
                    if (hl.Count > 0) o["highlight"] = hl;
                }
                list.Add(o);
            }
            // took is always 1 in this stub, unlike Elasticsearch, which reports the milliseconds
            // the search took.
            var result = new JObject
            {
                { "took", 1 }, { "timed_out", false }, { "_shards", Shards() },
                { "hits", new JObject { { "total", hits.Count }, { "max_score", hits.Count == 0 ? null : (double?)hits.Max(h => h.Score) }, { "hits", list } } }
            };
            var facets = body["facets"] as JObject;
            if (facets != null && facets.Count > 0) result["facets"] = Facets(m, facets, matched.Select(h => h.Doc).ToList());
            return result;
        }

        /// <summary>Picks the requested fields of a document, keyed by the requested names; arrays stay arrays, scalars stay scalars.</summary>
        public static JObject SelectFields(Doc d, IEnumerable<string> names)
        {
            var o = new JObject();
            foreach (var name in names)
            {
                bool arr;
                var values = Fields.Resolve(d.Source, name, out arr);
                if (values.Count == 0 && !arr)
                {
                    values = Fields.Values(d.Source, name);
                    arr = values.Count > 1;
                }
                if (values.Count == 0 && !arr) continue;
                o[name] = arr || name == Fields.TypesKey ? new JArray(values) : values[0].DeepClone();
            }
            return o;
        }

        static void Sort(List<Hit> hits, JToken sort)
        {
            var keys = new List<Tuple<string, bool, bool>>();
            foreach (var item in Matcher.Items(sort))
            {
                foreach (var p in ((JObject)item).Properties())
                {
                    var spec = (JObject)p.Value;
                    keys.Add(Tuple.Create(p.Name, Fields.Text(spec["order"]) == "desc", Fields.Text(spec["missing"]) == "_first"));
                }
            }
            if (keys.Count == 0) keys.Add(Tuple.Create("_score", true, false));
            foreach (var h in hits)
            {
                h.Keys = keys.Select(k =>
                {
                    if (k.Item1 == "_score") return new JValue(h.Score);
                    var values = Fields.Values(h.Doc.Source, k.Item1).Where(v => v is JValue).ToList();
                    if (values.Count == 0) return null;
                    return values.Aggregate((a, b) => (Fields.Compare(a, b) > 0) == k.Item2 ? a : b);
                }).ToArray();
            }
            hits.Sort((a, b) =>
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    JToken x = a.Keys[i], y = b.Keys[i];
                    if (x == null || y == null)
                    {
                        if (x == y) continue;
                        return (x == null) == keys[i].Item3 ? -1 : 1;
                    }
                    int c = Fields.Compare(x, y);
                    if (c != 0) return keys[i].Item2 ? -c : c;
                }
                return a.Doc.Seq.CompareTo(b.Doc.Seq);
            });
        }

        static JObject Facets(Matcher m, JObject request, List<Doc> matched)
        {
            var result = new JObject();
            foreach (var p in request.Properties())
            {
                var def = p.Value as JObject ?? new JObject();
                // Only terms and histogram facets are handled, and any other type gives a 400
                // error in this stub, whereas Elasticsearch also supports facets such as range,
                // statistical, date_histogram, query and filter.
                if (def["terms"] is JObject) result[p.Name] = TermsFacet((JObject)def["terms"], matched);
                else if (def["histogram"] is JObject) result[p.Name] = Histogram((JObject)def["histogram"], matched);
                else throw new ApiException(400, "SearchPhaseExecutionException[Facet [" + p.Name + "]: facet type not supported]");
            }
            return result;
        }

        static JObject TermsFacet(JObject body, List<Doc> docs)
        {
            var fields = Matcher.Items(body["field"] ?? body["fields"]).Select(Fields.Text).ToList();
            var counts = new Dictionary<string, int>();
            var terms = new Dictionary<string, JToken>();
            int missing = 0, total = 0;
            foreach (var d in docs)
            {
                var values = fields.SelectMany(f => Fields.Values(d.Source, f)).Where(v => v is JValue).ToList();
                if (values.Count == 0) missing++;
                var seen = new HashSet<string>();
                foreach (var v in values)
                {
                    double n;
                    var key = Fields.IsNumber(v) && Fields.ToDouble(v, out n) ? "n" + n.ToString("R") : "s" + Fields.Text(v);
                    if (!seen.Add(key)) continue;
                    int c;
                    counts.TryGetValue(key, out c);
                    counts[key] = c + 1;
                    if (c == 0) terms[key] = v;
                    total++;
                }
            }
            var entries = counts.Keys.ToList();
            entries.Sort((a, b) => counts[a] != counts[b] ? counts[b].CompareTo(counts[a]) : Fields.Compare(terms[a], terms[b]));
            int size = Fields.Int(body["size"], 10);
            var top = entries.Take(size > 0 ? size : int.MaxValue).ToList();
            return new JObject
            {
                { "_type", "terms" }, { "missing", missing }, { "total", total }, { "other", total - top.Sum(k => counts[k]) },
                { "terms", new JArray(top.Select(k => new JObject { { "term", terms[k].DeepClone() }, { "count", counts[k] } })) }
            };
        }

        static JObject Histogram(JObject body, List<Doc> docs)
        {
            var field = Fields.Text(body["field"]);
            double interval = Fields.Dbl(body["interval"], 0);
            if (interval <= 0) throw new ApiException(400, "SearchPhaseExecutionException[histogram facet requires an interval > 0]");
            var counts = new SortedDictionary<long, int>();
            foreach (var v in docs.SelectMany(d => Fields.Values(d.Source, field)))
            {
                double x;
                if (!Fields.ToDouble(v, out x)) continue;
                long key = (long)(Math.Floor(x / interval) * interval);
                int c;
                counts.TryGetValue(key, out c);
                counts[key] = c + 1;
            }
            // Each entry also carries Key and Value copies of key and count, which Elasticsearch's
            // histogram facet does not return.
            var entries = new JArray(counts.Select(e => new JObject { { "key", e.Key }, { "count", e.Value }, { "Key", e.Key }, { "Value", e.Value } }));
            return new JObject { { "_type", "histogram" }, { "entries", entries } };
        }

        static string Tag(JToken t, string def)
        {
            var first = Matcher.Items(t).FirstOrDefault();
            return first == null ? def : Fields.Text(first);
        }

        static JObject Highlight(JObject spec, Doc d, HashSet<string> words, List<Regex> patterns)
        {
            var result = new JObject();
            foreach (var fs in (spec["fields"] as JObject ?? new JObject()).Properties())
            {
                var opts = fs.Value as JObject ?? new JObject();
                string pre = Tag(opts["pre_tags"] ?? spec["pre_tags"], "<em>"), post = Tag(opts["post_tags"] ?? spec["post_tags"], "</em>");
                int count = Fields.Int(opts["number_of_fragments"] ?? spec["number_of_fragments"], 5);
                int size = Math.Max(1, Fields.Int(opts["fragment_size"] ?? spec["fragment_size"], 100));
                string variant;
                bool arr;
                var fragments = new JArray();
                foreach (var v in Fields.Base(d.Source, fs.Name, out variant, out arr).OfType<JValue>())
                {
                    var text = Fields.Text(v);
                    var spans = WordSpan.Matches(text).Cast<Match>().Where(x =>
                    {
                        var w = x.Value.ToLowerInvariant();
                        return words.Contains(w) || patterns.Any(p => p.IsMatch(w));
                    }).ToList();
                    if (spans.Count == 0) continue;
                    if (count == 0)
                    {
                        fragments.Add(Wrap(text, 0, text.Length, spans, pre, post));
                        continue;
                    }
                    for (int i = 0, previous = 0; i < spans.Count && fragments.Count < count;)
                    {
                        var first = spans[i];
                        int start = Math.Max(0, first.Index - Math.Max(0, (size - first.Length) / 2));
                        int end = Math.Min(text.Length, start + Math.Max(size, first.Length));
                        start = Math.Max(previous, Math.Min(start, end - size));
                        while (start > 0 && start < first.Index && !char.IsWhiteSpace(text[start - 1])) start++;
                        while (end < text.Length && end > first.Index + first.Length && !char.IsWhiteSpace(text[end])) end--;
                        var inside = spans.Skip(i).TakeWhile(x => x.Index + x.Length <= end).ToList();
                        fragments.Add(Wrap(text, start, end, inside, pre, post).Trim());
                        i += inside.Count;
                        previous = end;
                    }
                }
                if (fragments.Count > 0) result[fs.Name] = fragments;
            }
            return result;
        }

        static string Wrap(string text, int start, int end, List<Match> spans, string pre, string post)
        {
            var sb = new StringBuilder();
            int pos = start;
            foreach (var s in spans)
            {
                sb.Append(text, pos, s.Index - pos).Append(pre).Append(s.Value).Append(post);
                pos = s.Index + s.Length;
            }
            return sb.Append(text, pos, end - pos).ToString();
        }
    }
}
