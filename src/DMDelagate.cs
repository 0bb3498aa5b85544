using DMSimpleJSON;

/// <summary>The studio's callback types.</summary>
public class DMDelagate
{
	public delegate void Callback();

	public delegate void CallbackJson(JSONNode json);
}
