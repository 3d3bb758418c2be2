// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    /// <summary>JSON helpers, field path resolution, the analyzers and value comparison.</summary>
    internal static class Fields
    {
        public const string TypesKey = "___types";

        static readonly HashSet<string> Languages = new HashSet<string>(
            "ar hy eu br bg ca zh cjk cz da nl en fi fr gl de el hi hu id it no fa pt ro ru es sv tr th".Split(' '));
        static readonly Regex IsoDate = new Regex(@"^\d{4}-\d{2}-\d{2}([T ]\d{2}:\d{2}(:\d{2}(\.\d+)?)?)?(Z|[+-]\d{2}(:?\d{2})?)?$");

        /// <summary>Parses JSON keeping date strings verbatim and floats as double.</summary>
        public static JToken Parse(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>The text of a value: strings as they are, other values as their JSON.</summary>
        public static string Text(JToken t)
        {
            if (t == null) return "";
            if (t.Type == JTokenType.String) return (string)t;
            if (t.Type == JTokenType.Boolean) return (bool)t ? "true" : "false";
            return t.ToString(Formatting.None);
        }

        public static bool IsNumber(JToken t)
        {
            return t != null && (t.Type == JTokenType.Integer || t.Type == JTokenType.Float);
        }

        public static bool ToDouble(JToken t, out double d)
        {
            d = 0;
            if (IsNumber(t)) { d = (double)t; return true; }
            return t != null && t.Type == JTokenType.String
                && double.TryParse((string)t, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        public static double Dbl(JToken t, double def)
        {
            double d;
            return t != null && ToDouble(t, out d) ? d : def;
        }

        public static int Int(JToken t, int def)
        {
            return (int)Dbl(t, def);
        }

        public static bool Bool(JToken t, bool def)
        {
            return t == null || t.Type == JTokenType.Null ? def : Text(t).ToLowerInvariant() == "true";
        }

        /// <summary>Reads an ISO-8601 date string as UTC ticks.</summary>
        public static bool TryDate(JToken t, out long ticks)
        {
            ticks = 0;
            if (t == null || t.Type != JTokenType.String) return false;
            var s = (string)t;
            DateTime d;
            if (!IsoDate.IsMatch(s) || !DateTime.TryParse(s, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d))
            {
                return false;
            }
            ticks = d.Ticks;
            return true;
        }

        /// <summary>Orders two values: numerically when one is a number, as instants when both are dates, else ordinal text.</summary>
        public static int Compare(JToken a, JToken b)
        {
            double x, y;
            long p, q;
            if ((IsNumber(a) || IsNumber(b)) && ToDouble(a, out x) && ToDouble(b, out y)) return x.CompareTo(y);
            if (TryDate(a, out p) && TryDate(b, out q)) return p.CompareTo(q);
            return string.CompareOrdinal(Text(a), Text(b));
        }

        /// <summary>The standard analyzer: lower-cased runs of letters and digits.</summary>
        public static List<string> Words(string text)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            foreach (char c in text + " ")
            {
                if (char.IsLetterOrDigit(c)) sb.Append(char.ToLowerInvariant(c));
                else if (sb.Length > 0) { words.Add(sb.ToString()); sb.Clear(); }
            }
            return words;
        }

        /// <summary>Words of every string in the document except the ___types arrays.</summary>
        public static List<string> AllWords(JToken t, List<string> into = null)
        {
            into = into ?? new List<string>();
            if (t is JObject)
            {
                foreach (var p in ((JObject)t).Properties())
                {
                    if (p.Name != TypesKey) AllWords(p.Value, into);
                }
            }
            else if (t is JArray) foreach (var item in t) AllWords(item, into);
            else if (t.Type == JTokenType.String) into.AddRange(Words((string)t));
            return into;
        }

        /// <summary>Values at a dotted path, arrays flattened and nulls dropped; sawArray tells whether an array was crossed.</summary>
        public static List<JToken> Resolve(JToken root, string path, out bool sawArray)
        {
            var result = new List<JToken>();
            sawArray = false;
            Walk(root, path.Split('.'), 0, result, ref sawArray);
            return result;
        }

        static void Walk(JToken t, string[] segs, int i, List<JToken> result, ref bool sawArray)
        {
            if (t == null || t.Type == JTokenType.Null) return;
            if (t is JArray)
            {
                sawArray = true;
                foreach (var item in t) Walk(item, segs, i, result, ref sawArray);
                return;
            }
            if (i == segs.Length) { result.Add(t); return; }
            var o = t as JObject;
            if (o != null) Walk(o[segs[i]], segs, i + 1, result, ref sawArray);
        }

        /// <summary>The variant named by the last path segment (lowercase, standard or a language), or null.</summary>
        public static string VariantOf(string field)
        {
            int dot = field.LastIndexOf('.');
            if (dot < 0) return null;
            var last = field.Substring(dot + 1);
            return last == "lowercase" || last == "standard" || Languages.Contains(last) ? last : null;
        }

        /// <summary>Resolves a field; when only its base path resolves, returns the base values and the variant to apply.</summary>
        public static List<JToken> Base(JObject doc, string field, out string variant, out bool sawArray)
        {
            variant = null;
            var values = Resolve(doc, field, out sawArray);
            if (values.Count > 0) return values;
            var v = VariantOf(field);
            if (v == null) return values;
            variant = v;
            return Resolve(doc, field.Substring(0, field.Length - v.Length - 1), out sawArray);
        }

        /// <summary>Indexed values of a field: raw for the plain field, lower-cased or split into words for a variant.</summary>
        public static List<JToken> Values(JObject doc, string field)
        {
            if (field == "_all") return AllWords(doc).Select(w => (JToken)new JValue(w)).ToList();
            string variant;
            bool arr;
            var values = Base(doc, field, out variant, out arr);
            if (variant == null) return values;
            var result = new List<JToken>();
            foreach (var v in values)
            {
                if (variant == "lowercase") result.Add(new JValue(Text(v).ToLowerInvariant()));
                else result.AddRange(Words(Text(v)).Select(w => (JToken)new JValue(w)));
            }
            return result;
        }

        /// <summary>Full-text terms of a field: words, or the whole lower-cased value for the lowercase variant.</summary>
        public static List<string> Terms(JObject doc, string field)
        {
            if (field == "_all") return AllWords(doc);
            string variant;
            bool arr;
            var result = new List<string>();
            foreach (var v in Base(doc, field, out variant, out arr))
            {
                if (variant == "lowercase") result.Add(Text(v).ToLowerInvariant());
                else if (v is JValue) result.AddRange(Words(Text(v)));
                else AllWords(v, result);
            }
            return result;
        }

        /// <summary>Reads a geo point {"lat": .., "lon": ..}.</summary>
        public static bool TryPoint(JToken t, out double lat, out double lon)
        {
            lat = lon = 0;
            var o = t as JObject;
            return o != null && ToDouble(o["lat"], out lat) && ToDouble(o["lon"], out lon);
        }

        /// <summary>Great-circle distance in kilometres.</summary>
        public static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>Parses a distance such as "10km" or "5mi" into kilometres.</summary>
        public static double ParseKm(JToken t)
        {
            var m = Regex.Match(Text(t), @"^([0-9.]+)(km|mi)$");
            if (!m.Success) throw new ApiException(400, "ElasticSearchParseException[failed to parse distance [" + Text(t) + "]]");
            double n = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            return m.Groups[2].Value == "mi" ? n * 1.609344 : n;
        }
    }

    /// <summary>An error answered as <c>{"error":..,"status":N}</c>.</summary>
    internal class ApiException : Exception
    {
        public readonly int Status;

        public ApiException(int status, string message) : base(message)
        {
            Status = status;
        }
    }
}
