using UnityEngine;
using UnityEngine.SceneManagement;
using DMSimpleJSON;

/// <summary>
/// The loading scene's start: with the tables loaded it sets up the store through IAPMgr, and when
/// the store answers it loads the game scene.
/// </summary>
public class startScene : MonoBehaviour {
	/// <summary>Set on quit: the loading start must not start the game any more.</summary>
	public static bool notStart;

	void Start () {
		if (notStart) {
			return;
		}
		// The first read loads the tables (DB with the save laid over it) if nothing has yet.
		JSONNode tables = CDTables.rootJson;

		IAPMgr.instance.initProductList (initProductListComplete);
	}

	// The game starts whether the store could be set up or not; a purchase checks MadIAP.available.
	private void initProductListComplete(bool success) {
		SceneManager.LoadScene ("game");
	}
}
