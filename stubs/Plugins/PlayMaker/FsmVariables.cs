// Stands in for PlayMaker: HutongGames.PlayMaker.FsmVariables, the named variables of an FSM.
namespace HutongGames.PlayMaker
{
	public class FsmVariables
	{
		public FsmString[] StringVariables = new FsmString[0];

		/// <summary>
		/// Null when the FSM has no string variable of that name.
		/// </summary>
		public FsmString GetFsmString(string name)
		{
			foreach (FsmString v in StringVariables)
			{
				if (v.Name == name)
				{
					return v;
				}
			}
			return null;
		}
	}
}
