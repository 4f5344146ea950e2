// Stands in for the EZ GUI plug-in: EZAnimator, which runs the animations: it steps each one by the frame's time
// every frame until it ends. It is made when first asked for and lives through scene changes.
using System.Collections.Generic;
using UnityEngine;

public class EZAnimator : MonoBehaviour
{
	static EZAnimator sInstance;

	readonly List<EZAnimation> mAnimations = new List<EZAnimation>();

	public static EZAnimator instance {
		get {
			if (sInstance == null) {
				GameObject go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<EZAnimator>();
			}
			return sInstance;
		}
	}

	public static bool Exists()
	{
		return sInstance != null;
	}

	// A new animation of the type (the class of the same name).
	public EZAnimation GetAnimation(EZAnimation.ANIM_TYPE type)
	{
		return (EZAnimation)System.Activator.CreateInstance(System.Type.GetType(type.ToString()));
	}

	public void AddAnimation(EZAnimation anim)
	{
		if (!mAnimations.Contains(anim)) {
			mAnimations.Add(anim);
		}
	}

	void Update()
	{
		foreach (EZAnimation anim in mAnimations.ToArray()) {
			if (!anim.Step(Time.deltaTime)) {
				mAnimations.Remove(anim);
			}
		}
	}

	void OnDestroy()
	{
		if (sInstance == this) {
			sInstance = null;
		}
	}
}
