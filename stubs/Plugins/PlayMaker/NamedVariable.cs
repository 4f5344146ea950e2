// Stands in for PlayMaker: HutongGames.PlayMaker.NamedVariable, the base of the Fsm variables.
// A variable left as None in the editor has IsNone set; one made from a plain value has not.
namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name;

		public bool IsNone { get; set; }
	}
}
