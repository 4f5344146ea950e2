// Stands in for PlayMaker: HutongGames.PlayMaker.ActionCategoryAttribute, names the editor group of an action.
using System;

namespace HutongGames.PlayMaker
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public string Category { get; private set; }

		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}

		public ActionCategoryAttribute(ActionCategory category)
		{
			Category = category.ToString();
		}
	}
}
