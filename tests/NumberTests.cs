/*
 * Checks the game's big-number code through its public results: numUnitAlphabet parsing, plain and
 * letter-unit formatting, and arithmetic; goldManager's three-digit groups, saved form and
 * unit-string add and subtract; and the DMTime and SmoothTime clock helpers. N and Gold build a
 * fresh object on every call, so one assertion's result never leaks into another unless a test
 * reuses the same variable. The clock case advances real frames through Run, so it depends on
 * GameTest's engine loop and Unity's Time values.
 */
using UnityEngine;
using Xunit;

/// <summary>The big numbers: numUnitAlphabet, goldManager's groups, and DMTime.</summary>
public class NumberTests : GameTest
{
	/// <summary>
	/// Wraps the string constructor so expected values read as plain digit strings; every call
	/// makes a separate object.
	/// </summary>
	static numUnitAlphabet N(string s) { return new numUnitAlphabet(s); }

	[Fact]
	public void NumUnitAlphabetRoundTripsAndShowsUnits()
	{
		// Twenty-five digits come back unchanged, a length well past what a long can hold.
		Assert.Equal("1234567890123456789012345", N("1234567890123456789012345").getNumToString());
		// Leading zeros in the input are dropped from the plain digit output.
		Assert.Equal("1234567", N("001234567").getNumToString());
		// A blank string and the default constructor both read back as zero.
		Assert.Equal("0", N(" ").getNumToString());
		Assert.Equal("0", new numUnitAlphabet().getNumToString());
		// updateSaintStat's example: hp 100 with hpValue 10 after 3 upgrades gives 130.
		Assert.Equal("130", (N("100") + N("10") * 3f).getAlphabetStr());
		// Below one thousand the letter form is the bare integer with no unit.
		Assert.Equal("999", N("999").getAlphabetStr());
		// 1050 has two groups, so unit B, and 1.05 is cut to one decimal, giving 1.0B.
		Assert.Equal("1.0B", N("1050").getAlphabetStr());
		Assert.Equal("1.2C", N("1234567").getAlphabetStr());
		// 999999 stays 999.9B: the decimal is truncated, never rounded up into 1000.0B.
		Assert.Equal("999.9B", N("999999").getAlphabetStr());
		// 1 and 78 zeros is 79 digits, 27 groups; units A to Z cover 1 to 26 groups, so 27 is AA,
		// and 28 and 29 groups below give AB and AC.
		Assert.Equal("1.0AA", N("1" + new string('0', 78)).getAlphabetStr());
		Assert.Equal("1.0AB", N("1" + new string('0', 81)).getAlphabetStr());
		Assert.Equal("12.0AC", N("12" + new string('0', 84)).getAlphabetStr());
	}

	[Fact]
	public void NumUnitAlphabetCarriesStopsAtZeroAndScales()
	{
		// The carry runs through every full group and opens a new one: 999 999 + 1 becomes 1 000
		// 000.
		Assert.Equal("1000000", (N("999999") + N("1")).getNumToString());
		var a = N("5");
		var b = N("7");
		// Taking a larger value from a smaller gives zero instead of a negative, and the next
		// assertion shows the left operand keeps its 5.
		var diff = a - b;
		Assert.True(diff.IsZero());
		Assert.Equal("5", a.getNumToString());
		Assert.False((b - a).IsZero());
		Assert.Equal("2", (b - a).getNumToString());
		// relicQuestGetData's examples: 100 at 10% gives 110, (50 + 100) * 1.5 gives 225.
		Assert.Equal("110", (N("100") + N("100") * (1 * (10f / 100))).getNumToString());
		Assert.Equal("225", ((N("50") + N("100")) * 1.5f).getNumToString());
		// 150 × 0.01 is 1.5, and the fraction is dropped to give 1.
		Assert.Equal("1", (N("150") * 0.01f).getNumToString());
		// getTotalState: 400 with aps 125 gives 320.
		Assert.Equal(320, (int)(N("400") / N("125") * 100));
		// setStringToNum reads in place, so one object set twice holds the second value.
		var shared = new numUnitAlphabet();
		shared.setStringToNum("42");
		Assert.Equal("42", shared.getNumToString());
	}

	/// <summary>
	/// Makes a goldManager on a new GameObject and loads the digits through setDBLoadGold, the
	/// entry used for saved gold, so each case starts from a known value.
	/// </summary>
	static goldManager Gold(string digits)
	{
		var gold = new GameObject("gold").AddComponent<goldManager>();
		gold.setDBLoadGold(digits);
		return gold;
	}

	[Fact]
	public void GoldManagerDocumentedExamples()
	{
		var gold = Gold("1234567");
		// The saved form pads every group to three digits: 1 234 567 becomes 001 234 567, nine
		// characters.
		Assert.Equal("001234567", gold.getDBSaveGold());
		Assert.Equal("1.2C", gold.getUserGoldStr());
		// Unlike numUnitAlphabet's letter form, goldManager gives the lowest group the unit A.
		Assert.Equal("567.0A", Gold("567").getUserGoldStr());
		// Empty input saves as a single zero, not as a padded group.
		Assert.Equal("0", Gold("").getDBSaveGold());
		// Group 26 is "AA", not a second "A".
		Assert.Equal("1.0AA", Gold("1" + new string('0', 78)).getUserGoldStr());
		// [500, 999] plus "1B" gives [500, 0, 1]; "2B" and "2.0B" add the same.
		Assert.Equal("1.0C", Gold("999500").goldPlus("1B"));
		// Two separate managers are compared, so the two unit spellings meet the same starting
		// gold.
		Assert.Equal(Gold("5500").goldPlus("2.0B"), Gold("5500").goldPlus("2B"));
	}

	[Fact]
	public void GoldManagerSubtracts()
	{
		var gold = Gold("5500");
		// 5500 − 1000 = 4500, shown as 4.5B and saved with its top group padded to 004.
		Assert.Equal("4.5B", gold.goldMinus("1B"));
		Assert.Equal("004500", gold.getDBSaveGold());
		gold = Gold("500");
		Assert.Equal("400.0A", gold.goldMinus("100A"));
		// 5500 - 600 borrows from group B: 4900.
		gold = Gold("5500");
		Assert.Equal("4.9B", gold.goldMinus("600A"));
		Assert.Equal("004900", gold.getDBSaveGold());
		// Taking more than is held returns an empty string.
		Assert.Equal("", Gold("500").goldMinus("600A"));
	}

	[Fact]
	public void GoldManagerBorrowsThroughGroupsAndDropsAnEmptiedTop()
	{
		// [2, 005, 500] − [5, 600]: 500 − 600 borrows and leaves 900; 005 − 1 − 5 borrows from the
		// 2 and leaves 999; the result is 1 999 900.
		var gold = Gold("2005500");
		gold.goldMinus("5.6B");
		Assert.Equal("001999900", gold.getDBSaveGold());
		// 1 000 005 500 − 6000 = 999 999 500; the top group falls to zero and is dropped, so the
		// saved string has no leading 000.
		gold = Gold("1000005500");
		gold.goldMinus("6B");
		Assert.Equal("999999500", gold.getDBSaveGold());
		// 1.2C means 1 200 000, and 1 234 567 − 1 200 000 = 34 567, shown as 34.5B.
		Assert.Equal("34.5B", Gold("1234567").goldMinus("1.2C"));
		gold = Gold("1239072");
		gold.goldMinus("1B");
		Assert.Equal("001238072", gold.getDBSaveGold());
		// 2003 − 5 = 1998, truncated to 1.9B.
		Assert.Equal("1.9B", Gold("2003").goldMinus("5A"));
		gold = Gold("1234567");
		// A refused subtraction returns an empty string and leaves the saved digits as they were.
		Assert.Equal("", gold.goldMinus("9C"));
		Assert.Equal("001234567", gold.getDBSaveGold());
	}

	[Fact]
	public void DMTimeTruncatesAndSmoothTimeCaps()
	{
		// Truncated, not rounded: wait for a time whose milliseconds have a fraction above a half.
		for (int i = 0; i < 3 && Time.time * 1000f % 1f <= 0.5f; i++) Run("frames 1");
		// Fails if three frames never produce a fraction above a half, since only then do floor
		// and rounding give different integers.
		Assert.True(Time.time * 1000f % 1f > 0.5f);
		Assert.Equal((int)System.Math.Floor(Time.time * 1000f), DMTime.time2Time());
		var smooth = new SmoothTime(1f);
		smooth.ResetTime();
		smooth.UpdateTime();
		// After a reset and one update at scale 1 the smoothed delta matches the frame's deltaTime
		// to four decimals.
		Assert.Equal(Time.deltaTime, smooth.LateUpdateTime(), 4);
		// A long gap since the last update is capped at 0.1.
		Run("frames 30");
		smooth.UpdateTime();
		Assert.Equal(0.1f, smooth.LateUpdateTime());
		smooth.SetOnlyTimeScale(0f);
		Assert.Equal(0f, smooth.LateUpdateTime());
		// SafetyDeltaTime is static yet reads zero after the instance's scale change, so the scale
		// reaches shared state; it is set back to 1 before the case ends.
		Assert.Equal(0f, SmoothTime.SafetyDeltaTime());
		smooth.SetTimeScale(1f);
	}
}
