// Stands in for DOTween: the hidden component that moves DOTween's tweens on with the frame loop.
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}
}
