// Replaces the SimpleJSON library with the few members GameManager calls; System.Text.Json does the parsing.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonNode Node;

        public JSONNode this[string key]
        {
            get { return Wrap(Node is JsonObject o && o.TryGetPropertyValue(key, out var v) ? v : null); }
        }

        public JSONArray AsArray => this as JSONArray;

        public static implicit operator string(JSONNode n)
        {
            if (n == null || n.Node == null) return null;
            return n.Node is JsonValue v && v.TryGetValue(out string s) ? s : n.ToString();
        }

        public override string ToString() => Node == null ? "null" : Node.ToJsonString();

        internal static JSONNode Wrap(JsonNode node)
        {
            if (!(node is JsonArray items)) return new JSONNode { Node = node };
            var array = new JSONArray();
            foreach (var item in items) array.Add(Wrap(item));
            return array;
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        readonly List<JSONNode> _items = new List<JSONNode>();
        public void Add(JSONNode item) => _items.Add(item);
        public IEnumerator<JSONNode> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => "[" + string.Join(",", _items) + "]";
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) => JSONNode.Wrap(JsonNode.Parse(text));
    }
}
