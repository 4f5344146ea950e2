// Stands in for PlayMaker: HutongGames.PlayMaker.FsmInt, an int value or variable of an FSM.
namespace HutongGames.PlayMaker
{
	public class FsmInt : NamedVariable
	{
		public int Value;

		public static implicit operator FsmInt(int value)
		{
			return new FsmInt { Value = value };
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
