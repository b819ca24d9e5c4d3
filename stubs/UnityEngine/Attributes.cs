// Stand-in for the Unity engine's script attributes (UnityEngine.SerializeField, HideInInspector,
// ExecuteInEditMode, RequireComponent, AddComponentMenu, RangeAttribute, and
// UnityEngineInternal.TypeInferenceRuleAttribute). SerializeField marks a field the serializer
// handles (see Serializer in Engine.cs); RequireComponent makes AddComponent add the required type.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type requiredType;

		public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}

namespace UnityEngineInternal
{
	public enum TypeInferenceRules
	{
		TypeOfFirstArgument = 3,
	}

	public sealed class TypeInferenceRuleAttribute : Attribute
	{
		public TypeInferenceRuleAttribute(TypeInferenceRules rule) { }
	}
}
