// Stands in for the Unity engine: UnityEngine.AddComponentMenu, where the editor lists a script (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
