/*
 * Typed constructors store text through the As setters, so new JSONData(3) holds "3", and ToString
 * always quotes it, as in {"x":"3"}.
 */
namespace DMSimpleJSON
{
	/// <summary>A JSON value, kept as its text.</summary>
	public class JSONData : JSONNode
	{
		string data;

		public JSONData(string aData) { data = aData ?? string.Empty; }

		public JSONData(int aData) { AsInt = aData; }

		public JSONData(float aData) { AsFloat = aData; }

		public JSONData(bool aData) { AsBool = aData; }

		public override string Value { get { return data; } set { data = value ?? string.Empty; } }

		public override string ToString() { return "\"" + Escape(data) + "\""; }
	}
}
