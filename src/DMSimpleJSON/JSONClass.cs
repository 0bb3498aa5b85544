using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DMSimpleJSON
{
	/// <summary>A JSON object that keeps its keys in the order they were added.</summary>
	public class JSONClass : JSONNode
	{
		readonly List<string> keys = new List<string>();
		readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode v; return values.TryGetValue(aKey, out v) ? v : new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}

		/// <summary>The value at a position; a position past the end reads as missing.</summary>
		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < keys.Count ? values[keys[aIndex]] : new JSONLazyCreator(this, aIndex); }
			set
			{
				if (aIndex >= 0 && aIndex < keys.Count) values[keys[aIndex]] = value;
				else Add(value);
			}
		}

		public override int Count { get { return keys.Count; } }

		public override IEnumerable<JSONNode> Childs { get { return keys.Select(k => values[k]).ToList(); } }

		/// <summary>The entries in order.</summary>
		public IEnumerable<KeyValuePair<string, JSONNode>> Dict
		{
			get { return keys.Select(k => new KeyValuePair<string, JSONNode>(k, values[k])).ToList(); }
		}

		/// <summary>foreach over an object gives its entries in order, as KeyValuePair&lt;string, JSONNode&gt;.</summary>
		public System.Collections.IEnumerator GetEnumerator() { return Dict.GetEnumerator(); }

		public bool ContainsKey(string aKey) { return values.ContainsKey(aKey); }

		public string GetKey(int aIndex) { return aIndex >= 0 && aIndex < keys.Count ? keys[aIndex] : null; }

		/// <summary>A new key goes last; an existing key keeps its place. A null key adds under a
		/// fresh unique name.</summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null) aKey = System.Guid.NewGuid().ToString();
			if (!values.ContainsKey(aKey)) keys.Add(aKey);
			values[aKey] = aItem;
		}

		public override JSONNode Remove(string aKey)
		{
			JSONNode v;
			if (!values.TryGetValue(aKey, out v)) return null;
			values.Remove(aKey);
			keys.Remove(aKey);
			return v;
		}

		public override JSONNode Remove(int aIndex)
		{
			return aIndex >= 0 && aIndex < keys.Count ? Remove(keys[aIndex]) : null;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			var key = keys.FirstOrDefault(k => ReferenceEquals(values[k], aNode));
			return key == null ? null : Remove(key);
		}

		public override string ToString()
		{
			var sb = new StringBuilder("{");
			for (int i = 0; i < keys.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append('"').Append(Escape(keys[i])).Append("\":").Append(values[keys[i]].ToString());
			}
			return sb.Append('}').ToString();
		}
	}
}
