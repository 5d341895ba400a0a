// Stand-in for the inspector attributes of UnityEngine the scripts carry.
using System;
namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}
}
