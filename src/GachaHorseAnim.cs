/*
 * At start, sets every animation state's speed to m_animScale.
 */
using UnityEngine;

public class GachaHorseAnim : MonoBehaviour {
	public float	m_animScale = 1.0f;

	void Start () {
		foreach( AnimationState animState in gameObject.GetComponent<Animation>() ) {
			animState.speed = m_animScale;
		}
	}

	void Update () {
	}
}
