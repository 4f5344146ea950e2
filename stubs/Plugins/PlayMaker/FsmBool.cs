// Stands in for PlayMaker: HutongGames.PlayMaker.FsmBool, a bool value or variable of an FSM.
namespace HutongGames.PlayMaker
{
	public class FsmBool : NamedVariable
	{
		public bool Value;

		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}
	}
}
