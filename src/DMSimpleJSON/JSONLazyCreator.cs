namespace DMSimpleJSON
{
	/// <summary>
	/// What a missing key or index reads as: equals null and reads "", 0 or false. The first write
	/// through it, or a typed read, puts a real node in its place under its parent.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		JSONNode parent;
		readonly string key;
		readonly int index = -1;

		public JSONLazyCreator(JSONNode parent, string key) { this.parent = parent; this.key = key; }

		public JSONLazyCreator(JSONNode parent, int index) { this.parent = parent; this.index = index; }

		T Set<T>(T node) where T : JSONNode
		{
			if (!ReferenceEquals(parent, null))
			{
				if (key != null) parent[key] = node;
				else parent[index] = node;
				// Clearing the parent means only the first Set attaches a node; later calls return
				// a node that is not attached.
				parent = null;
			}
			return node;
		}

		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this, aIndex); }
			set { Set(new JSONArray()).Add(value); }
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { Set(new JSONClass()).Add(aKey, value); }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null) Set(new JSONArray()).Add(aItem);
			else Set(new JSONClass()).Add(aKey, aItem);
		}

		public override string Value { get { return string.Empty; } set { Set(new JSONData(value)); } }

		/// <summary>
		/// A read also writes a default, so json["hp"].AsInt on a missing key adds "hp":"0".
		/// </summary>
		public override int AsInt { get { Set(new JSONData(0)); return 0; } set { Set(new JSONData(value)); } }

		public override long AsLong { get { Set(new JSONData(0)); return 0; } set { Set(new JSONData(value.ToString())); } }

		public override float AsFloat { get { Set(new JSONData(0f)); return 0f; } set { Set(new JSONData(value)); } }

		public override double AsDouble { get { Set(new JSONData(0f)); return 0.0; } set { Set(new JSONData(value.ToString(System.Globalization.CultureInfo.InvariantCulture))); } }

		public override bool AsBool { get { Set(new JSONData(false)); return false; } set { Set(new JSONData(value)); } }

		/// <summary>
		/// Returns the attached container, so json["list"].AsArray.Add(x) builds the list in place.
		/// </summary>
		public override JSONArray AsArray { get { return Set(new JSONArray()); } }

		public override JSONClass AsObject { get { return Set(new JSONClass()); } }

		public override string ToString() { return string.Empty; }
	}
}
