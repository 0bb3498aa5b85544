using DMSimpleJSON;

/// <summary>
/// The card game's name for the table tree that CDTables holds, with the level rules over an exp
/// table {"0":t0,"1":t1,...} of cumulative thresholds: the level is the number of thresholds
/// reached.
/// </summary>
public class Tables
{
	private static Tables _instance;

	public static Tables instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Tables();
			}
			return _instance;
		}
	}

	public static JSONClass rootJson
	{
		get { return CDTables.rootJson; }
	}

	public JSONNode GetData(string path)
	{
		return CDTables.instance.GetData(path);
	}

	/// <summary>The character table, by id.</summary>
	public JSONNode chaJson
	{
		get { return rootJson["characters"]; }
	}

	/// <summary>The stat curves, by stat name.</summary>
	public JSONNode statJson
	{
		get { return rootJson["stat"]; }
	}

	public JSONNode GetSkill(string skillKey)
	{
		return rootJson["skill"][skillKey];
	}

	/// <summary>{"0":100,"1":250}: exp 99 gives 0, 150 gives 1, 250 and more give 2 (the count).</summary>
	public static int GetLv(JSONClass table, int exp)
	{
		int lv = 0;
		while (lv < table.Count && exp >= table[lv.ToString()].AsInt)
		{
			lv++;
		}
		return lv;
	}

	/// <summary>The exp at which a level starts: 0 for level 0, else the threshold before it.</summary>
	public static int GetExp(JSONClass table, int lv)
	{
		return lv <= 0 ? 0 : table[(lv - 1).ToString()].AsInt;
	}

	/// <summary>The table entry for a level, or null past the table.</summary>
	public static JSONNode GetExpNode(JSONClass table, int lv)
	{
		return table.ContainsKey(lv.ToString()) ? table[lv.ToString()] : null;
	}

	/// <summary>How far exp lies from its level's start to the next threshold, 0 to 1; 1 at the top level.</summary>
	public static float GetRemainderRatio(JSONClass table, int exp)
	{
		int lv = GetLv(table, exp);
		if (lv == table.Count)
		{
			return 1f;
		}
		int last = GetExp(table, lv);
		int next = table[lv.ToString()].AsInt;
		return next == last ? 1f : (float)(exp - last) / (next - last);
	}
}
