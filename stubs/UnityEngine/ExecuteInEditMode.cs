// Stands in for the Unity engine: UnityEngine.ExecuteInEditMode, runs a script in the editor too (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
