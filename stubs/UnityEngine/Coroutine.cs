// Stand-in for Unity's coroutines (Unity engine): Coroutine and the yield instructions. A routine runs
// to its first yield at once, then on the frames of EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int waitFrame;
		float until;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			running.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in running.ToArray())
				if (c.owner == (object)owner && which(c)) c.Kill();
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal void Kill()
		{
			done = true;
			running.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= waitFrame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= until;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= until;
				case Coroutine other: return other.done;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				default: return true;
			}
		}

		internal void Step()
		{
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Kill();
					return;
				}
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				wait = y;
				waitFrame = Time.frameCount;
				if (y is WaitForSeconds s) until = Time.time + s.seconds;
				if (y is WaitForSecondsRealtime r) until = Time.realtimeSinceStartup + r.seconds;
				if (y is Coroutine other && other.done) continue;
				return;
			}
			Kill();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Unity's WaitForSecondsRealtime derives from CustomYieldInstruction; here it is a plain
	/// YieldInstruction that Ready times against Time.realtimeSinceStartup.
	/// </summary>
	public class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Unlike Unity's class, this one is not an IEnumerator, so Step never nests it; Ready polls
	/// keepWaiting instead, starting on the frame after the yield.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
}
