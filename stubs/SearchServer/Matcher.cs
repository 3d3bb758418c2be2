// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    /// <summary>Evaluates queries (with scores) and filters against documents of one searched corpus.</summary>
    internal class Matcher
    {
        static readonly HashSet<string> Ignored = new HashSet<string> { "_name", "_cache", "_cache_key", "boost" };
        static readonly HashSet<string> NotKinds = new HashSet<string>(Ignored) { Fields.TypesKey };
        static readonly HashSet<string> GeoOptions = new HashSet<string> { "distance", "from", "to", Fields.TypesKey };
        static readonly Regex CountScript = new Regex(@"^\s*doc\[\s*['""]([^'""]+)['""]\s*\]\.values\.length\s*==\s*(\d+)\s*;?\s*$");

        readonly Store store;
        readonly List<Doc> corpus;
        readonly Dictionary<JToken, object> cache = new Dictionary<JToken, object>();
        readonly Dictionary<string, HashSet<string>> docTerms = new Dictionary<string, HashSet<string>>();

        public Matcher(Store store, List<Doc> corpus)
        {
            this.store = store;
            this.corpus = corpus;
        }

        /// <summary>The first meaningful property of a query or filter object: its kind or its field.</summary>
        static JProperty Head(JToken t, HashSet<string> skip)
        {
            var o = t as JObject;
            return o == null ? null : o.Properties().FirstOrDefault(p => !skip.Contains(p.Name));
        }

        static double Boost(JToken body)
        {
            var o = body as JObject;
            return o == null ? 1 : Fields.Dbl(o["boost"], 1);
        }

        static ApiException Unsupported(string what, string name)
        {
            return new ApiException(400, "SearchPhaseExecutionException[QueryParsingException[No " + what + " registered for [" + name + "]]]");
        }

        /// <summary>Scores a document against a query, or null when it does not match. A null or empty query matches all.</summary>
        public double? Score(JToken q, Doc d)
        {
            var main = Head(q, NotKinds);
            if (main == null) return 1;
            var body = main.Value as JObject ?? new JObject();
            // Only these query kinds are handled; other kinds that Elasticsearch registers, such
            // as bool or match_all, get this stub's 400 error instead.
            switch (main.Name)
            {
                case "query_string":
                    return Cached(body, () => new QueryString(body)).Score(d.Source);
                case "more_like_this":
                    return MoreLikeThis(body, d);
                case "custom_filters_score":
                    return CustomFiltersScore(body, d);
                case "terms":
                    var tp = Head(body, new HashSet<string>(Ignored) { "minimum_match" });
                    if (tp == null) return null;
                    var vals = Fields.Values(d.Source, tp.Name);
                    int hits = Items(tp.Value).Count(w => vals.Any(v => Fields.Compare(v, w) == 0));
                    int min = Math.Max(1, Fields.Int(body["minimum_match"], 1));
                    // The score is the count of listed values found times the boost, not
                    // Elasticsearch's relevance score.
                    return hits >= min ? hits * Boost(body) : (double?)null;
                case "prefix":
                case "wildcard":
                    var fp = Head(body, Ignored);
                    if (fp == null) return null;
                    var inner = fp.Value as JObject;
                    var value = inner == null ? fp.Value : inner["value"];
                    return FieldTest(main.Name, fp.Name, value, d) ? Boost(inner) * Boost(body) : (double?)null;
                case "boosting":
                    var positive = Score(body["positive"], d);
                    if (positive != null && Score(body["negative"], d) != null) positive *= Fields.Dbl(body["negative_boost"], 1);
                    return positive;
                case "has_child":
                    return HasChild(body, d) ? Boost(body) : (double?)null;
                case "filtered":
                    var fs = Score(body["query"], d);
                    return fs != null && Filter(body["filter"], d) ? fs : null;
                case "constant_score":
                    bool ok = body["filter"] != null ? Filter(body["filter"], d) : Score(body["query"], d) != null;
                    return ok ? Boost(body) : (double?)null;
                default:
                    throw Unsupported("query", main.Name);
            }
        }

        T Cached<T>(JToken key, Func<T> make) where T : class
        {
            object value;
            if (!cache.TryGetValue(key, out value)) cache[key] = value = make();
            return (T)value;
        }

        /// <summary>The items of an array, a single value as one item, nothing for null.</summary>
        internal static IEnumerable<JToken> Items(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return new JToken[0];
            return t is JArray ? (IEnumerable<JToken>)t : new[] { t };
        }

        double? CustomFiltersScore(JObject body, Doc d)
        {
            var score = Score(body["query"], d);
            if (score == null) return null;
            var boosts = Items(body["filters"]).Where(f => Filter(f["filter"], d)).Select(f => Fields.Dbl(f["boost"], 1)).ToList();
            if (boosts.Count == 0) return score;
            double factor;
            // The modes "min" and "multiply", which Elasticsearch's custom_filters_score offers,
            // fall back here to the first matching boost.
            switch (Fields.Text(body["score_mode"] ?? "first"))
            {
                case "max": factor = boosts.Max(); break;
                case "total": factor = boosts.Sum(); break;
                case "avg": factor = boosts.Average(); break;
                default: factor = boosts[0]; break;
            }
            return score * factor;
        }

        /// <summary>term, prefix and wildcard on whole values (or variant values) of a field.</summary>
        bool FieldTest(string kind, string field, JToken value, Doc d)
        {
            var vals = Fields.Values(d.Source, field);
            if (kind == "term") return vals.Any(v => Fields.Compare(v, value) == 0);
            var text = Fields.Text(value);
            if (kind == "prefix") return vals.Any(v => Fields.Text(v).StartsWith(text, StringComparison.Ordinal));
            var re = Cached(value, () => new Regex("^" + Regex.Escape(text).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.Singleline));
            return vals.Any(v => re.IsMatch(Fields.Text(v)));
        }

        bool HasChild(JObject body, Doc d)
        {
            var type = Fields.Text(body["type"]);
            IndexData data;
            if (!store.Indexes.TryGetValue(d.Index, out data)) return false;
            return data.Docs.Values.Any(c => c.Type == type && c.Parent == d.Id
                && (body["filter"] != null ? Filter(body["filter"], c) : Score(body["query"], c) != null));
        }

        /// <summary>Tests a filter. A null or empty filter matches all.</summary>
        public bool Filter(JToken f, Doc d)
        {
            var main = Head(f, NotKinds);
            if (main == null) return true;
            var body = main.Value;
            var o = body as JObject ?? new JObject();
            switch (main.Name)
            {
                case "term":
                case "prefix":
                    var fp = Head(o, Ignored);
                    return fp != null && FieldTest(main.Name, fp.Name, fp.Value, d);
                case "range":
                    var rp = Head(o, Ignored);
                    return rp != null && Range(Fields.Values(d.Source, rp.Name), rp.Value as JObject ?? new JObject());
                case "exists":
                    return Fields.Values(d.Source, Fields.Text(o["field"])).Count > 0;
                case "and":
                    return Items(body is JArray ? body : o["filters"]).All(x => Filter(x, d));
                case "or":
                    return Items(body is JArray ? body : o["filters"]).Any(x => Filter(x, d));
                case "not":
                    return !Filter(o["filter"] ?? body, d);
                case "ids":
                    var types = Items(o["type"]).Select(Fields.Text).ToList();
                    return (types.Count == 0 || types.Contains(d.Type)) && Items(o["values"]).Any(v => Fields.Text(v) == d.Id);
                case "has_child":
                    return HasChild(o, d);
                case "script":
                    return Script(Fields.Text(o["script"]), d);
                case "geo_distance":
                case "geo_distance_range":
                case "geo_polygon":
                    return Geo(main.Name, o, d);
                default:
                    throw Unsupported("filter", main.Name);
            }
        }

        static bool Range(List<JToken> vals, JObject r)
        {
            JToken from = r["from"], to = r["to"];
            bool incLower = Fields.Bool(r["include_lower"], true), incUpper = Fields.Bool(r["include_upper"], true);
            return vals.Any(v =>
            {
                int lo = from == null || from.Type == JTokenType.Null ? 1 : Fields.Compare(v, from);
                int hi = to == null || to.Type == JTokenType.Null ? -1 : Fields.Compare(v, to);
                return (incLower ? lo >= 0 : lo > 0) && (incUpper ? hi <= 0 : hi < 0);
            });
        }

        static bool Script(string script, Doc d)
        {
            var m = CountScript.Match(script);
            // Only a script of the form doc['field'].values.length == N is understood;
            // Elasticsearch would run other scripts, and here they give a 400 error.
            if (!m.Success) throw new ApiException(400, "SearchPhaseExecutionException[unsupported script [" + script + "]]");
            return Fields.Values(d.Source, m.Groups[1].Value).Count == int.Parse(m.Groups[2].Value);
        }

        static bool Geo(string kind, JObject o, Doc d)
        {
            var fp = Head(o, GeoOptions);
            if (fp == null) return false;
            double lat, lon, plat, plon;
            var points = new List<double[]>();
            foreach (var v in Fields.Values(d.Source, fp.Name))
            {
                if (Fields.TryPoint(v, out lat, out lon)) points.Add(new[] { lat, lon });
            }
            if (kind == "geo_polygon")
            {
                var poly = Items(fp.Value["points"]).Select(p => Fields.TryPoint(p, out plat, out plon) ? new[] { plat, plon } : null)
                    .Where(p => p != null).ToList();
                return points.Any(p => InPolygon(p, poly));
            }
            if (!Fields.TryPoint(fp.Value, out plat, out plon)) return false;
            if (kind == "geo_distance")
            {
                double max = Fields.ParseKm(o["distance"]);
                return points.Any(p => Fields.DistanceKm(p[0], p[1], plat, plon) <= max);
            }
            double lo = Fields.ParseKm(o["from"]), hi = Fields.ParseKm(o["to"]);
            return points.Select(p => Fields.DistanceKm(p[0], p[1], plat, plon)).Any(x => x >= lo && x <= hi);
        }

        static bool InPolygon(double[] p, List<double[]> poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                double yi = poly[i][0], xi = poly[i][1], yj = poly[j][0], xj = poly[j][1];
                if ((yi > p[0]) != (yj > p[0]) && p[1] < (xj - xi) * (p[0] - yi) / (yj - yi) + xi) inside = !inside;
            }
            return inside;
        }

        /// <summary>The fields a more_like_this query looks in (empty means _all).</summary>
        static List<string> MltFields(JObject body)
        {
            return Items(body["fields"]).Select(Fields.Text).ToList();
        }

        HashSet<string> DocTerms(Doc d, List<string> fields)
        {
            var key = d.Seq + "\u0001" + string.Join("\u0001", fields);
            HashSet<string> set;
            if (!docTerms.TryGetValue(key, out set))
            {
                docTerms[key] = set = new HashSet<string>(fields.Count == 0
                    ? Fields.AllWords(d.Source) : fields.SelectMany(f => Fields.Terms(d.Source, f)));
            }
            return set;
        }

        /// <summary>Chooses the terms of a more_like_this query from its like text, after its settings.</summary>
        public List<string> MltTerms(JObject body)
        {
            return Cached(body, () =>
            {
                var fields = MltFields(body);
                var words = Fields.Words(Fields.Text(body["like_text"]));
                var stop = new HashSet<string>(Items(body["stop_words"]).Select(w => Fields.Text(w).ToLowerInvariant()));
                int minLen = Fields.Int(body["min_word_len"], 0), maxLen = Fields.Int(body["max_word_len"], 0);
                int minDf = Fields.Int(body["min_doc_freq"], 1), maxDf = Fields.Int(body["max_doc_freq"], 0);
                int minTf = Fields.Int(body["min_term_freq"], 1), maxTerms = Fields.Int(body["max_query_terms"], 25);
                var docSets = corpus.Select(x => DocTerms(x, fields)).ToList();
                // Terms are ranked by how often they occur in the like text, whereas Lucene's
                // MoreLikeThis ranks them by a tf-idf weight.
                return words.GroupBy(w => w).Where(g => g.Count() >= minTf && !stop.Contains(g.Key)
                        && g.Key.Length >= minLen && (maxLen <= 0 || g.Key.Length <= maxLen))
                    .Select(g => new { Term = g.Key, Tf = g.Count(), Df = docSets.Count(set => set.Contains(g.Key)) })
                    .Where(x => x.Df >= minDf && (maxDf <= 0 || x.Df <= maxDf))
                    .OrderByDescending(x => x.Tf).Take(maxTerms > 0 ? maxTerms : int.MaxValue).Select(x => x.Term).ToList();
            });
        }

        double? MoreLikeThis(JObject body, Doc d)
        {
            var terms = MltTerms(body);
            if (terms.Count == 0) return null;
            var have = DocTerms(d, MltFields(body));
            int found = terms.Count(have.Contains);
            int needed = Math.Max(1, (int)Math.Ceiling(Fields.Dbl(body["percent_terms_to_match"], 0.3) * terms.Count - 1e-9));
            // The score is the number of matched terms times the boost, not Elasticsearch's
            // relevance score.
            return found >= needed ? found * Boost(body) : (double?)null;
        }

        /// <summary>Collects the words and patterns of every query_string and more_like_this inside a query (for highlighting).</summary>
        public void CollectTerms(JToken t, HashSet<string> words, List<Regex> patterns)
        {
            var o = t as JObject;
            if (o != null)
            {
                foreach (var p in o.Properties())
                {
                    if (p.Name == "query_string" && p.Value is JObject)
                    {
                        Cached(p.Value, () => new QueryString((JObject)p.Value)).Collect(words, patterns);
                    }
                    else if (p.Name == "more_like_this" && p.Value is JObject)
                    {
                        words.UnionWith(MltTerms((JObject)p.Value));
                    }
                    else CollectTerms(p.Value, words, patterns);
                }
            }
            else if (t is JArray) foreach (var item in t) CollectTerms(item, words, patterns);
        }
    }
}
