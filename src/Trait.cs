using System;
using System.Collections.Generic;
using DMSimpleJSON;

/// <summary>
/// The trait rules over a side's play JSON ({user, athlete, opponent}). A condition object maps a
/// path in the play JSON to [compare, value], e.g. {"athlete/cha/grade": ["GreaterEqual", 2]},
/// and holds when every entry does. An ability is a list of [path, "+" or "-", amount], e.g.
/// [["athlete/mult/power", "+", 0.1]], added into the athlete's mult, add or keep that
/// Play.GetStat reads.
/// </summary>
public static class Trait
{
	public static bool CheckWhere(JSONClass play, JSONClass where)
	{
		foreach (KeyValuePair<string, JSONNode> term in where.Dict)
		{
			JSONNode value = Find(play, term.Key);
			DMData.eCompare compare = (DMData.eCompare)Enum.Parse(typeof(DMData.eCompare), term.Value[0].Value);
			if (!DMData.Compare(DMData.String2Object(value.Value), DMData.String2Object(term.Value[1].Value), compare))
			{
				return false;
			}
		}
		return true;
	}

	public static void ApplyAbility(JSONClass play, JSONArray ability)
	{
		foreach (JSONNode entry in ability.Childs)
		{
			string path = entry[0].Value;
			int last = path.LastIndexOf('/');
			JSONNode parent = play;
			foreach (string key in path.Substring(0, last + 1).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				parent = parent[key].AsObject;
			}
			string stat = path.Substring(last + 1);
			float amount = entry[2].AsFloat;
			if (entry[1].Value == "-")
			{
				amount = -amount;
			}
			parent[stat].AsFloat = parent[stat].AsFloat + amount;
		}
	}

	private static JSONNode Find(JSONNode node, string path)
	{
		foreach (string key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			node = node[key];
		}
		return node;
	}
}
