/*
 * Each update, fires a state machine event named after the current scene, so transitions branch on
 * which scene is active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
		[ActionCategory("DOCM Custom Action")]
		[Tooltip("Pop up Message Window.")]
	public class BranchSceneCheckScript : FsmStateAction {

		public override void Reset() {
		}

		public override void OnUpdate() {

			string sceneName = GameContext.instance.mCurrentScene.ToString();
			Fsm.Event(sceneName);
		}
	}
}
