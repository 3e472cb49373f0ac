// Stand-in for the SimpleJSON plug-in: nodes with string and int indexers, As* conversions, a missing
// key that reads as a node equal to null and adds itself when assigned, Parse and ToString.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON {
	public class JSONNode {
		public virtual JSONNode this[int index] { get { return null; } set { } }
		public virtual JSONNode this[string key] { get { return null; } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual void Add(JSONNode item) { }

		public int AsInt {
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public float AsFloat {
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public bool AsBool {
			// Only the exact text true reads as true in this stub, while SimpleJSON parses the
			// value with bool.TryParse, so other casings such as True also count.
			get { return Value == "true"; }
			set { Value = value ? "true" : "false"; }
		}

		public JSONClass AsObject { get { return this as JSONClass; } }

		public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
		public static implicit operator JSONNode(string s) { return new JSONData(s); }

		public static bool operator ==(JSONNode a, object b) {
			if (ReferenceEquals(b, null)) return ReferenceEquals(a, null) || a is JSONLazyCreator;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal virtual void Write(StringBuilder sb) { }

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal static void Quote(StringBuilder sb, string s) {
			sb.Append('"');
			foreach (char c in s) {
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}

		public static JSONNode Parse(string json) {
			int i = 0;
			return ParseValue(json, ref i);
		}

		private static void SkipSpace(string s, ref int i) {
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		private static JSONNode ParseValue(string s, ref int i) {
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new FormatException("JSON ends early");
			char c = s[i];
			if (c == '{') {
				JSONClass obj = new JSONClass();
				i++;
				SkipSpace(s, ref i);
				while (s[i] != '}') {
					SkipSpace(s, ref i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					if (s[i++] != ':') throw new FormatException("':' expected at " + i);
					obj[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (s[i] == ',') i++;
				}
				i++;
				return obj;
			}
			if (c == '[') {
				JSONArray array = new JSONArray();
				i++;
				SkipSpace(s, ref i);
				while (s[i] != ']') {
					array.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (s[i] == ',') i++;
				}
				i++;
				return array;
			}
			if (c == '"') return new JSONData(ParseString(s, ref i));
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			string token = s.Substring(start, i - start);
			return token == "null" ? null : new JSONData(token);
		}

		private static string ParseString(string s, ref int i) {
			if (s[i] != '"') throw new FormatException("String expected at " + i);
			StringBuilder sb = new StringBuilder();
			for (i++; s[i] != '"'; i++) {
				if (s[i] != '\\') {
					sb.Append(s[i]);
					continue;
				}
				char e = s[++i];
				if (e == 'u') {
					sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
					i += 4;
				} else {
					sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
				}
			}
			i++;
			return sb.ToString();
		}
	}

	public class JSONData : JSONNode {
		private string value;
		public JSONData(string value) { this.value = value; }
		public override string Value { get { return value; } set { this.value = value; } }
		internal override void Write(StringBuilder sb) { Quote(sb, value); }
	}

	public class JSONClass : JSONNode {
		private readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		/// <summary>
		/// The int indexer is not overridden, so an object node read by position gives null and
		/// ignores assignment here, where SimpleJSON returns the value at that position in its
		/// dictionary.
		/// </summary>
		public override JSONNode this[string key] {
			get { JSONNode node; return items.TryGetValue(key, out node) ? node : new JSONLazyCreator(this, key); }
			set { items[key] = value; }
		}

		public override int Count { get { return items.Count; } }

		internal override void Write(StringBuilder sb) {
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> item in items) {
				if (!first) sb.Append(',');
				first = false;
				Quote(sb, item.Key);
				sb.Append(':');
				if (ReferenceEquals(item.Value, null)) sb.Append("null");
				else item.Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONArray : JSONNode {
		private readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index] {
			get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(this, null); }
			// An index outside the list throws here, whereas SimpleJSON appends the value when the
			// index is out of range.
			set { items[index] = value; }
		}

		public override int Count { get { return items.Count; } }
		public override void Add(JSONNode item) { items.Add(item); }

		internal override void Write(StringBuilder sb) {
			sb.Append('[');
			for (int i = 0; i < items.Count; i++) {
				if (i > 0) sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>A missing key: equal to null until something is assigned through it.</summary>
	internal class JSONLazyCreator : JSONNode {
		private readonly JSONNode parent;
		private readonly string key;

		public JSONLazyCreator(JSONNode parent, string key) {
			this.parent = parent;
			this.key = key;
		}

		private void Set(JSONNode value) {
			if (key == null) parent.Add(value);
			else parent[key] = value;
		}

		public override string Value { get { return ""; } set { Set(new JSONData(value)); } }

		/// <summary>
		/// With no int indexer override, a missing node read by position gives null and ignores
		/// assignment, while SimpleJSON's lazy creator builds a new array on assignment.
		/// </summary>
		public override JSONNode this[string childKey] {
			get { return new JSONLazyCreator(this, childKey); }
			set { JSONClass obj = new JSONClass(); obj[childKey] = value; Set(obj); }
		}

		public override void Add(JSONNode item) {
			JSONArray array = new JSONArray();
			array.Add(item);
			Set(array);
		}
	}
}
