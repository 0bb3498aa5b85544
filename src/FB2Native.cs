using UnityEngine;
using DMSimpleJSON;

/// <summary>
/// The card game's native calls: platform sign-in, links, the in-app web view and the locale. It
/// is the DMNative object itself. The answer to InitLocale writes the device's locale and store to
/// platform/locale and platform/market of the tables.
/// </summary>
public class FB2Native : DMNative
{
	public static FB2Native native
	{
		get
		{
			return (FB2Native)instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		reciveCall += Recive;
	}

	public void Init(string value)
	{
		JSONNode json = MakeJson("DMGooglePlus", "Init");
		json["value"] = value;
		SendNative(json);
	}

	public void ConnectPlatform()
	{
		SendNative(MakeJson("DMGooglePlus", "Connect"));
	}

	public void UtilOpenUri(string uri)
	{
		JSONNode json = MakeJson("DMUtil", "OpenUri");
		json["uri"] = uri;
		SendNative(json);
	}

	public void UtilShowWeb(string url)
	{
		JSONNode json = MakeJson("DMUtil", "ShowWeb");
		json["url"] = url;
		SendNative(json);
	}

	public void InitLocale()
	{
		SendNative(MakeJson("DMUtil", "InitLocale"));
	}

	void Recive(JSONNode json)
	{
		if (json["method"].Value == "InitLocale")
		{
			Tables.rootJson["platform"]["locale"] = json["locale"].Value;
			Tables.rootJson["platform"]["market"] = json["market"].Value;
		}
	}
}
