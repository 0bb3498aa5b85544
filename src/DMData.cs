using System;
using System.Globalization;
using UnityEngine;
using DMSimpleJSON;

/// <summary>
/// The studio's conversions between text, numbers and JSON. Text that does not parse reads as 0
/// or false.
/// </summary>
public static class DMData
{
	public static int toInt(this string value)
	{
		int i;
		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
		{
			return i;
		}
		return (int)toFloat(value);
	}

	public static int toInt(this object value)
	{
		return toInt(value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	public static float toFloat(this string value)
	{
		float f;
		return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
	}

	public static float toFloat(this object value)
	{
		return toFloat(value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	/// <summary>"true" in any case, or a number other than 0.</summary>
	public static bool toBool(this string value)
	{
		bool b;
		return bool.TryParse(value, out b) ? b : toFloat(value) != 0f;
	}

	/// <summary>int.TryParse over invariant text; false leaves 0.</summary>
	public static bool tryInt(string value, out int result)
	{
		return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
	}

	/// <summary>float.TryParse over invariant text; false leaves 0.</summary>
	public static bool tryFloat(string value, out float result)
	{
		return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
	}

	/// <summary>Typed text: "3" gives a boxed int, "0.5" a boxed float, anything else the string.</summary>
	public static object String2Object(string value)
	{
		int i;
		float f;
		if (tryInt(value, out i))
		{
			return i;
		}
		if (tryFloat(value, out f))
		{
			return f;
		}
		return value;
	}

	public enum eCompare
	{
		Equal = 0,
		LessThan = 1,
		GreaterThan = 2,
		LessEqual = 3,
		GreaterEqual = 4
	}

	/// <summary>
	/// a against b (values from String2Object): two numbers (int or float) compare as numbers,
	/// so 10 is greater than 9; anything else compares as text (ordinal).
	/// </summary>
	public static bool Compare(object a, object b, eCompare compare)
	{
		int order;
		if ((a is int || a is float) && (b is int || b is float))
		{
			order = toFloat(a).CompareTo(toFloat(b));
		}
		else
		{
			order = string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
		}
		switch (compare)
		{
		case eCompare.LessThan: return order < 0;
		case eCompare.GreaterThan: return order > 0;
		case eCompare.LessEqual: return order <= 0;
		case eCompare.GreaterEqual: return order >= 0;
		default: return order == 0;
		}
	}

	/// <summary>Copies every entry of src into dest, replacing entries of the same key.</summary>
	public static void ReplaceJson(JSONClass dest, JSONClass src)
	{
		foreach (var pair in src.Dict)
		{
			dest[pair.Key] = pair.Value;
		}
	}

	#region JSON of the engine's value types: objects of named numbers, e.g. {"x":"1","y":"2","z":"3"}; a missing node reads as zeros
	private static float Number(JSONNode json, string key)
	{
		return json == null ? 0f : json[key].AsFloat;
	}

	private static JSONNode Numbers(string[] keys, params float[] values)
	{
		JSONClass json = new JSONClass();
		for (int i = 0; i < keys.Length; i++)
		{
			json[keys[i]] = values[i].ToString(CultureInfo.InvariantCulture);
		}
		return json;
	}

	public static JSONNode Vector2toJson(this Vector2 v)
	{
		return Numbers(new[] { "x", "y" }, v.x, v.y);
	}

	public static Vector2 Json2Vector2(JSONNode json)
	{
		return new Vector2(Number(json, "x"), Number(json, "y"));
	}

	public static JSONNode Vector3toJson(this Vector3 v)
	{
		return Numbers(new[] { "x", "y", "z" }, v.x, v.y, v.z);
	}

	public static Vector3 Json2Vector3(JSONNode json)
	{
		return new Vector3(Number(json, "x"), Number(json, "y"), Number(json, "z"));
	}

	public static JSONNode Color2Json(Color c)
	{
		return Numbers(new[] { "r", "g", "b", "a" }, c.r, c.g, c.b, c.a);
	}

	public static Color Json2Color(JSONNode json)
	{
		return new Color(Number(json, "r"), Number(json, "g"), Number(json, "b"), Number(json, "a"));
	}

	public static JSONNode Rect2Json(Rect r)
	{
		return Numbers(new[] { "x", "y", "width", "height" }, r.x, r.y, r.width, r.height);
	}

	public static JSONNode Quatenion2Json(Quaternion q)
	{
		return Numbers(new[] { "x", "y", "z", "w" }, q.x, q.y, q.z, q.w);
	}
	#endregion
}
