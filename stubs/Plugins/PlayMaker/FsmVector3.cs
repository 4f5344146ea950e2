// Stands in for PlayMaker: HutongGames.PlayMaker.FsmVector3, a Vector3 value or variable of an FSM.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value;

		public static implicit operator FsmVector3(Vector3 value)
		{
			return new FsmVector3 { Value = value };
		}
	}
}
