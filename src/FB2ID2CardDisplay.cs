using System.Collections.Generic;
using HutongGames.PlayMaker;
using DMSimpleJSON;

/// <summary>
/// Builds the card a screen shows: the table entry of the card's id with the user's own values
/// (level, exp, traits...) laid over it, so a user value wins over the table's.
/// </summary>
public static class FB2ID2CardDisplay
{
	/// <summary>
	/// The card the user holds in a slot ("athlete", "bat"): userKey names the user, user[slot]
	/// holds the card's values, and its "id" (if any) names its entry in the table named after
	/// the slot (e.g. bat/b00).
	/// </summary>
	public static JSONNode Key2Card(string userKey, string slot, bool clone, Fsm fsm)
	{
		JSONNode userCard = JsonPlaymaker.GetJsonFromKey(userKey, fsm)[slot];
		JSONNode id = userCard["id"];
		JSONNode tableCard = id == null ? null : Tables.instance.GetData(slot + "/" + id.Value);
		return Key2Card(userCard, tableCard == null ? null : tableCard.AsObject, clone);
	}

	/// <summary>
	/// The table entry with the user's values laid over it; a null user card gives the table's
	/// card alone. With clone the card holds copies, else it shares the nodes it was built from.
	/// </summary>
	public static JSONNode Key2Card(JSONNode userCard, JSONClass tableCard, bool clone)
	{
		JSONClass card = new JSONClass();
		Lay(card, tableCard, clone);
		Lay(card, userCard == null ? null : userCard.AsObject, clone);
		return card;
	}

	private static void Lay(JSONClass card, JSONClass from, bool clone)
	{
		if (from == null)
		{
			return;
		}
		foreach (KeyValuePair<string, JSONNode> pair in from.Dict)
		{
			card[pair.Key] = clone ? Copy(pair.Value) : pair.Value;
		}
	}

	private static JSONNode Copy(JSONNode node)
	{
		return node.GetType() == typeof(JSONData) ? new JSONData(node.Value) : JSON.Parse(node.ToString());
	}
}
