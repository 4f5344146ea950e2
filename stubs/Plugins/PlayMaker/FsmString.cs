// Stands in for PlayMaker: HutongGames.PlayMaker.FsmString, a string value or variable of an FSM.
namespace HutongGames.PlayMaker
{
	public class FsmString : NamedVariable
	{
		public string Value = string.Empty;

		public static implicit operator FsmString(string value)
		{
			return new FsmString { Value = value };
		}
	}
}
