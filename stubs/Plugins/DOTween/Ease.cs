// Stands in for DOTween: DG.Tweening.Ease, the easing of a tween. Unset eases as OutQuad.
namespace DG.Tweening
{
	public enum Ease
	{
		Unset,
		Linear,
		InSine,
		OutSine,
		InOutSine,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		OutCubic,
		InOutCubic
	}
}
