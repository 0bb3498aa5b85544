using UnityEngine;

public class startScene : MonoBehaviour {
	/// <summary>Set on quit: the loading start must not start the game any more.</summary>
	public static bool notStart;

	// TODO(issue 11): the loading scene's start: unless notStart, make sure the tables are loaded,
	// call IAPMgr.instance.initProductList with a MadIAP.InitDelegate, and load the game scene.
}
