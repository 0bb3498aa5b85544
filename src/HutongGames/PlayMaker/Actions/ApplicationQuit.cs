/*
 * Ends the application on entering the state by disposing the wrapper object for each thread of
 * the current process, then killing the process.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Application)]
	[Tooltip("Quits the player application.")]
	public class ApplicationQuit : FsmStateAction
	{
		public override void Reset()
		{
			
		}

		public override void OnEnter()
		{
			var threads = System.Diagnostics.Process.GetCurrentProcess().Threads;
			foreach (System.Diagnostics.ProcessThread thread in threads)
				thread.Dispose();
		// Kill ends the process without an orderly shutdown, so the Finish call after it is not
		// expected to run.
		System.Diagnostics.Process.GetCurrentProcess().Kill();
			Finish();
		}
	}
}
