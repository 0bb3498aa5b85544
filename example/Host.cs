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
	static readonly Dictionary<string, (string path, Type component)[]> scenes = new Dictionary<string, (string, Type)[]>
	{
		// The idle game: gameMgr, the touch input and the camera that follows the fight; the
		// managers are singletons that create themselves.
		["game"] = new[] { ("/root/gameMgr", typeof(gameMgr)), ("/root/inputMgr", typeof(inputMgr)), ("/root/game Root/gameCamera", typeof(followCam)) },
		// The title: startTouchBar's stone-breaking touch intro over "UI Root" (its fields are the
		// root's children), with the camera it shakes; after a rebirth the game comes back to the
		// same title under another name.
		["mainTitle"] = new[] { ("/root/UI Root", typeof(startTouchBar)), ("/root/UI Root/mainCamera", typeof(shakeCam)) },
		["formerTitle"] = new[] { ("/root/UI Root", typeof(startTouchBar)), ("/root/UI Root/mainCamera", typeof(shakeCam)) },
		// The loading scene: the game's loading start sets up the store and loads the game scene.
		["loading"] = new[] { ("/root/startScene", typeof(startScene)) },
	};

	/// <summary>Objects a scene holds that keep themselves across scenes (DontDestroyOnLoad), so a
	/// scene builds them only when none is left from before: the analytics object with its tracker.</summary>
	static readonly Dictionary<string, (string path, Type component)[]> keptParts = new Dictionary<string, (string, Type)[]>
	{
		["game"] = new[] { ("/googleAnalyticsMgr", typeof(googleAnalyticsMgr)) },
	};

	/// <summary>The marks a scene places before its scripts wake: the battlefield's spawn points
	/// (gameMgr takes each point's children, the point itself first and never used).</summary>
	static readonly Dictionary<string, (string path, Vector3 position)[]> marks = new Dictionary<string, (string, Vector3)[]>
	{
		["game"] = new[]
		{
			("/root/game Root/gameMap/PlayerSpawnPoint/1", new Vector3(-1.2f, -0.3f, 0f)), ("/root/game Root/gameMap/PlayerSpawnPoint/2", new Vector3(-1.0f, -0.2f, 0f)),
			("/root/game Root/gameMap/PlayerSpawnPoint/3", new Vector3(-0.8f, -0.4f, 0f)), ("/root/game Root/gameMap/PlayerSpawnPoint/4", new Vector3(-0.6f, -0.3f, 0f)),
			("/root/game Root/gameMap/PlayerSpawnPoint/5", new Vector3(-0.4f, -0.3f, 0f)),
			("/root/game Root/gameMap/SpawnPoint/1", new Vector3(1.2f, -0.3f, 0f)), ("/root/game Root/gameMap/SpawnPoint/2", new Vector3(1.0f, -0.2f, 0f)),
			("/root/game Root/gameMap/SpawnPoint/3", new Vector3(0.8f, -0.4f, 0f)), ("/root/game Root/gameMap/SpawnPoint/4", new Vector3(0.6f, -0.3f, 0f)),
			("/root/game Root/gameMap/SpawnPoint/5", new Vector3(0.4f, -0.3f, 0f)),
			("/root/game Root/gameMap/PotalSpawnPoint/player", new Vector3(-1.6f, -0.2f, 0f)), ("/root/game Root/gameMap/PotalSpawnPoint/enemy", new Vector3(1.6f, -0.2f, 0f)),
		},
	};

	static readonly Assembly game = typeof(CDTables).Assembly;

	static Host()
	{
		EngineLoop.sceneBuilder = Build;
		Application.platform = RuntimePlatform.Android;
		// In Unity the game and NGUI share one assembly, so a tween's type name alone finds it.
		AppDomain.CurrentDomain.TypeResolve += (sender, e) => typeof(UITweener).Assembly.GetType(e.Name) != null ? typeof(UITweener).Assembly : null;
	}

	static void Build(string name)
	{
		if (!scenes.TryGetValue(name, out var parts))
		{
			Debug.LogWarning("no scene named " + name);
			return;
		}
		// Entered directly rather than through the loading scene, the game finds the store set up as
		// the loading start leaves it.
		if (name == "game" && !MadIAP.instance.available) IAPMgr.instance.initProductList(null);
		if (marks.TryGetValue(name, out var points)) foreach (var (path, position) in points) EngineLoop.Find(path, true).transform.position = position;
		if (keptParts.TryGetValue(name, out var kept)) foreach (var (path, component) in kept) if (EngineLoop.Find(path, false) == null) EngineLoop.Find(path, true).AddComponent(component);
		foreach (var (path, component) in parts) EngineLoop.Find(path, true).AddComponent(component);
		// The game scene leaves followCam's camTransform empty; the host points it at the camera's own
		// transform, so the camera object itself takes the moves.
		if (name == "game") followCam.instance.camTransform = followCam.instance.transform;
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
				if (rest.Length == 0) return "scene " + SceneManager.GetActiveScene().name;
				SceneManager.LoadScene(rest);
				EngineLoop.EndOfFrame();
				return "scene " + SceneManager.GetActiveScene().name;
			case "frames":
				int n = words.Length > 1 ? int.Parse(words[1]) : 1;
				for (int i = 0; i < n; i++) EngineLoop.Frame();
				return "time " + Time.time.ToString("F2");
			case "send":
				return Send(words.Skip(1).ToArray());
			case "call":
				return CallMember(words.Skip(1).ToArray());
			case "fsm":
				return FsmVariable(rest);
			case "db":
				var node = CDTables.instance.GetData(rest);
				return node == null ? "null" : node is DMSimpleJSON.JSONData ? node.Value : node.ToString();
			case "touch":
				Input.QueueTouch(EngineLoop.Find(rest, true));
				return "touch " + rest;
			case "key":
				Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				return "key " + rest;
			case "label":
				var labelObject = EngineLoop.Find(rest, false);
				var label = labelObject == null ? null : labelObject.GetComponent<UILabel>();
				return label == null ? "no label at " + rest : label.text;
			case "bar":
				var barObject = EngineLoop.Find(rest, false);
				var bar = barObject == null ? null : barObject.GetComponent<UIProgressBar>();
				return bar == null ? "no bar at " + rest : bar.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
			case "active":
				var activeObject = EngineLoop.Find(rest, false);
				return activeObject == null ? "no object at " + rest : activeObject.activeInHierarchy.ToString().ToLower();
			case "anim":
				var animObject = EngineLoop.Find(rest, false);
				var skeleton = animObject == null ? null : animObject.GetComponent<Spine.Unity.SkeletonAnimation>();
				var track = skeleton == null ? null : skeleton.state.GetCurrent(0);
				return skeleton == null ? "no skeleton at " + rest : track == null ? "none" : track.ToString();
			case "action":
				return RunAction(words[1], words.Skip(2).ToArray());
			case "server":
				return rest == "stop" ? Services.StopServer() : Services.StartServer();
			case "add":
				return Add(words.Skip(1).ToArray());
			default:
				return "unknown command " + words[0];
		}
	}

	/// <summary>The object named by the longest leading words, and the index of the word after its
	/// path. A manager the game has not made yet (e.g. /dungeonManager) is made through its
	/// instance, as the game makes it.</summary>
	static GameObject Target(string[] words, out int i)
	{
		if (words.Length > 0 && words[0].Length > 1) game.GetType(words[0].TrimStart('/').Split('/')[0])?.GetProperty("instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
		for (i = words.Length - 1; i >= 1; i--)
		{
			var go = EngineLoop.Find(string.Join(" ", words.Take(i)), false);
			if (go != null) return go;
		}
		return null;
	}

	/// <summary>The path a line starts with: its first word and the following words that hold a '/'.</summary>
	static string PathOf(string[] words) { return string.Join(" ", words.Take(1).Concat(words.Skip(1).TakeWhile(w => w.IndexOf('/') > 0))); }

	/// <summary>send PATH METHOD [ARG]: the longest leading words that name an object are its path.</summary>
	static string Send(string[] words)
	{
		var go = Target(words, out int i);
		if (go == null) return "no object at " + PathOf(words);
		var arg = words.Length > i + 1 ? string.Join(" ", words.Skip(i + 1)) : null;
		go.SendMessage(words[i], Arg(go, words[i], arg), SendMessageOptions.RequireReceiver);
		EngineLoop.EndOfFrame();
		return "sent " + words[i] + " to " + go.name;
	}

	const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	/// <summary>call PATH MEMBER [ARG ...]: as a state machine's call-method action does, calls
	/// MEMBER on the first component (the Transform first) with a method of that name taking that
	/// many arguments, by each parameter's type; prints what it returns and its out values, and runs
	/// a returned IEnumerator as the component's coroutine. As the set-property action does, a field
	/// or property is set from one value or, with none, printed (a dotted member reads through).
	/// An argument path with spaces takes a following word that holds a '/' or still names an object.</summary>
	static string CallMember(string[] words)
	{
		var go = Target(words, out int i);
		if (go == null) return "no object at " + PathOf(words);
		var args = new List<string>();
		foreach (var w in words.Skip(i + 1))
			if (args.Count > 0 && args[args.Count - 1].StartsWith("/") && (w.IndexOf('/') > 0 || EngineLoop.Find(args[args.Count - 1] + " " + w, false) != null)) args[args.Count - 1] += " " + w;
			else args.Add(w);
		var names = words[i].Split('.');
		foreach (var c in go.GetComponents<Component>())
		{
			var method = names.Length > 1 ? null : c.GetType().GetMethods(all).FirstOrDefault(m => m.Name == names[0]
				&& m.GetParameters().Count(p => !p.IsOut) >= args.Count && m.GetParameters().Where(p => !p.IsOut).Skip(args.Count).All(p => p.IsOptional));
			if (method != null)
			{
				int k = 0;
				var ps = method.GetParameters();
				var values = ps.Select(p => p.IsOut ? null : k < args.Count ? Value(p.ParameterType, p.Name, args[k++]) : p.DefaultValue).ToArray();
				var result = method.Invoke(method.IsStatic ? null : c, values);
				if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
				EngineLoop.EndOfFrame();
				var shown = result is System.Collections.IEnumerator ? "coroutine started" : method.ReturnType == typeof(void) ? "done" : "returned " + (result ?? "null");
				return shown + string.Concat(ps.Where(p => p.IsOut).Select(p => ", " + p.Name + " = " + (values[p.Position] ?? "null")));
			}
			var member = c.GetType().GetMember(names[0], MemberTypes.Field | MemberTypes.Property, all).FirstOrDefault();
			if (member == null) continue;
			if (args.Count == 1 && names.Length == 1)
			{
				if (member is FieldInfo f) f.SetValue(c, Value(f.FieldType, f.Name, args[0]));
				else ((PropertyInfo)member).SetValue(c, Value(((PropertyInfo)member).PropertyType, member.Name, args[0]));
			}
			object value = c;
			foreach (var name in names)
			{
				var m = value?.GetType().GetMember(name, MemberTypes.Field | MemberTypes.Property, all).FirstOrDefault();
				value = m is FieldInfo field ? field.GetValue(value) : m is PropertyInfo property ? property.GetValue(value) : null;
			}
			return words[i] + " = " + (value ?? "null");
		}
		return "no " + words[i] + " taking " + args.Count + " arguments on " + go.name;
	}

	/// <summary>An argument by its parameter's type: `null`, `""` for an empty text, a /DB/ key for JSON, else as Make.</summary>
	static object Value(Type type, string name, string text)
	{
		if (text == "null") return null;
		if (text == "\"\"" && type == typeof(string)) return "";
		if (typeof(DMSimpleJSON.JSONNode).IsAssignableFrom(type) && text.StartsWith("/DB/")) return CDTables.instance.GetData(text.Substring(4));
		return Make(type, name, text);
	}

	/// <summary>A method that takes a JSON node is handed the node at the /DB/ key given, as the
	/// game's state machines hand it over; any other argument stays text.</summary>
	static object Arg(GameObject go, string method, string arg)
	{
		if (arg == null || !arg.StartsWith("/DB/")) return arg;
		bool takesJson = go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
			.Any(m => m.Name == method && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(DMSimpleJSON.JSONNode)));
		return takesJson ? CDTables.instance.GetData(arg.Substring(4)) : arg;
	}

	/// <summary>add PATH COMPONENT: attaches one of the game's (or the engine's) components to the
	/// object at PATH, as a scene file would.</summary>
	static string Add(string[] words)
	{
		if (words.Length < 2) return "add PATH COMPONENT";
		var type = game.GetTypes().Concat(typeof(Component).Assembly.GetTypes()).FirstOrDefault(t => t.Name == words[words.Length - 1] && typeof(Component).IsAssignableFrom(t));
		if (type == null) return "no component " + words[words.Length - 1];
		var go = EngineLoop.Find(string.Join(" ", words.Take(words.Length - 1)), true);
		go.AddComponent(type);
		return "added " + type.Name + " to " + go.name;
	}

	/// <summary>The action the last `action` ran, whose state is the next machine's previous state.</summary>
	static string lastAction;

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
		// The machine's state is named after the action; the state the last action ran is its previous one.
		var fsm = new Fsm(owner) { ActiveState = new FsmState(name), PreviousActiveState = lastAction == null ? null : new FsmState(lastAction) };
		lastAction = name;
		var action = (FsmStateAction)Activator.CreateInstance(type);
		action.Fsm = fsm;
		action.Reset();
		// PlayMaker loads an array field the scene left empty as an empty array, not null.
		foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (field.FieldType.IsArray && field.GetValue(action) == null) field.SetValue(action, Array.CreateInstance(field.FieldType.GetElementType(), 0));
		Blank(type, action);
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
		// As in Unity, an exception an action throws is logged and the game goes on; the action
		// is not run further.
		var runner = owner.AddComponent<ActionRunner>();
		runner.action = action;
		runner.thrown = Call(action.OnEnter);
		for (int frame = 0; frame < 300 && runner.thrown == null && !action.Finished && !fsm.StateEnded; frame++)
		{
			EngineLoop.Frame();
		}
		var thrown = runner.thrown ?? Call(action.OnExit);
		EngineLoop.EndOfFrame();
		var sb = new StringBuilder();
		sb.Append(name).Append(": events [").Append(string.Join(", ", fsm.SentEvents)).Append("] finished ").Append(action.Finished.ToString().ToLower());
		if (thrown != null) sb.Append(" threw ").Append(thrown.GetType().Name);
		sb.Append(" state ").Append(fsm.ActiveStateName);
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
		if (type == typeof(FsmVar)) return MakeVar(text);
		if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Rect) || type == typeof(Quaternion))
		{
			var n = text.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Quaternion)) return new Quaternion(n[0], n[1], n[2], n[3]);
			return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
		}
		if (type == typeof(string)) return text;
		if (type == typeof(GameObject)) return EngineLoop.Find(text, true);
		if (typeof(Component).IsAssignableFrom(type)) return EngineLoop.Find(text, true)?.GetComponent(type);
		if (type.IsEnum) return Enum.Parse(type, text);
		return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>An FsmVar from "TYPE", "TYPE:value" or plain text (a String).</summary>
	static FsmVar MakeVar(string text)
	{
		int colon = text.IndexOf(':');
		VariableType vt;
		if (!Enum.TryParse(colon < 0 ? text : text.Substring(0, colon), out vt) || !Enum.IsDefined(typeof(VariableType), vt) || char.IsDigit(text[0]))
			return new FsmVar { Type = VariableType.String, stringValue = text };
		var v = new FsmVar { Type = vt };
		// The value by the variable's type (an object by path); a texture, material or object stays unset.
		var type = vt == VariableType.GameObject ? typeof(GameObject) : v.GetValue()?.GetType() ?? typeof(string);
		if (colon >= 0) v.SetValue(Make(type, "", text.Substring(colon + 1)));
		return v;
	}

	/// <summary>fsm PATH NAME=VALUE declares (or sets) a variable of the value's type, given as an
	/// FsmVar is, on the state machine of the object at PATH (one is added if it has none);
	/// fsm PATH NAME prints it.</summary>
	static string FsmVariable(string rest)
	{
		int eq = rest.IndexOf('=');
		var head = eq < 0 ? rest : rest.Substring(0, eq);
		int space = head.LastIndexOf(' ');
		if (space < 0) return "fsm PATH NAME[=VALUE]";
		var go = EngineLoop.Find(head.Substring(0, space), true);
		var name = head.Substring(space + 1);
		var variables = (ActionHelpers.GetGameObjectFsm(go, null) ?? go.AddComponent<PlayMakerFSM>()).FsmVariables;
		var variable = variables.GetVariable(name);
		if (eq >= 0)
		{
			var value = MakeVar(rest.Substring(eq + 1));
			var type = typeof(Fsm).Assembly.GetType("HutongGames.PlayMaker.Fsm" + value.Type);
			if (variable?.GetType() != type)
			{
				variable = (NamedVariable)Activator.CreateInstance(type);
				variable.Name = name;
				variables.Add(variable);
			}
			variable.RawValue = value.GetValue();
		}
		return variable == null ? "no variable " + name : name + " = " + Show(variable);
	}

	static Exception Call(Action step)
	{
		try
		{
			step();
			return null;
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			return e;
		}
	}

	/// <summary>The state's update runs inside the frame, as PlayMakerFSM's Update does, so an
	/// action sees that frame's input.</summary>
	class ActionRunner : MonoBehaviour
	{
		internal FsmStateAction action;
		internal Exception thrown;

		void Update()
		{
			if (thrown == null && !action.Finished && !action.Fsm.StateEnded) thrown = Call(action.OnUpdate);
		}
	}

	/// <summary>As PlayMaker's loader does, a variable field (or array element) that Reset left
	/// null comes in unset: None where it asks for a variable (UIHint.Variable), else blank;
	/// events stay null.</summary>
	static void Blank(Type type, FsmStateAction action)
	{
		foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			var t = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			if (!typeof(NamedVariable).IsAssignableFrom(t) && t != typeof(FsmVar) && t != typeof(FsmOwnerDefault) || t.IsAbstract) continue;
			var hint = field.GetCustomAttribute<UIHintAttribute>();
			bool none = hint != null && hint.Hint == UIHint.Variable;
			Func<object> make = () =>
			{
				var v = Activator.CreateInstance(t);
				if (none && v is NamedVariable nv) nv.UseVariable = true;
				return v;
			};
			if (!field.FieldType.IsArray)
			{
				if (field.GetValue(action) == null) field.SetValue(action, make());
				continue;
			}
			var array = (Array)field.GetValue(action);
			for (int i = 0; array != null && i < array.Length; i++)
				if (array.GetValue(i) == null) array.SetValue(make(), i);
		}
	}
}
