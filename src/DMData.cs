using System;
using System.Globalization;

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

	/// <summary>Copies every key of src into dest, over the value dest has under it.</summary>
	public static void ReplaceJson(DMSimpleJSON.JSONClass dest, DMSimpleJSON.JSONClass src)
	{
		foreach (System.Collections.Generic.KeyValuePair<string, DMSimpleJSON.JSONNode> pair in src.Dict)
		{
			dest[pair.Key] = pair.Value;
		}
	}
}
