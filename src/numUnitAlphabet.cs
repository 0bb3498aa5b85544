using System.Numerics;

/// <summary>
/// Big whole numbers for gold, hp and damage, kept as the decimal digits the tables store. A value
/// never drops below zero: a subtraction that would stops at 0, so payment sees a shortfall through
/// IsZero. Operators give new objects, since callers share one object between hp and totalHp.
/// </summary>
public class numUnitAlphabet {

	BigInteger num;

	public numUnitAlphabet()
	{
		num = BigInteger.Zero;
	}

	public numUnitAlphabet(string numStr)
	{
		setStringToNum(numStr);
	}

	numUnitAlphabet(BigInteger value)
	{
		num = value.Sign < 0 ? BigInteger.Zero : value;
	}

	/// <summary>
	/// Reads the digits of a table string ("125", "001234567"). Digits after a point are dropped;
	/// an empty or non-numeric string (" " marks a dead saint) reads as 0.
	/// </summary>
	public void setStringToNum(string numStr)
	{
		string digits = (numStr ?? string.Empty).Trim();
		int point = digits.IndexOf('.');
		if (point >= 0)
			digits = digits.Substring(0, point);

		if (!BigInteger.TryParse(digits, System.Globalization.NumberStyles.None, null, out num))
			num = BigInteger.Zero;
	}

	/// <summary>
	/// The full digits, for the save: "1234567" reads back as "1234567".
	/// </summary>
	public string getNumToString()
	{
		return num.ToString();
	}

	/// <summary>
	/// Short form: below 1000 the plain number ("130"); above, the top group of three digits, one
	/// digit of the next group and the top group's unit letter, lettered as goldManager letters its
	/// groups (A the ones, B thousands, C millions; past Z AA, AB ...): 1234 gives "1.2B", 1234567
	/// gives "1.2C", 1050 gives "1.0B".
	/// </summary>
	public string getAlphabetStr()
	{
		string digits = num.ToString();
		if (digits.Length <= 3)
			return digits;

		int group = (digits.Length - 1) / 3;
		int topLen = digits.Length - group * 3;

		return digits.Substring(0, topLen) + "." + digits.Substring(topLen, 1) + getUnitStr(group);
	}

	// 0 is "A", 25 "Z", 26 "AA", 27 "AB".
	static string getUnitStr(int index)
	{
		string unit = ((char)('A' + index % 26)).ToString();
		index /= 26;
		while (index > 0)
		{
			index--;
			unit = (char)('A' + index % 26) + unit;
			index /= 26;
		}
		return unit;
	}

	public bool IsZero()
	{
		return num.IsZero;
	}

	public static numUnitAlphabet operator +(numUnitAlphabet a, numUnitAlphabet b)
	{
		return new numUnitAlphabet(a.num + b.num);
	}

	/// <summary>
	/// Stops at zero: 5 - 7 gives 0.
	/// </summary>
	public static numUnitAlphabet operator -(numUnitAlphabet a, numUnitAlphabet b)
	{
		return new numUnitAlphabet(a.num - b.num);
	}

	/// <summary>
	/// Scales by a float and drops the fraction: 100 * 1.25 gives 125, 150 * 1.5 gives 225.
	/// </summary>
	public static numUnitAlphabet operator *(numUnitAlphabet a, float value)
	{
		BigInteger scale = new BigInteger(decimal.Round((decimal)value * 1000000));
		return new numUnitAlphabet(a.num * scale / 1000000);
	}

	/// <summary>
	/// The ratio as a float: 400 / 125 gives 3.2.
	/// </summary>
	public static float operator /(numUnitAlphabet a, numUnitAlphabet b)
	{
		return (float)((double)a.num / (double)b.num);
	}
}
