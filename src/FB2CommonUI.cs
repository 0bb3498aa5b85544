using UnityEngine;

/// <summary>
/// The card game's common UI: the scene object "FB2CommonUI", whose PlayMakerFSM shows the loading
/// overlay on "UI / WAIT ON" with the text of its string variable "waitText", and hides it on
/// "UI / WAIT OFF".
/// </summary>
public static class FB2CommonUI
{
	public static PlayMakerFSM GetCommonUI()
	{
		return GameObject.Find("FB2CommonUI").GetComponent<PlayMakerFSM>();
	}
}
