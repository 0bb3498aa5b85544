using System;
using System.Globalization;
using DMSimpleJSON;
using UnityEngine;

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

	/// <summary>{"x":1,"y":2,"z":3}; a missing node or axis reads 0.</summary>
	public static Vector3 Json2Vector3(JSONNode json)
	{
		if (json == null)
		{
			return Vector3.zero;
		}
		return new Vector3(toFloat(json["x"].Value), toFloat(json["y"].Value), toFloat(json["z"].Value));
	}

	/// <summary>{"r":1,"g":0,"b":0,"a":1}; a missing node reads white and a missing alpha 1.</summary>
	public static Color Json2Color(JSONNode json)
	{
		if (json == null)
		{
			return Color.white;
		}
		return new Color(toFloat(json["r"].Value), toFloat(json["g"].Value), toFloat(json["b"].Value), json["a"] == null ? 1f : toFloat(json["a"].Value));
	}
}
