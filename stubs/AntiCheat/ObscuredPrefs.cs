// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.Storage), prefs kept
// obscured over PlayerPrefs. The game only names it (gameMgr.IapResults.cs aliases PlayerPrefs to it and calls
// none of its members), so it holds nothing.
namespace CodeStage.AntiCheat.Storage
{
	public static class ObscuredPrefs { }
}
