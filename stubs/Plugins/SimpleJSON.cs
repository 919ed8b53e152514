// Stand-in for the SimpleJSON plug-in: a JSON tree read by key and index, with AsInt, AsFloat,
// AsBool and strings in both directions. Parsing is handed on to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    /// <summary>
    /// One class for every kind of value. A key that is missing gives an empty node that joins its
    /// parent once something is set through it.
    /// </summary>
    public class JSONNode
    {
        private enum Kind { Null, Object, Array, String, Number, Bool }

        private Kind kind;
        private string value;
        private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
        private readonly List<JSONNode> items = new List<JSONNode>();
        private JSONNode parent;
        private string parentKey;

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
                return From(document.RootElement);
        }

        private static JSONNode From(JsonElement element)
        {
            JSONNode node = new JSONNode();
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    node.kind = Kind.Object;
                    foreach (JsonProperty p in element.EnumerateObject())
                        node.members.Add(new KeyValuePair<string, JSONNode>(p.Name, From(p.Value)));
                    break;
                case JsonValueKind.Array:
                    node.kind = Kind.Array;
                    node.items.AddRange(element.EnumerateArray().Select(From));
                    break;
                case JsonValueKind.String:
                    node.kind = Kind.String;
                    node.value = element.GetString();
                    break;
                case JsonValueKind.Number:
                    node.kind = Kind.Number;
                    node.value = element.GetRawText();
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    node.kind = Kind.Bool;
                    node.value = element.GetRawText();
                    break;
            }
            return node;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                int i = members.FindIndex(m => m.Key == aKey);
                return i >= 0 ? members[i].Value : new JSONNode { parent = this, parentKey = aKey };
            }
            set
            {
                Attach();
                kind = Kind.Object;
                int i = members.FindIndex(m => m.Key == aKey);
                KeyValuePair<string, JSONNode> member = new KeyValuePair<string, JSONNode>(aKey, value);
                if (i >= 0) members[i] = member;
                else members.Add(member);
            }
        }

        public JSONNode this[int aIndex] { get { return items[aIndex]; } }

        public int Count { get { return items.Count; } }

        public int AsInt
        {
            get { return (int)AsFloat; }
            set { Set(Kind.Number, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public float AsFloat
        {
            get { return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0; }
            set { Set(Kind.Number, value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public bool AsBool
        {
            get { return value == "true"; }
            set { Set(Kind.Bool, value ? "true" : "false"); }
        }

        private void Set(Kind newKind, string newValue)
        {
            Attach();
            kind = newKind;
            value = newValue;
        }

        /// <summary>Puts a node made for a missing key into its parent.</summary>
        private void Attach()
        {
            if (parent == null) return;
            parent[parentKey] = this;
            parent = null;
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.value;
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONNode { kind = Kind.String, value = s };
        }

        /// <summary>Compact JSON; an empty object gives "{}".</summary>
        public override string ToString()
        {
            switch (kind)
            {
                case Kind.Object:
                    return "{" + string.Join(",", members.Select(m => JsonSerializer.Serialize(m.Key) + ":" + m.Value.ToString())) + "}";
                case Kind.Array:
                    return "[" + string.Join(",", items) + "]";
                case Kind.String:
                    return JsonSerializer.Serialize(value);
                case Kind.Null:
                    return "null";
                default:
                    return value;
            }
        }
    }
}
