// Stand-in for PlayMaker's variables (HutongGames PlayMaker): named values an action reads and
// writes. A variable is None when it asks for a variable and names none.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		protected NamedVariable() { }

		protected NamedVariable(string name) { Name = name; UseVariable = !string.IsNullOrEmpty(name); }

		public string Name { get; set; }

		public bool UseVariable { get; set; }

		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(Name); } }

		public abstract object RawValue { get; set; }

		public override string ToString() { var v = RawValue; return v == null ? "None" : v.ToString(); }
	}

	public class FsmValue<T> : NamedVariable
	{
		public FsmValue() { }

		public FsmValue(string name) : base(name) { }

		public T Value { get; set; }

		public override object RawValue { get { return Value; } set { Value = (T)value; } }
	}

	public class FsmString : FsmValue<string>
	{
		public FsmString() { Value = ""; }

		public FsmString(string name) : base(name) { Value = ""; }

		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
	}

	public class FsmInt : FsmValue<int>
	{
		public FsmInt() { }

		public FsmInt(string name) : base(name) { }

		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
	}

	public class FsmFloat : FsmValue<float>
	{
		public FsmFloat() { }

		public FsmFloat(string name) : base(name) { }

		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	public class FsmBool : FsmValue<bool>
	{
		public FsmBool() { }

		public FsmBool(string name) : base(name) { }

		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	public class FsmVector2 : FsmValue<Vector2>
	{
		public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
	}

	public class FsmVector3 : FsmValue<Vector3>
	{
		public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
	}

	public class FsmColor : FsmValue<Color>
	{
		public static implicit operator FsmColor(Color value) { return new FsmColor { Value = value }; }
	}

	public class FsmRect : FsmValue<Rect>
	{
		public static implicit operator FsmRect(Rect value) { return new FsmRect { Value = value }; }
	}

	public class FsmQuaternion : FsmValue<Quaternion>
	{
		public static implicit operator FsmQuaternion(Quaternion value) { return new FsmQuaternion { Value = value }; }
	}

	public class FsmGameObject : FsmValue<GameObject>
	{
		public FsmGameObject() { }

		public FsmGameObject(string name) : base(name) { }

		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
	}

	public class FsmObject : FsmValue<UnityEngine.Object>
	{
		public static implicit operator FsmObject(UnityEngine.Object value) { return new FsmObject { Value = value }; }
	}

	public class FsmTexture : FsmValue<Texture>
	{
		public static implicit operator FsmTexture(Texture value) { return new FsmTexture { Value = value }; }
	}

	public class FsmMaterial : FsmValue<Material>
	{
		public static implicit operator FsmMaterial(Material value) { return new FsmMaterial { Value = value }; }
	}

	public class FsmVariables
	{
		/// <summary>
		/// One dictionary holds every type here, so a name carries only one variable at a time, and
		/// GetOrAdd or Add under a name already in use replaces that variable; PlayMaker keeps a
		/// separate array for each type, where a float and a string variable may share a name.
		/// </summary>
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		public T GetOrAdd<T>(string name, Func<T> make) where T : NamedVariable
		{
			if (!(variables.TryGetValue(name, out var v) && v is T t)) variables[name] = t = make();
			return t;
		}

		public void Add(NamedVariable variable) { variables[variable.Name] = variable; }

		public NamedVariable GetVariable(string name) { return Find<NamedVariable>(name); }

		T Find<T>(string name) where T : NamedVariable { return variables.TryGetValue(name, out var v) ? v as T : null; }

		public FsmString FindFsmString(string name) { return Find<FsmString>(name); }

		public FsmFloat FindFsmFloat(string name) { return Find<FsmFloat>(name); }

		public FsmBool FindFsmBool(string name) { return Find<FsmBool>(name); }

		public FsmGameObject FindFsmGameObject(string name) { return Find<FsmGameObject>(name); }

		/// <summary>Textures are art: a texture variable the machine does not declare is supplied,
		/// holding a blank placeholder texture named after it.</summary>
		public FsmTexture FindFsmTexture(string name) { return GetOrAdd(name, () => new FsmTexture { Name = name, Value = Resources.Load<Texture>(name) }); }

		public FsmVector3 FindFsmVector3(string name) { return Find<FsmVector3>(name); }
	}

	public enum VariableType { Unknown = -1, Float, Int, Bool, GameObject, String, Vector2, Vector3, Color, Rect, Material, Texture, Quaternion, Object }

	/// <summary>A variable of any type, bound to a named variable or holding its own value.</summary>
	public class FsmVar
	{
		public VariableType Type = VariableType.String;
		public string variableName = "";
		public NamedVariable NamedVar;
		public string stringValue = "";
		public int intValue;
		public float floatValue;
		public bool boolValue;
		public Vector2 vector2Value;
		public Vector3 vector3Value;
		public Color colorValue;
		public Rect rectValue;
		public Quaternion quaternionValue;
		public UnityEngine.Object objectValue;

		public void UpdateValue()
		{
			if (NamedVar != null) SetValue(NamedVar.RawValue);
		}

		public object GetValue()
		{
			switch (Type)
			{
				case VariableType.Float: return floatValue;
				case VariableType.Int: return intValue;
				case VariableType.Bool: return boolValue;
				case VariableType.String: return stringValue;
				case VariableType.Vector2: return vector2Value;
				case VariableType.Vector3: return vector3Value;
				case VariableType.Color: return colorValue;
				case VariableType.Rect: return rectValue;
				case VariableType.Quaternion: return quaternionValue;
				default: return objectValue;
			}
		}

		public void SetValue(object value)
		{
			switch (Type)
			{
				case VariableType.Float: floatValue = Convert.ToSingle(value); break;
				case VariableType.Int: intValue = Convert.ToInt32(value); break;
				case VariableType.Bool: boolValue = Convert.ToBoolean(value); break;
				case VariableType.String: stringValue = value == null ? "" : value.ToString(); break;
				case VariableType.Vector2: vector2Value = (Vector2)value; break;
				case VariableType.Vector3: vector3Value = (Vector3)value; break;
				case VariableType.Color: colorValue = (Color)value; break;
				case VariableType.Rect: rectValue = (Rect)value; break;
				case VariableType.Quaternion: quaternionValue = (Quaternion)value; break;
				default: objectValue = value as UnityEngine.Object; break;
			}
			if (NamedVar != null && NamedVar.RawValue != GetValue()) NamedVar.RawValue = GetValue();
		}

		public override string ToString() { var v = GetValue(); return v == null ? "None" : v.ToString(); }
	}
}
