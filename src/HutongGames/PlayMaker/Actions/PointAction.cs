/*
 * Shows a tutorial pointer prefab while the state is active. The first update, run from OnEnter,
 * loads the prefab, instantiates it with the given position, Z rotation and scale, and adds it
 * under the scene root. Later updates hand it the named scene object to follow when that object is
 * found, or shrink it almost to nothing when it is not. OnExit destroys the instance.
 */
namespace HutongGames.PlayMaker.Actions
{
	using System;
	using UnityEngine;

	[ActionCategory("DOCM Custom Action")]
	[Tooltip("PointAction")]
	public class PointAction : FsmStateAction
	{
		public const string ResourceName = "Tutorial/GUI/PointPrefab";
		
		public FsmVector3 m_pos     = new FsmVector3();
		public FsmFloat   m_rot     = 0f;
		public FsmString  m_dependent_obj_str = string.Empty;
		public UnityEngine.Vector3 scale = UnityEngine.Vector3.one;
		
		private GameObject m_point_obj;
		private PointActionEff mScrpt;
		private UnityEngine.Vector3 mScale = UnityEngine.Vector3.one;
				
		public override void Reset()
		{
		}

		public override void OnExit()
		{
			close();
		}
		
		private void close()
		{
			if(m_point_obj){
				UnityEngine.Object.Destroy(m_point_obj);
				m_point_obj = null;
			}
		}
		
		public override void OnEnter()
		{
			// Running the update here creates the pointer on entry rather than one frame later.
			OnUpdate();
		}
		
		public override void OnUpdate()
		{
			// Creation happens only while no instance exists, so each later update reuses the same
			// object until close clears the field.
			if(m_point_obj == null){
				GameObject object_prefab = AssetBundleManager.ResourcesLoad(ResourceName) as GameObject; 
				if (object_prefab != null){
					Quaternion rot = UnityEngine.Quaternion.Euler(0,0,m_rot.Value);
					m_point_obj = UnityEngine.Object.Instantiate(object_prefab, m_pos.Value, Quaternion.identity) as GameObject;
					m_point_obj.transform.localRotation = rot;
					m_point_obj.transform.localScale = scale;
					mScrpt = m_point_obj.GetComponent<PointActionEff>();
					mScale = scale;
					
					SceneRoot.addChild(m_point_obj);
				}
				else{
					Debug.LogError("not tutorialWndPrefab");
				}
			}
			
			if(m_point_obj!=null && m_dependent_obj_str.Value!=string.Empty){
				GameObject obj = GameObject.Find(m_dependent_obj_str.Value);
				if(obj){
					mScrpt.setDependentObj(obj);
				}
				else{
					m_point_obj.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
				}
			}
		}
	}

}
