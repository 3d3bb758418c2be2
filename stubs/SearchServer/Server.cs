// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    /// <summary>
    /// The stand-in search server: a small HTTP/1.1 server on http://localhost:port/ over an in-memory store.
    /// Each connection has its own background thread; requests run one at a time under the store's lock.
    /// (A plain TCP listener rather than HttpListener: Mono's HttpListener answers 411 to a PUT or POST
    /// without a body, which Mono's HttpWebRequest sends without a Content-Length.)
    /// </summary>
    public class Server : IDisposable
    {
        static readonly Encoding Utf8 = new UTF8Encoding(false);
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly HashSet<TcpClient> clients = new HashSet<TcpClient>();
        readonly Store store = new Store();
        volatile bool running;

        /// <summary>Prepares a server for http://localhost:<paramref name="port"/>/; call <see cref="Start"/> to listen.</summary>
        public Server(int port)
        {
            Port = port;
            Url = "http://localhost:" + port + "/";
        }

        public int Port { get; private set; }

        /// <summary>The base URL, "http://localhost:&lt;port&gt;/".</summary>
        public string Url { get; private set; }

        /// <summary>Starts listening on the IPv4 (and, when available, IPv6) loopback and serving on background threads.</summary>
        public void Start()
        {
            running = true;
            // Only the IPv4 and IPv6 loopback addresses are bound, whereas Elasticsearch of this
            // era binds all network interfaces by default.
            foreach (var address in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
            {
                var listener = new TcpListener(address, Port);
                try
                {
                    listener.Start();
                }
                catch (SocketException)
                {
                    if (address.Equals(IPAddress.Loopback)) throw;
                    continue;
                }
                listeners.Add(listener);
                new Thread(() => Accept(listener)) { IsBackground = true, Name = "SearchServer:" + Port }.Start();
            }
        }

        /// <summary>Stops listening and closes the open connections.</summary>
        public void Stop()
        {
            running = false;
            foreach (var listener in listeners) listener.Stop();
            listeners.Clear();
            lock (clients)
            {
                foreach (var client in clients) client.Close();
                clients.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        void Accept(TcpListener listener)
        {
            while (running)
            {
                try
                {
                    var client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    new Thread(() => Connection(client)) { IsBackground = true }.Start();
                }
                catch (Exception)
                {
                    if (!running) return;
                }
            }
        }

        /// <summary>Serves the requests of one connection (keep-alive) until it closes.</summary>
        void Connection(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                var stream = client.GetStream();
                var input = new BufferedStream(stream);
                for (string line; running && (line = ReadLine(input)) != null;)
                {
                    var parts = line.Split(' ');
                    if (parts.Length < 3) break;
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string h; !string.IsNullOrEmpty(h = ReadLine(input));)
                    {
                        int colon = h.IndexOf(':');
                        if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim().ToLowerInvariant();
                    }
                    string value;
                    if (headers.TryGetValue("Expect", out value) && value.Contains("100-continue")) Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    // The body is read only by Content-Length, so a chunked request body, which
                    // Elasticsearch's HTTP layer accepts, is taken here as empty.
                    var body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
                    for (int n = 0, read; n < body.Length; n += read)
                    {
                        if ((read = input.Read(body, n, body.Length - n)) <= 0) return;
                    }
                    int status;
                    string method = parts[0].ToUpperInvariant(), answer = Respond(method, parts[1], Utf8.GetString(body).TrimStart('\uFEFF'), out status);
                    bool close = parts[2] == "HTTP/1.0" || (headers.TryGetValue("Connection", out value) && value == "close");
                    Write(stream, "HTTP/1.1 " + status + " " + Reason(status) + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                        + Utf8.GetByteCount(answer) + "\r\n" + (close ? "Connection: close\r\n" : "") + "\r\n" + answer);
                    if (close) break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        static string ReadLine(Stream input)
        {
            var bytes = new List<byte>();
            for (int b; (b = input.ReadByte()) != '\n';)
            {
                if (b < 0) return bytes.Count == 0 ? null : Utf8.GetString(bytes.ToArray());
                if (b != '\r') bytes.Add((byte)b);
            }
            return Utf8.GetString(bytes.ToArray());
        }

        static void Write(Stream output, string text)
        {
            var bytes = Utf8.GetBytes(text);
            output.Write(bytes, 0, bytes.Length);
            output.Flush();
        }

        static string Reason(int status)
        {
            return status == 200 ? "OK" : status == 400 ? "Bad Request" : status == 404 ? "Not Found" : status == 409 ? "Conflict" : "Error";
        }

        /// <summary>Handles one request; any failure becomes a JSON error answer, never a crash.</summary>
        string Respond(string method, string url, string text, out int status)
        {
            JToken answer;
            status = 500;
            try
            {
                var r = new Req(method, url, text);
                lock (store) answer = Handle(r);
                status = r.Status;
            }
            catch (ApiException e)
            {
                status = e.Status;
                answer = Error(e.Message, status);
            }
            catch (JsonException e)
            {
                status = 400;
                answer = Error("ElasticSearchParseException[Failed to parse content: " + e.Message + "]", status);
            }
            catch (Exception e)
            {
                answer = Error(e.GetType().Name + "[" + e.Message + "]", status);
            }
            // The answer is always compact JSON, so the pretty parameter, which Elasticsearch
            // honours, is ignored here.
            return answer == null ? "" : answer.ToString(Formatting.None);
        }

        static JObject Error(string message, int status)
        {
            return new JObject { { "error", message }, { "status", status } };
        }

        static JObject Acknowledged()
        {
            return new JObject { { "ok", true }, { "acknowledged", true } };
        }

        static ApiException Missing(string index)
        {
            return new ApiException(404, "IndexMissingException[[" + index + "] missing]");
        }

        static string Str(JToken t)
        {
            return t == null || t.Type == JTokenType.Null ? null : Fields.Text(t);
        }

        static long? Version(string text)
        {
            long v;
            if (string.IsNullOrEmpty(text)) return null;
            if (!long.TryParse(text, out v)) throw new ApiException(400, "ActionRequestValidationException[illegal version value [" + text + "]]");
            return v;
        }

        JToken Handle(Req r)
        {
            var s = r.Segs;
            string m = r.Method, last = s.Count > 0 ? s[s.Count - 1] : null;
            var prefix = s.Take(Math.Max(0, s.Count - 1)).ToList();
            switch (last)
            {
                case "_search": return SearchAction(r, prefix);
                case "_count": return Count(r, prefix);
                case "_query": if (m == "DELETE") return DeleteByQuery(r, prefix); break;
                case "_bulk": return Bulk(r, prefix);
                case "_mget": return MultiGet(r, prefix);
                case "_mapping": return Mapping(r, prefix);
                case "_mlt": if (s.Count == 4) return MoreLikeThis(r, s[0], s[1], s[2]); break;
            }
            // HEAD has no branch, so existence checks of an index or document fall through to 400
            // here. Elasticsearch answers them with 200 or 404.
            switch (s.Count)
            {
                case 1:
                    if (m == "PUT") return CreateIndex(r, s[0]);
                    if (m == "DELETE") return DeleteIndex(s[0]);
                    break;
                case 2:
                    if (m == "POST" || m == "PUT") return Index(r, s[0], s[1], null);
                    break;
                case 3:
                    if (m == "PUT" || m == "POST") return Index(r, s[0], s[1], s[2]);
                    if (m == "GET") return Get(r, s[0], s[1], s[2]);
                    if (m == "DELETE") return Delete(r, s[0], s[1], s[2]);
                    break;
            }
            throw new ApiException(400, "No handler found for uri [" + r.RawUrl + "] and method [" + m + "]");
        }

        IndexData Data(string index)
        {
            IndexData data;
            if (!store.Indexes.TryGetValue(index, out data)) throw Missing(index);
            return data;
        }

        /// <summary>Index names of a path segment: a comma list, or all (except _percolator) for none/_all.</summary>
        List<string> Indexes(string seg)
        {
            if (string.IsNullOrEmpty(seg) || seg == "_all" || seg == "*")
            {
                return store.Indexes.Keys.Where(k => k != Store.Percolator).ToList();
            }
            var names = seg.Split(',').Where(n => n.Length > 0).Distinct().ToList();
            foreach (var n in names) Data(n);
            return names;
        }

        List<Doc> Corpus(List<string> prefix, out List<string> indexes)
        {
            indexes = Indexes(prefix.Count > 0 ? prefix[0] : null);
            var types = prefix.Count > 1 ? prefix[1].Split(',').Where(t => t.Length > 0).ToList() : null;
            return store.Docs(indexes, types == null || types.Contains("_all") ? null : types);
        }

        JToken SearchAction(Req r, List<string> prefix)
        {
            // Only the body and search_type=count are read. URI parameters such as q, from and
            // size, which Elasticsearch accepts on _search, are ignored here.
            var body = r.Json() ?? new JObject();
            List<string> indexes;
            var corpus = Corpus(prefix, out indexes);
            return Search.Run(store, corpus, body, r.Param("search_type") == "count", null);
        }

        JToken Count(Req r, List<string> prefix)
        {
            var body = r.Json() ?? new JObject();
            JToken query = body, filter = null;
            if (body["query"] != null)
            {
                query = body["query"];
                filter = body["filter"];
            }
            List<string> indexes;
            var corpus = Corpus(prefix, out indexes);
            var m = new Matcher(store, corpus);
            int count = corpus.Count(d => m.Score(query, d) != null && (filter == null || m.Filter(filter, d)));
            return new JObject { { "count", count }, { "_shards", Search.Shards() } };
        }

        JToken DeleteByQuery(Req r, List<string> prefix)
        {
            var body = r.Json() ?? new JObject();
            var query = body.Count == 1 && body["query"] != null ? body["query"] : body;
            List<string> indexes;
            var corpus = Corpus(prefix, out indexes);
            var m = new Matcher(store, corpus);
            foreach (var d in corpus.Where(d => m.Score(query, d) != null).ToList())
            {
                store.Indexes[d.Index].Docs.Remove(IndexData.Key(d.Type, d.Id));
            }
            var result = new JObject();
            foreach (var i in indexes) result[i] = new JObject { { "_shards", Search.Shards() } };
            return new JObject { { "ok", true }, { "_indices", result } };
        }

        JToken Index(Req r, string index, string type, string id)
        {
            // Only the version, parent and percolate parameters are read. op_type=create, which
            // Elasticsearch honours, is ignored, so create is always false on this path and an
            // existing document is overwritten.
            return Put(index, type, id, r.Body.Trim(), Version(r.Param("version")), r.Param("parent"), false, r.Param("percolate"));
        }

        static ApiException Conflict(string index, string type, string id, Doc old, long? version)
        {
            return new ApiException(409, "VersionConflictEngineException[[" + index + "][0] [" + type + "][" + id + "]: version conflict, current ["
                + (old == null ? -1 : old.Version) + "], provided [" + version + "]]");
        }

        /// <summary>Stores a document (the body verbatim) and answers like an index request.</summary>
        JObject Put(string index, string type, string id, string raw, long? version, string parent, bool create, string percolate)
        {
            if (string.IsNullOrEmpty(index) || string.IsNullOrEmpty(type)) throw new ApiException(400, "ActionRequestValidationException[Validation Failed: index or type is missing;]");
            if (string.IsNullOrWhiteSpace(raw)) throw new ApiException(400, "MapperParsingException[failed to parse, document is empty]");
            var source = Fields.Parse(raw) as JObject;
            if (source == null) throw new ApiException(400, "MapperParsingException[failed to parse, document is not an object]");
            var data = store.GetOrCreate(index);
            id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString("N") : id;
            var old = data.Find(type, id);
            if (create && old != null)
            {
                throw new ApiException(409, "DocumentAlreadyExistsException[[" + index + "][0] [" + type + "][" + id + "]: document already exists]");
            }
            if (version != null && (old == null || old.Version != version)) throw Conflict(index, type, id, old, version);
            var doc = new Doc
            {
                Index = index, Type = type, Id = id, Parent = string.IsNullOrEmpty(parent) ? null : parent, Raw = raw, Source = source,
                Version = old == null ? 1 : old.Version + 1, Seq = store.NextSeq()
            };
            // The stored document is visible to search and count at once. Elasticsearch shows new
            // documents to searches only after a refresh, which by default comes within about a
            // second.
            data.Docs[IndexData.Key(type, id)] = doc;
            var result = new JObject { { "ok", true }, { "_index", index }, { "_type", type }, { "_id", id }, { "_version", doc.Version } };
            if (!string.IsNullOrEmpty(percolate) && index != Store.Percolator) result["matches"] = Percolate(doc);
            return result;
        }

        /// <summary>Names of the percolator queries registered for the document's index that match it.</summary>
        JArray Percolate(Doc doc)
        {
            var matches = new JArray();
            IndexData queries;
            if (!store.Indexes.TryGetValue(Store.Percolator, out queries)) return matches;
            var m = new Matcher(store, new List<Doc> { doc });
            foreach (var q in queries.Docs.Values.Where(x => x.Type == doc.Index).OrderBy(x => x.Seq))
            {
                var query = q.Source["query"] is JObject ? q.Source["query"] : q.Source;
                if (m.Score(query, doc) != null) matches.Add(q.Id);
            }
            return matches;
        }

        JToken Get(Req r, string index, string type, string id)
        {
            var doc = Data(index).Find(type, id);
            if (doc == null) r.Status = 404;
            var fields = r.Param("fields");
            return GetJson(index, type, id, doc, fields == null ? null : fields.Split(','));
        }

        static JObject GetJson(string index, string type, string id, Doc doc, IEnumerable<string> fields)
        {
            if (doc == null) return new JObject { { "_index", index }, { "_type", type }, { "_id", id }, { "exists", false } };
            var o = new JObject { { "_index", doc.Index }, { "_type", doc.Type }, { "_id", doc.Id }, { "_version", doc.Version }, { "exists", true } };
            var names = fields == null ? null : fields.ToList();
            if (names == null) o["_source"] = new JRaw(doc.Raw);
            if (names != null) o["fields"] = Search.SelectFields(doc, names);
            return o;
        }

        JToken Delete(Req r, string index, string type, string id)
        {
            var result = Remove(index, type, id, Version(r.Param("version")));
            if (!(bool)result["found"]) r.Status = 404;
            return result;
        }

        JObject Remove(string index, string type, string id, long? version)
        {
            IndexData data;
            var doc = store.Indexes.TryGetValue(index, out data) ? data.Find(type, id) : null;
            if (version != null && doc != null && doc.Version != version) throw Conflict(index, type, id, doc, version);
            if (doc != null) data.Docs.Remove(IndexData.Key(doc.Type, doc.Id));
            return new JObject
            {
                { "ok", true }, { "found", doc != null }, { "_index", index }, { "_type", type }, { "_id", id },
                { "_version", doc == null ? 1 : doc.Version + 1 }
            };
        }

        JToken Bulk(Req r, List<string> prefix)
        {
            var lines = r.Body.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            if (lines.Count == 0) throw new ApiException(400, "ActionRequestValidationException[Validation Failed: 1: no requests added;]");
            var items = new JArray();
            for (int i = 0; i < lines.Count; i++)
            {
                var action = Fields.Parse(lines[i]) as JObject;
                var p = action == null ? null : action.Properties().FirstOrDefault();
                if (p == null || (p.Name != "index" && p.Name != "create" && p.Name != "delete"))
                {
                    throw new ApiException(400, "ActionRequestValidationException[Malformed action/metadata line [" + (i + 1) + "]]");
                }
                var meta = p.Value as JObject ?? new JObject();
                string index = Str(meta["_index"]) ?? (prefix.Count > 0 ? prefix[0] : null);
                string type = Str(meta["_type"]) ?? (prefix.Count > 1 ? prefix[1] : null), id = Str(meta["_id"]);
                string source = null;
                if (p.Name != "delete")
                {
                    if (++i >= lines.Count) throw new ApiException(400, "ActionRequestValidationException[Validation Failed: source is missing;]");
                    source = lines[i];
                }
                JObject item;
                try
                {
                    var version = Version(Str(meta["_version"] ?? meta["version"]));
                    item = p.Name == "delete" ? Remove(index, type, id, version)
                        : Put(index, type, id, source, version, Str(meta["_parent"] ?? meta["parent"]),
                            p.Name == "create", Str(meta["_percolate"] ?? meta["percolate"]));
                }
                catch (Exception e)
                {
                    if (!(e is ApiException || e is JsonException)) throw;
                    item = new JObject { { "_index", index }, { "_type", type }, { "_id", id }, { "error", e.Message } };
                }
                items.Add(new JObject { { p.Name, item } });
            }
            // took is fixed at 1 here, whereas Elasticsearch reports the time the bulk request
            // took in milliseconds.
            return new JObject { { "took", 1 }, { "items", items } };
        }

        JToken MultiGet(Req r, List<string> prefix)
        {
            var body = r.Json() ?? new JObject();
            string defIndex = prefix.Count > 0 ? prefix[0] : null, defType = prefix.Count > 1 ? prefix[1] : null;
            var docs = new JArray();
            foreach (var spec in Matcher.Items(body["docs"]).OfType<JObject>())
            {
                string index = Str(spec["_index"]) ?? defIndex, type = Str(spec["_type"]) ?? defType ?? "_all", id = Str(spec["_id"]);
                IndexData data;
                var doc = index != null && store.Indexes.TryGetValue(index, out data) ? data.Find(type, id) : null;
                docs.Add(GetJson(index, type, id, doc, null));
            }
            return new JObject { { "docs", docs } };
        }

        JToken Mapping(Req r, List<string> prefix)
        {
            var indexes = Indexes(prefix.Count > 0 ? prefix[0] : null);
            string type = prefix.Count > 1 ? prefix[1] : null;
            // Only PUT with a type is served. A GET of mappings, which Elasticsearch answers with
            // the stored mappings, gets 400 here.
            if (r.Method != "PUT" || type == null) throw new ApiException(400, "No handler found for uri [" + r.RawUrl + "] and method [" + r.Method + "]");
            var body = r.Json() ?? new JObject();
            var mapping = body[type] ?? body;
            foreach (var i in indexes) store.Indexes[i].Mappings[type] = mapping.DeepClone();
            return Acknowledged();
        }

        JToken CreateIndex(Req r, string name)
        {
            if (store.Indexes.ContainsKey(name)) throw new ApiException(400, "IndexAlreadyExistsException[[" + name + "] Already exists]");
            if (name != name.ToLowerInvariant() || name.StartsWith("_"))
            {
                throw new ApiException(400, "InvalidIndexNameException[[" + name + "] Invalid index name [" + name + "], must be lowercase]");
            }
            var body = r.Json() ?? new JObject();
            var data = store.GetOrCreate(name);
            data.Settings = body["settings"] as JObject ?? (body["mappings"] == null ? body : new JObject());
            data.Mappings = body["mappings"] as JObject ?? new JObject();
            return Acknowledged();
        }

        JToken DeleteIndex(string name)
        {
            foreach (var i in Indexes(name)) store.Indexes.Remove(i);
            return Acknowledged();
        }

        JToken MoreLikeThis(Req r, string index, string type, string id)
        {
            var doc = Data(index).Find(type, id);
            if (doc == null) throw new ApiException(404, "DocumentMissingException[[" + index + "][0] [" + type + "][" + id + "]: document missing]");
            var fields = r.ListParam("mlt_fields");
            var words = fields.Count == 0 ? Fields.AllWords(doc.Source) : fields.SelectMany(f => Fields.Terms(doc.Source, f)).ToList();
            var mlt = new JObject { { "like_text", string.Join(" ", words) } };
            if (fields.Count > 0) mlt["fields"] = new JArray(fields);
            var stop = r.ListParam("stop_words");
            if (stop.Count > 0) mlt["stop_words"] = new JArray(stop);
            foreach (var name in new[] { "min_term_freq", "min_doc_freq", "max_doc_freq", "max_query_terms", "min_word_len", "max_word_len", "percent_terms_to_match" })
            {
                if (r.Param(name) != null) mlt[name] = r.Param(name);
            }
            var body = new JObject { { "query", new JObject { { "more_like_this", mlt } } } };
            var corpus = store.Docs(new[] { index }, new[] { type });
            return Search.Run(store, corpus, body, false, doc);
        }
    }

    /// <summary>A parsed request: decoded path segments, raw query parameters and the UTF-8 body.</summary>
    internal class Req
    {
        public readonly string Method, RawUrl, Body;
        public readonly List<string> Segs;
        public int Status = 200;
        readonly Dictionary<string, string> query = new Dictionary<string, string>();

        public Req(string method, string rawUrl, string body)
        {
            Method = method;
            RawUrl = rawUrl;
            Body = body ?? "";
            int q = rawUrl.IndexOf('?');
            if (q >= 0)
            {
                foreach (var pair in rawUrl.Substring(q + 1).Split('&').Where(x => x.Length > 0))
                {
                    int eq = pair.IndexOf('=');
                    query[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? "" : pair.Substring(eq + 1);
                }
            }
            Segs = (q < 0 ? rawUrl : rawUrl.Substring(0, q)).TrimStart('/').Split('/').Select(HttpUtility.UrlDecode).ToList();
            while (Segs.Count > 0 && Segs[Segs.Count - 1].Length == 0) Segs.RemoveAt(Segs.Count - 1);
        }

        /// <summary>A query parameter's raw value, or null.</summary>
        public string Param(string name)
        {
            string value;
            return query.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>A comma list parameter, split first and then URL-decoded item by item.</summary>
        public List<string> ListParam(string name)
        {
            var value = Param(name);
            return value == null ? new List<string>() : value.Split(',').Select(HttpUtility.UrlDecode).Where(x => x.Length > 0).ToList();
        }

        /// <summary>The body as a JSON object, or null when it is empty.</summary>
        public JObject Json()
        {
            if (string.IsNullOrWhiteSpace(Body)) return null;
            var o = Fields.Parse(Body) as JObject;
            if (o == null) throw new ApiException(400, "ElasticSearchParseException[request body is not a JSON object]");
            return o;
        }
    }
}
