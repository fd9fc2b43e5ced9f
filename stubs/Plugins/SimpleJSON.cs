// Stand-in for the SimpleJSON plug-in (no registry serves it): the members the game reads, on
// System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		protected readonly JsonNode node;
		protected JSONNode(JsonNode node) { this.node = node; }

		private static JSONNode wrap(JsonNode node)
		{
			if (node == null) return null;
			return node is JsonArray ? new JSONArray(node) : new JSONNode(node);
		}

		public static JSONNode Parse(string aJSON) { return wrap(JsonNode.Parse(aJSON)); }

		// null when the key is missing.
		public JSONNode this[string aKey]
		{
			get { return node is JsonObject o && o.TryGetPropertyValue(aKey, out JsonNode v) ? wrap(v) : null; }
		}

		public bool AsBool
		{
			get {
				bool b;
				return node is JsonValue v && (v.TryGetValue(out b) || bool.TryParse(v.ToString(), out b)) && b;
			}
		}

		public JSONArray AsArray { get { return this as JSONArray; } }
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JsonNode node) : base(node) { }
		public int Count { get { return ((JsonArray)node).Count; } }
	}
}
