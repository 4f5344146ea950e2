// Stands in for PlayMaker: HutongGames.PlayMaker.TooltipAttribute, the editor help text of an action or field.
using System;

namespace HutongGames.PlayMaker
{
	public sealed class TooltipAttribute : Attribute
	{
		public string Text { get; private set; }

		public TooltipAttribute(string text)
		{
			Text = text;
		}
	}
}
