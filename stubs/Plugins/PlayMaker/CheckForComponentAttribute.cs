// Stands in for PlayMaker: HutongGames.PlayMaker.CheckForComponentAttribute, the component the editor expects on a target.
using System;

namespace HutongGames.PlayMaker
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public Type Type0 { get; private set; }

		public CheckForComponentAttribute(Type type0)
		{
			Type0 = type0;
		}
	}
}
