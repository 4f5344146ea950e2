// Stands in for PlayMaker: HutongGames.PlayMaker.UIHint, how the editor shows a field.
namespace HutongGames.PlayMaker
{
	public enum UIHint
	{
		None,
		Variable,
		Property
	}
}
