// Stands in for the Unity engine: UnityEngine.HideInInspector, hides a field in the inspector (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
