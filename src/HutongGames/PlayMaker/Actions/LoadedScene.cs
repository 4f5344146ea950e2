/*
 * Checks each update until GameContext reports the chosen scene and Unity has stopped loading. It
 * then sends ok if no LevelLoader exists, or starts the loader's wipe-out once the loader is
 * waiting for it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("DOCM Custom Action")]
	[Tooltip("Pop up Message Window.")]
	public class LoadedScene : FsmStateAction
	{		
		public GameContext.Scene	m_scene;
		
		public override void Reset()
		{
		}
		
		public override void OnUpdate()
		{
			if (GameContext.instance.mCurrentScene == m_scene && !Application.isLoadingLevel) 
			{
				bool bLevelLoader = LevelLoader.exist();
				
				if (!bLevelLoader) 
				{
					Fsm.Event ("ok");
				} 
				else if (LevelLoader.getState == LevelLoader.State.WaitWipeOut) 
				{
					LevelLoader.startWipeOut ();
				}
			}
		}
	}
}
