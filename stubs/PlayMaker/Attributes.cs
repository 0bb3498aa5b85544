// Stand-in for PlayMaker's editor attributes and enums (HutongGames PlayMaker): markers only.
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory { Animation, Application, Audio, Camera, Color, Convert, Debug, GameObject, GUI, Input, Lights, Logic, Material, Math, Physics, StateMachine, String, Time, Transform, Vector3, Particle }

	public enum UIHint { None, TextArea, Comment, Variable, Layer, Tag, FsmName, FsmEvent, FsmFloat, FsmInt, FsmBool, FsmString, FsmGameObject, FsmVector3, Description, ScriptComponent, Behaviour, BehaviourName }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		/// <summary>
		/// These constructors ignore their arguments, so no category, tooltip, hint-free value or
		/// slider range can be read back, unlike PlayMaker's attributes, which keep them for its
		/// editor.
		/// </summary>
		public ActionCategoryAttribute(string category) { }

		public ActionCategoryAttribute(ActionCategory category) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { Hint = hint; }

		public UIHint Hint { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CompoundArrayAttribute : Attribute
	{
		public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float min, float max) { }
	}
}
