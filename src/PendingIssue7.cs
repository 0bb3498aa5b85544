// TEMPORARY (bundle branch): the smallest working versions of the game's own classes that issue 7
// writes for real (numUnitAlphabet, stringMgr, fileMgr, DMScene), with the members and signatures
// the gameMgr bundle calls. Replace with issue 7's files at merge.
using System.IO;
using System.Numerics;
using UnityEngine;
using DMSimpleJSON;

/// <summary>TEMPORARY: a big whole number; operators return new objects, - stops at zero.</summary>
public class numUnitAlphabet
{
	private BigInteger num;

	public numUnitAlphabet() { }

	public numUnitAlphabet(string digits) { setStringToNum(digits); }

	public void setStringToNum(string digits)
	{
		BigInteger value;
		num = BigInteger.TryParse(digits, out value) && value > 0 ? value : BigInteger.Zero;
	}

	public string getNumToString() { return num.ToString(); }

	// TODO(issue 7): the short form with unit letters; the plain digits until then.
	public string getAlphabetStr() { return num.ToString(); }

	public bool IsZero() { return num.IsZero; }

	public static numUnitAlphabet operator +(numUnitAlphabet a, numUnitAlphabet b) { return new numUnitAlphabet { num = a.num + b.num }; }

	public static numUnitAlphabet operator -(numUnitAlphabet a, numUnitAlphabet b) { return new numUnitAlphabet { num = BigInteger.Max(a.num - b.num, BigInteger.Zero) }; }

	public static numUnitAlphabet operator *(numUnitAlphabet a, float f) { return new numUnitAlphabet { num = new BigInteger((double)a.num * f) }; }

	public static float operator /(numUnitAlphabet a, numUnitAlphabet b) { return b.num.IsZero ? 0f : (float)((double)a.num / (double)b.num); }
}

/// <summary>TEMPORARY: the text of a key in the current language.</summary>
public class stringMgr
{
	private static stringMgr _instance;

	public static stringMgr instance { get { return _instance ?? (_instance = new stringMgr()); } }

	public string getJsonToStringData(string key)
	{
		return CDTables.rootJson["language"]["arrayTranslation"][key][globalGameData.getLanguage()].Value;
	}
}

/// <summary>TEMPORARY: writes the user's tables to the save folder.</summary>
public class fileMgr
{
	private static fileMgr _instance;

	public static fileMgr instance { get { return _instance ?? (_instance = new fileMgr()); } }

	public void fileSave()
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "user.json"), CDTables.rootJson["tables"].ToString());
	}
}

