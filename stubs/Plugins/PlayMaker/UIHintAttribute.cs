// Stands in for PlayMaker: HutongGames.PlayMaker.UIHintAttribute, gives a field its UIHint.
using System;

namespace HutongGames.PlayMaker
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHint Hint { get; private set; }

		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}
	}
}
