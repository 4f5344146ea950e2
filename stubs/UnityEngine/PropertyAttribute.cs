// Stands in for the Unity engine: UnityEngine.PropertyAttribute, the base of attributes that change how the
// editor's inspector shows a field (no editor here: they are only kept).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
