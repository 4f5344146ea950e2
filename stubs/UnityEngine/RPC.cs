// Stands in for the Unity engine: UnityEngine.RPC, marks a method that the old Unity networking calls remotely (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}
}
