/*
 * Frees memory before restarting: over several frames it forces a full garbage collection, waits
 * for finalizers and for unused assets to unload, then loads GameContext.LevelName[0].
 */
using UnityEngine;
using System.Collections;

public class CleanOnReboot : MonoBehaviour {
	IEnumerator Start() {
		  for(int i =0;i<1;i++) {
		  System.GC.Collect(System.GC.MaxGeneration,System.GCCollectionMode.Forced);
		  yield return 0;
		  System.GC.WaitForPendingFinalizers();
		  yield return 0;
		  AsyncOperation async = Resources.UnloadUnusedAssets();
		  while (!async.isDone) {
		      yield return 0;
			  }
			  async=null;
		   yield return 0;
		  } 
		 Application.LoadLevel(GameContext.LevelName[0]);		  
	    }

}
