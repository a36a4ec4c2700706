// Stand-in for the SimpleJSON library: a small read-only JSON tree over System.Text.Json with the
// members the game calls. A key that is not there gives a "null" node: it equals null, is false as
// a bool, (string) gives null, AsInt/AsFloat 0, AsBool false and AsArray is empty. Numbers written
// as strings ("5") still convert; ToString() gives the node's JSON text (strings keep their quotes).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => JSONNode.Parse(text);
	}

	public class JSONNode
	{
		internal readonly JsonElement? _element; // null: not present in the document

		internal JSONNode(JsonElement? element) { _element = element; }

		public static JSONNode Parse(string text)
		{
			using (var document = JsonDocument.Parse(text))
				return new JSONNode(document.RootElement.Clone());
		}

		private bool IsNull => _element == null || _element.Value.ValueKind == JsonValueKind.Null;

		// The node's value as text: strings unquoted, anything else its JSON; null when IsNull.
		private string Text => IsNull ? null : _element.Value.ValueKind == JsonValueKind.String ? _element.Value.GetString() : _element.Value.GetRawText();

		public JSONNode this[string key] =>
			new JSONNode(_element?.ValueKind == JsonValueKind.Object && _element.Value.TryGetProperty(key, out var value) ? value : (JsonElement?)null);

		private double AsDouble => double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
		public int AsInt => (int)AsDouble;
		public float AsFloat => (float)AsDouble;
		public bool AsBool => bool.TryParse(Text, out var b) ? b
			: double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d != 0 : !string.IsNullOrEmpty(Text);
		public JSONArray AsArray => new JSONArray(_element?.ValueKind == JsonValueKind.Array ? _element : null);

		public static implicit operator string(JSONNode node) => node?.Text;
		public static implicit operator float(JSONNode node) => node?.AsFloat ?? 0;
		public static implicit operator bool(JSONNode node) => node?.AsBool ?? false;

		public static bool operator ==(JSONNode a, object b) =>
			a is null || a.IsNull ? b is null || (b is JSONNode n && n.IsNull) : ReferenceEquals(a, b);
		public static bool operator !=(JSONNode a, object b) => !(a == b);
		public override bool Equals(object obj) => this == obj;
		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => _element?.GetRawText() ?? "";
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		internal JSONArray(JsonElement? element) : base(element) { }

		public IEnumerator<JSONNode> GetEnumerator() =>
			(_element == null ? Enumerable.Empty<JSONNode>() : _element.Value.EnumerateArray().Select(e => new JSONNode(e))).GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
