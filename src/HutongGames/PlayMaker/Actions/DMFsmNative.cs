/*
 * Dispatches one call to the native platform layer, chosen by method, and resolves the string
 * argument from the JSON store where one is needed. Every method except InitLocale finishes at
 * once; InitLocale waits in OnUpdate.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMFsmNative : FsmStateAction
	{
		public eMethod method;
		public FsmString valueJs;

		#region Nest
		public enum eMethod
		{
			InitPlatform,
			ConnectPlatform,
			OpenUri,
			ShowWeb,
			ConnectCheck,
			InitLocale,
		}
		#endregion

		public override void Reset()
		{
			method = eMethod.InitPlatform;
			// valueJs holds a key into the JSON store, not the value itself.
			valueJs = new FsmString { UseVariable = true };
		}

		public override void OnEnter()
		{
			switch (method)
			{
				case eMethod.InitPlatform:
					FB2Native.native.Init(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm));
					break;

				case eMethod.ConnectPlatform:
					FB2Native.native.ConnectPlatform();
					break;

				case eMethod.OpenUri:
					FB2Native.native.UtilOpenUri(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm));
					break;

				case eMethod.ShowWeb:
					FB2Native.native.UtilShowWeb(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm));
					break;

				case eMethod.ConnectCheck:
					FB2Native.native.SendNative(DMNative.MakeJson("DMGooglePlus", "ConnectCheck"));
					break;

				// Removing market first makes OnUpdate wait until a platform.market entry is
				// present again; return skips Finish.
				case eMethod.InitLocale:
					if (Tables.rootJson.ContainsKey("platform")) Tables.rootJson["platform"].Remove("market");
					FB2Native.native.InitLocale();
					return;
			}

			Finish();
		}

		/// <summary>
		/// Only InitLocale reaches here unfinished.
		/// </summary>
		public override void OnUpdate()
		{
			if (Tables.rootJson.ContainsKey("platform") && Tables.rootJson["platform"].AsObject.ContainsKey("market")) Finish();
		}
	}
}
