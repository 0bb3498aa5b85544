using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: what the Unity player and the PlayMaker runtime do for the game. It builds the
/// scenes, runs frames, and runs one command a line, returning what the command shows.
/// </summary>
public static class Host
{
	/// <summary>Which of the game's components each scene starts, by object path.</summary>
	static readonly Dictionary<string, (string path, Type component)[]> scenes = new Dictionary<string, (string, Type)[]>();

	static readonly Assembly game = typeof(CDTables).Assembly;

	static Host()
	{
		EngineLoop.sceneBuilder = Build;
		Application.platform = RuntimePlatform.Android;
	}

	static void Build(string name)
	{
		if (!scenes.TryGetValue(name, out var parts))
		{
			Debug.LogWarning("no scene named " + name);
			return;
		}
		foreach (var (path, component) in parts) EngineLoop.Find(path, true).AddComponent(component);
	}

	/// <summary>Runs one command line and returns what it shows.</summary>
	public static string Run(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		var rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "scene":
				SceneManager.LoadScene(rest);
				EngineLoop.EndOfFrame();
				return "scene " + SceneManager.GetActiveScene().name;
			case "frames":
				int n = words.Length > 1 ? int.Parse(words[1]) : 1;
				for (int i = 0; i < n; i++) EngineLoop.Frame();
				return "time " + Time.time.ToString("F2");
			case "send":
				return Send(words.Skip(1).ToArray());
			case "db":
				var node = CDTables.instance.GetData(rest);
				return node == null ? "null" : node is DMSimpleJSON.JSONData ? node.Value : node.ToString();
			case "action":
				return RunAction(words[1], words.Skip(2).ToArray());
			case "server":
				return rest == "stop" ? Services.StopServer() : Services.StartServer();
			default:
				return "unknown command " + words[0];
		}
	}

	/// <summary>send PATH METHOD [ARG]: the longest leading words that name an object are its path.</summary>
	static string Send(string[] words)
	{
		for (int i = words.Length - 1; i >= 1; i--)
		{
			var go = EngineLoop.Find(string.Join(" ", words.Take(i)), false);
			if (go == null) continue;
			var arg = words.Length > i + 1 ? string.Join(" ", words.Skip(i + 1)) : null;
			go.SendMessage(words[i], arg, SendMessageOptions.RequireReceiver);
			EngineLoop.EndOfFrame();
			return "sent " + words[i] + " to " + go.name;
		}
		return "no object at " + (words.Length > 0 ? words[0] : "");
	}

	/// <summary>
	/// Runs one action on a new Fsm owned by a new object: Reset, the fields given, OnEnter, then
	/// OnUpdate a frame at a time until it finishes, sends an event or 300 frames pass, OnExit.
	/// </summary>
	public static string RunAction(string name, string[] fields)
	{
		var type = game.GetTypes().FirstOrDefault(t => t.Name == name && typeof(FsmStateAction).IsAssignableFrom(t));
		if (type == null) return "no action " + name;
		var owner = new GameObject(name);
		Services.Fit(name, owner);
		var fsm = new Fsm(owner);
		var action = (FsmStateAction)Activator.CreateInstance(type);
		action.Fsm = fsm;
		action.Reset();
		var arrays = new Dictionary<FieldInfo, List<object>>();
		foreach (var f in fields)
		{
			int eq = f.IndexOf('=');
			var field = type.GetField(f.Substring(0, eq), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (field == null) return "no field " + f.Substring(0, eq);
			var text = f.Substring(eq + 1);
			if (field.FieldType.IsArray)
			{
				if (!arrays.ContainsKey(field)) arrays[field] = new List<object>();
				arrays[field].Add(Make(field.FieldType.GetElementType(), field.Name, text));
			}
			else field.SetValue(action, Make(field.FieldType, field.Name, text));
		}
		foreach (var a in arrays)
		{
			var array = Array.CreateInstance(a.Key.FieldType.GetElementType(), a.Value.Count);
			for (int i = 0; i < a.Value.Count; i++) array.SetValue(a.Value[i], i);
			a.Key.SetValue(action, array);
		}
		// PlayMaker loads an array field the scene left empty as an empty array, not null.
		foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (field.FieldType.IsArray && field.GetValue(action) == null) field.SetValue(action, Array.CreateInstance(field.FieldType.GetElementType(), 0));
		action.OnEnter();
		for (int frame = 0; frame < 300 && !action.Finished && !fsm.StateEnded; frame++)
		{
			EngineLoop.Frame();
			action.OnUpdate();
		}
		action.OnExit();
		EngineLoop.EndOfFrame();
		var sb = new StringBuilder();
		sb.Append(name).Append(": events [").Append(string.Join(", ", fsm.SentEvents)).Append("] finished ").Append(action.Finished.ToString().ToLower());
		foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (!IsFsmValue(field.FieldType)) continue;
			sb.Append('\n').Append("  ").Append(field.Name).Append(" = ").Append(Show(field.GetValue(action)));
		}
		UnityEngine.Object.Destroy(owner);
		return sb.ToString();
	}

	static bool IsFsmValue(Type t)
	{
		if (t.IsArray) t = t.GetElementType();
		return typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmEvent) || t == typeof(FsmVar);
	}

	static string Show(object value)
	{
		if (value == null) return "None";
		if (value is Array array) return "[" + string.Join(", ", array.Cast<object>().Select(Show)) + "]";
		if (value is NamedVariable v && v.IsNone) return "None";
		return value.ToString();
	}

	/// <summary>A field's value from its text: Fsm variables and plain values by text, events by
	/// name, objects by path.</summary>
	static object Make(Type type, string name, string text)
	{
		if (type == typeof(FsmEvent)) return FsmEvent.GetFsmEvent(text);
		if (typeof(NamedVariable).IsAssignableFrom(type))
		{
			var v = (NamedVariable)Activator.CreateInstance(type);
			v.Name = name;
			var valueType = type.GetProperty("Value").PropertyType;
			v.RawValue = Make(valueType, name, text);
			return v;
		}
		if (type == typeof(FsmOwnerDefault))
			return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = EngineLoop.Find(text, true) };
		if (type == typeof(string)) return text;
		if (type == typeof(GameObject)) return EngineLoop.Find(text, true);
		if (type.IsEnum) return Enum.Parse(type, text);
		return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}
