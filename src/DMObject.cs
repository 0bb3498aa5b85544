/// <summary>Any asset loaded by DMAssetManager.</summary>
public class DMObject
{
	public UnityEngine.Object mainObj;
}
