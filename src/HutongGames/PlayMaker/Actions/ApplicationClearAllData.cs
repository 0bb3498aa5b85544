/*
 * Wipes locally stored data on entering the state: Unity's asset bundle cache, the DMDataPrefs
 * store, then each file in the persistent data folder, before finishing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Application)]
	[Tooltip("Quits the player application.")]
	public class ApplicationClearAllData : FsmStateAction
	{
		public override void Reset()
		{
			
		}

		public override void OnEnter()
		{
			Caching.CleanCache();
			DMDataPrefs.DeleteAll();
			// GetFiles is not recursive, so subfolders and their contents are left in place.
			var files = System.IO.Directory.GetFiles(DMString.persistentDataPath);
			foreach (var f in files)
				System.IO.File.Delete(f);
			Finish();
		}
	}
}
