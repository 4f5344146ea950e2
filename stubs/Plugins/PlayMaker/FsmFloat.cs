// Stands in for PlayMaker: HutongGames.PlayMaker.FsmFloat, a float value or variable of an FSM.
namespace HutongGames.PlayMaker
{
	public class FsmFloat : NamedVariable
	{
		public float Value;

		public static implicit operator FsmFloat(float value)
		{
			return new FsmFloat { Value = value };
		}
	}
}
