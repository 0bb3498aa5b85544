// Stand-in for NGUI's EventDelegate (NGUI): a callback in a list, called once or every time the
// list is executed.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;
	readonly MonoBehaviour target;
	readonly string methodName;
	public bool oneShot;

	public EventDelegate(Callback call) { callback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid { get { return callback != null || target != null && !string.IsNullOrEmpty(methodName); } }

	public void Execute()
	{
		if (callback != null) callback();
		else if (target != null) target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray())
		{
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>
	/// Unlike NGUI, which hands back the entry already holding an equal callback, this stub appends
	/// a duplicate, which then runs twice per Execute.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		var d = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(d);
		return d;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) { return list.RemoveAll(d => d.callback == callback) > 0; }

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list.Remove(ev); }
}
