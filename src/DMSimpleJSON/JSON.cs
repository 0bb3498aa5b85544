/*
 * Parses JSON by recursive descent, with one position i passed by reference through ReadValue,
 * ReadString, Expect and SkipSpace, so each call resumes where the last one stopped. ReadValue
 * picks a branch from the first non-space character and recurses for nested values; Parse then
 * allows only whitespace after the value.
 */
using System.Globalization;
using System.Text;

namespace DMSimpleJSON
{
	/// <summary>Reads JSON text into JSONClass, JSONArray and JSONData nodes; numbers, true, false
	/// and null are kept as their text.</summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null) return null;
			int i = 0;
			var node = ReadValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			// Leftover text fails, so "1 2" or "{}x" throws instead of returning the first value.
			if (i != aJSON.Length) throw new System.Exception("JSON parse: unexpected text at " + i);
			return node;
		}

		static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		static JSONNode ReadValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw new System.Exception("JSON parse: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				var obj = new JSONClass();
				i++;
				SkipSpace(s, ref i);
				// Checked before the loop, so "{}" gives an empty object rather than demanding a
				// quoted key.
				if (i < s.Length && s[i] == '}') { i++; return obj; }
				while (true)
				{
					SkipSpace(s, ref i);
					string key = ReadString(s, ref i);
					SkipSpace(s, ref i);
					Expect(s, ref i, ':');
					// Add keeps a repeated key in its first place with the last value.
					obj.Add(key, ReadValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				var arr = new JSONArray();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return arr; }
				while (true)
				{
					arr.Add(ReadValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					Expect(s, ref i, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ReadString(s, ref i));
			// Anything else is a bare token up to a comma, closing bracket or whitespace, stored
			// as unchecked text: "12.5", "true" and "null" all become JSONData of that text.
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0) i++;
			if (i == start) throw new System.Exception("JSON parse: unexpected '" + c + "' at " + i);
			return new JSONData(s.Substring(start, i - start));
		}

		static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c) throw new System.Exception("JSON parse: expected '" + c + "' at " + i);
			i++;
		}

		static string ReadString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			var sb = new StringBuilder();
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
			Expect(s, ref i, '"');
			return sb.ToString();
		}
	}
}
