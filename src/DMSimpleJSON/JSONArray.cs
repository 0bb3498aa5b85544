using System.Collections.Generic;
using System.Text;

namespace DMSimpleJSON
{
	/// <summary>A JSON array. Removing at an index that is not there does nothing.</summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			// With two elements, arr[5].AsInt returns 0 and appends "0" at index 2, not at 5.
			get { return aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this, aIndex); }
			set
			{
				if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value;
				else list.Add(value);
			}
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { list.Add(value); }
		}

		public override int Count { get { return list.Count; } }

		/// <summary>
		/// A copy, so the array can be changed while its children are enumerated.
		/// </summary>
		public override IEnumerable<JSONNode> Childs { get { return list.ToArray(); } }

		public override void Add(string aKey, JSONNode aItem) { list.Add(aItem); }

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= list.Count) return null;
			var v = list[aIndex];
			list.RemoveAt(aIndex);
			return v;
		}

		/// <summary>
		/// Matches by reference, not by equal text.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode)
		{
			int i = list.FindIndex(n => ReferenceEquals(n, aNode));
			return i < 0 ? null : Remove(i);
		}

		/// <summary>The index of the first text element equal to the value, else -1.</summary>
		public int FindString(string value) { return list.FindIndex(n => n is JSONData && n.Value == value); }

		public override string ToString()
		{
			var sb = new StringBuilder("[");
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(list[i].ToString());
			}
			return sb.Append(']').ToString();
		}
	}
}
