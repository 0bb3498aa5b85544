/*
 * Waits until the GIF component on target has stopped after moving past its first frame, then
 * sends stop and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMIsPlayGif : FsmStateAction
	{
		[CheckForComponent(typeof(zneGifComponent))]
		public FsmGameObject target;

		public FsmEvent stop;

		#region private
		zneGifComponent zne;
		#endregion

		public override void Reset()
		{
			target = null;
			stop = null;
		}

		public override void OnEnter()
		{
			zne = target.Value.GetComponent<zneGifComponent>();
		}

		public override void OnUpdate()
		{
			// Checking the frame index keeps a clip that has not yet started from counting as
			// stopped.
			if (zne._is_playing == false && zne._last_set_frame_index > 0)
			{
				Fsm.Event(stop);
				Finish();
			}
		}
	}



}
