// Stands in for PlayMaker: HutongGames.PlayMaker.FsmOwnerDefault, an action's target object: the FSM's owner
// unless another GameObject is given.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmOwnerDefault
	{
		/// <summary>
		/// Null stands for the owner of the FSM.
		/// </summary>
		public GameObject GameObject;
	}
}
