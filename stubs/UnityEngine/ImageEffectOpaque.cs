// Stands in for the Unity engine: UnityEngine.ImageEffectOpaque, an image effect before transparent geometry (kept only).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ImageEffectOpaque : Attribute
	{
	}
}
