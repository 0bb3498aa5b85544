// Stand-in for UnityEngine.Input (Unity engine): the host queues touches and keys for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Queued touches and keys become one frame's input at BeginFrame and are dropped at EndFrame.
	/// </summary>
	public static class Input
	{
		static readonly List<Touch> nextTouches = new List<Touch>();
		static readonly List<KeyCode> nextKeys = new List<KeyCode>();
		static Touch[] frameTouches = new Touch[0];
		static readonly List<KeyCode> frameKeys = new List<KeyCode>();

		/// <summary>The object the current touch begins over (NGUI's hovered object).</summary>
		public static GameObject touchedObject { get; private set; }
		static GameObject nextTouched;

		/// <summary>Host: a touch that begins over the object on the next frame.</summary>
		public static void QueueTouch(GameObject over)
		{
			var p = over ? over.transform.position : Vector3.zero;
			nextTouches.Add(new Touch { fingerId = nextTouches.Count, phase = TouchPhase.Began, position = new Vector2(p.x, p.y) });
			nextTouched = over;
		}

		/// <summary>Host: a key pressed on the next frame.</summary>
		public static void QueueKey(KeyCode key) { nextKeys.Add(key); }

		internal static void BeginFrame()
		{
			frameTouches = nextTouches.ToArray();
			frameKeys.Clear();
			frameKeys.AddRange(nextKeys);
			touchedObject = nextTouched;
			nextTouches.Clear();
			nextKeys.Clear();
			nextTouched = null;
		}

		internal static void EndFrame()
		{
			frameTouches = new Touch[0];
			frameKeys.Clear();
			touchedObject = null;
		}

		public static int touchCount { get { return frameTouches.Length; } }

		public static Touch[] touches { get { return frameTouches; } }

		public static Touch GetTouch(int index) { return frameTouches[index]; }

		public static bool anyKeyDown { get { return frameKeys.Count > 0 || frameTouches.Length > 0; } }

		public static bool anyKey { get { return anyKeyDown; } }

		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }

		/// <summary>
		/// Same as GetKeyDown here; Unity's GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return frameKeys.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return button == 0 && frameTouches.Length > 0; }

		public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }

		/// <summary>
		/// Always false here; Unity gives true on the frame a button is released.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, Home, Menu, Mouse0, Mouse1, Mouse2
	}
}
