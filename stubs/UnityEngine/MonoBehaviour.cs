// Stand-in for UnityEngine.MonoBehaviour (Unity engine): scripts with coroutines and delayed calls.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines go to Coroutine.Start and Stop, and Invoke calls go to EngineLoop's schedule,
	/// with -1 as the repeat rate for a single call.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Messages.Invoke(this, methodName, value, true) as IEnumerator;
			return routine == null ? null : Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Coroutine.Stop(this, c => c.methodName == methodName); }

		public void StopCoroutine(IEnumerator routine) { Coroutine.Stop(this, c => c.Runs(routine)); }

		public void StopCoroutine(Coroutine routine) { Coroutine.Stop(this, c => c == routine); }

		public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { EngineLoop.Schedule(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.Schedule(this, methodName, time, repeatRate); }

		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
