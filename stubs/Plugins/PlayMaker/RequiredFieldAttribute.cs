// Stands in for PlayMaker: HutongGames.PlayMaker.RequiredFieldAttribute, marks a field the editor wants filled.
using System;

namespace HutongGames.PlayMaker
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}
}
