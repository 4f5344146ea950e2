// Stands in for DOTween: DG.Tweening.TweenExtensions, controls of a playing tween.
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.isPlaying = true;
			return t;
		}
	}
}
