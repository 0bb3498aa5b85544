/*
 * Loads a GIF clip into the GIF component on target and finishes at once. The clip comes either
 * from a TextAsset under a Resources folder or through the asset manager.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMLoadGif : FsmStateAction
	{
		[CheckForComponent(typeof(zneGifComponent))]
		public FsmGameObject target;

		public FsmString pathJs;

		public override void Reset()
		{
			target = null;
			pathJs = "/DB/";
		}

		public override void OnEnter()
		{
			string path = JsonPlaymaker.GetStringFromKey(pathJs.Value, Fsm);

			if (path.Contains("Resources"))
			{
				// Adding 10 skips "Resources" and the separator after it, so
				// "Assets/Resources/Gif/a.bytes" becomes "Gif/a.bytes" and then "Gif/a", because
				// Resources.Load takes no extension.
				path = path.Substring(path.LastIndexOf("Resources") + 10);
				path = path.Substring(0, path.LastIndexOf("."));

				var textAsset = Resources.Load<TextAsset>(path);
				var bytes = textAsset.bytes;

				if (target.Value)
				{
					zneGifComponent zne = target.Value.GetComponent<zneGifComponent>();
					zne.LoadGifClipByStream(new System.IO.MemoryStream(bytes));
				}
			}
			else
			{
				var asset = DMAssetManager.instance.LoadAsset<DMGif>(path);

				if (target.Value)
				{
					zneGifComponent zne = target.Value.GetComponent<zneGifComponent>();
					zne.LoadGifClipByStream((asset.mainObj as DMGif.DMStream).stream);
				}
			}

			Finish();
		}
	}
}
