/*
 * Keeps one lazily created GameObject as a shared scene parent: getInstance builds it on first
 * use, addChild reparents under it, destroy releases it.
 */
using UnityEngine;

public class SceneRoot : MonoBehaviour
{
	private static GameObject instance_;


#region static
	public static GameObject getInstance()
	{
		if(null == instance_){
			instance_ = new GameObject("SceneRoot");
		}
		return instance_;
	}
	public static void destroy()
	{
		ObjectUtil.destroyGameObject(ref instance_);
	}

	public static void addChild(GameObject child)
	{
		child.transform.parent = getInstance().transform;
	}


#endregion;
}
