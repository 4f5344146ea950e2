/*
 * Spawns a tutorial label prefab chosen by type number on state entry and destroys it on state
 * exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
		[ActionCategory("DOCM Custom Action")]
		[Tooltip("LabelAction")]
	public class LabelAction : FsmStateAction
	{
		private GameObject m_label_obj = null;
		public FsmInt		m_label_type = -1;

		private const int LABEL_MAX = 4;

		public override void OnExit(){

			// Clearing the field means a second exit finds nothing to destroy.
			if(m_label_obj){
				Destroy(m_label_obj);
				m_label_obj = null;
			}
		}

		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			// Valid types run from 1 to LABEL_MAX; an out-of-range value is logged and loading
			// still proceeds.
			if(m_label_type.Value < 1 || m_label_type.Value > LABEL_MAX){
				Debug.LogError("not label action");
			}

			GameObject prefab = (GameObject)AssetBundleManager.ResourcesLoad("Tutorial/GUI/LabelAction" + m_label_type + "Prefab");
			if(prefab){
				Vector3 ipos = new Vector3(0, 100.0f, 10f);
				// 生成する位置、回転
				m_label_obj = (GameObject)Instantiate(prefab, ipos, Quaternion.identity);
			}
			else
			{
				Debug.LogError("not tutorialWndPrefab");
			}
		}
	}
}
