using UnityEngine;
using DMSimpleJSON;

/// <summary>
/// The bridge to the device's native plug-in. A message is a JSON object naming the native class
/// and method; the plug-in answers through ReciveNative, and each answer (it carries its "method")
/// goes to reciveCall. The first read of instance creates the object "DMNative" with the card
/// game's bridge FB2Native, so DMNative.instance and FB2Native.native are one object.
/// </summary>
public class DMNative : MonoBehaviour
{
	private static DMNative _instance;

	public event DMDelagate.CallbackJson reciveCall;

	public static DMNative instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("DMNative", new System.Type[]{typeof(FB2Native)});
				_instance = obj.GetComponent<DMNative>();
			}

			return _instance;
		}
	}

	protected virtual void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static JSONNode MakeJson(string className, string method)
	{
		JSONClass json = new JSONClass();
		json["class"] = className;
		json["method"] = method;
		return json;
	}

	public void SendNative(JSONNode json)
	{
		NativePlugin.SendNative(json.ToString());
	}

	/// <summary>
	/// The plug-in's answer, sent to this object by name.
	/// </summary>
	void ReciveNative(string message)
	{
		JSONNode json = JSON.Parse(message);
		if (reciveCall != null) reciveCall(json);
	}
}
