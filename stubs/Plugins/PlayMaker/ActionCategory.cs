// Stands in for PlayMaker: HutongGames.PlayMaker.ActionCategory, the editor group an action is listed under.
namespace HutongGames.PlayMaker
{
	public enum ActionCategory
	{
		Animation
	}
}
