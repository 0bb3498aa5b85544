// Stand-in for PlayMaker's PlayMakerFSM component and ActionHelpers (HutongGames PlayMaker): a state
// machine on an object; events sent to it are recorded on its Fsm.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class ActionHelpers
	{
		public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
		{
			if (go == null) return null;
			foreach (var fsm in go.GetComponents<PlayMakerFSM>())
				if (string.IsNullOrEmpty(fsmName) || fsm.FsmName == fsmName) return fsm;
			return null;
		}
	}
}

public class PlayMakerFSM : MonoBehaviour
{
	HutongGames.PlayMaker.Fsm fsm;

	public HutongGames.PlayMaker.Fsm Fsm { get { return fsm ?? (fsm = new HutongGames.PlayMaker.Fsm(gameObject)); } }

	public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }

	public HutongGames.PlayMaker.FsmVariables FsmVariables { get { return Fsm.Variables; } }

	public void SendEvent(string eventName) { Fsm.Event(eventName); }
}
