using System.Collections.Generic;
using System.Globalization;

namespace DMSimpleJSON
{
	/// <summary>
	/// A node of the studio's JSON tree: an object (JSONClass), an array (JSONArray) or a text value
	/// (JSONData). Reading a key or an index that is not there gives a stand-in node that equals
	/// null and reads as "", 0 or false; writing through it, or asking it for a typed value, puts
	/// it (and its missing parents) into the tree.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(this, aIndex); } set { } }

		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { } }

		public virtual string Value { get { return string.Empty; } set { } }

		public virtual int Count { get { return 0; } }

		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public virtual void Add(string aKey, JSONNode aItem) { }

		public virtual void Add(JSONNode aItem) { Add(null, aItem); }

		public virtual JSONNode Remove(string aKey) { return null; }

		public virtual JSONNode Remove(int aIndex) { return null; }

		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

		public virtual int AsInt
		{
			get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public virtual long AsLong
		{
			get { long v; return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public virtual float AsFloat
		{
			get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public virtual double AsDouble
		{
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>"true" in any case reads true; any other text reads false.</summary>
		public virtual bool AsBool
		{
			get { bool v; return bool.TryParse(Value, out v) && v; }
			set { Value = value ? "true" : "false"; }
		}

		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public virtual JSONClass AsObject { get { return this as JSONClass; } }

		public static JSONNode Parse(string aJSON) { return JSON.Parse(aJSON); }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }

		public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

		/// <summary>A missing node equals null; a text compares by its value.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null) return ReferenceEquals(a, null) || a is JSONLazyCreator;
			if (b is string s) return a is JSONData && a.Value == s;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string text)
		{
			var sb = new System.Text.StringBuilder();
			foreach (char c in text)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
