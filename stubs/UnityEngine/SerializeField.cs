// Stands in for the Unity engine: UnityEngine.SerializeField, marks a private field that a scene or prefab sets.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
