// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SearchServer
{
    /// <summary>A stored document: its source exactly as received and its parsed form.</summary>
    internal class Doc
    {
        public string Index, Type, Id, Parent, Raw;
        public JObject Source;
        public long Version, Seq;
    }

    /// <summary>An index: documents keyed by type and id, plus stored settings and mappings.</summary>
    internal class IndexData
    {
        public readonly Dictionary<string, Doc> Docs = new Dictionary<string, Doc>();
        public JObject Settings = new JObject();
        public JObject Mappings = new JObject();

        public static string Key(string type, string id)
        {
            return type + "\u0001" + id;
        }

        /// <summary>Finds a document; type "_all" finds the id in any type.</summary>
        public Doc Find(string type, string id)
        {
            Doc d;
            if (type == "_all" || type == null) return Docs.Values.Where(x => x.Id == id).OrderBy(x => x.Seq).FirstOrDefault();
            return Docs.TryGetValue(Key(type, id), out d) ? d : null;
        }
    }

    /// <summary>The whole in-memory store; callers hold its lock.</summary>
    internal class Store
    {
        public const string Percolator = "_percolator";
        public readonly Dictionary<string, IndexData> Indexes = new Dictionary<string, IndexData>();
        long seq;

        public long NextSeq()
        {
            return ++seq;
        }

        public IndexData GetOrCreate(string index)
        {
            IndexData data;
            if (!Indexes.TryGetValue(index, out data)) Indexes[index] = data = new IndexData();
            return data;
        }

        /// <summary>Documents of the given indexes (and types, when any), in indexing order.</summary>
        public List<Doc> Docs(IEnumerable<string> indexes, ICollection<string> types)
        {
            return indexes.Where(Indexes.ContainsKey).SelectMany(i => Indexes[i].Docs.Values)
                .Where(d => types == null || types.Count == 0 || types.Contains(d.Type))
                .OrderBy(d => d.Seq).ToList();
        }
    }
}
