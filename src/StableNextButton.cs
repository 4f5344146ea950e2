/*
 * Loops a pulsing scale. count_ wraps every 1.5 s and is multiplied by 2/3, so the curve is always
 * sampled between 0 and 1. For example, 0.75 s samples the curve at 0.5.
 */
using UnityEngine;

public class StableNextButton : MonoBehaviour
{
	private const float AnimTime = 1.5F;
	private const float InvTime = 2/3.0f;
	public AnimationCurve anim_;
	private float count_;
	void Start()
	{
		count_ = 0;
	}

	void Update()
	{
		count_ += Time.deltaTime;
		if (count_ > AnimTime)
		{
			count_ -= AnimTime;
		}
		
		float ret = anim_.Evaluate(count_ * InvTime);
		transform.localScale = new Vector3(ret, ret, 1.0f);
	}
}
