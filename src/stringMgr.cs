using DMSimpleJSON;

/// <summary>
/// The game's texts: language/arrayTranslation/&lt;key&gt;/&lt;language&gt; in the tables, for the language
/// globalGameData.getLanguage() names ("kr", "en" ...).
/// </summary>
public class stringMgr
{
	private static stringMgr _instance;

	public static stringMgr instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new stringMgr();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The text of key in the current language, read as gameMgr.getFellowInfo reads a name: a key
	/// the table lacks gives an empty string.
	/// </summary>
	public string getJsonToStringData(string key)
	{
		JSONNode translation = CDTables.rootJson["language"]["arrayTranslation"];
		return translation[key][globalGameData.getLanguage()].Value;
	}
}
