// Stands in for DOTween: DG.Tweening.ShortcutExtensions, the DO… tweens of engine components (their
// target is the component) and DOKill.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Vector3 from = target.localPosition;
				return e => target.localPosition = from + (endValue - from) * e;
			});
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				float from = target.localPosition.x;
				return e => {
					Vector3 p = target.localPosition;
					p.x = from + (endValue - from) * e;
					target.localPosition = p;
				};
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Vector3 from = target.localScale;
				return e => target.localScale = from + (endValue - from) * e;
			});
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return new Tweener(target, duration, () => {
				if (mode == RotateMode.Fast)
				{
					Quaternion from = target.localRotation;
					Quaternion to = Quaternion.Euler(endValue);
					return e => target.localRotation = Quaternion.Slerp(from, to, e);
				}
				Vector3 start = target.localEulerAngles;
				// WorldAxisAdd here adds the angles to the local Euler angles, just as
				// LocalAxisAdd does; in DOTween, WorldAxisAdd turns the object about the world
				// axes instead.
				Vector3 end = mode == RotateMode.FastBeyond360 ? endValue : start + endValue;
				return e => target.localEulerAngles = start + (end - start) * e;
			});
		}

		public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Vector3 from = target.anchoredPosition3D;
				return e => target.anchoredPosition3D = from + (endValue - from) * e;
			});
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Color from = target.color;
				return e => target.color = Color.Lerp(from, endValue, e);
			});
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Color from = target.color;
				return e => target.color = Color.Lerp(from, endValue, e);
			});
		}

		public static Tweener DORect(this Camera target, Rect endValue, float duration)
		{
			return new Tweener(target, duration, () => {
				Rect from = target.rect;
				return e => target.rect = new Rect(
					from.x + (endValue.x - from.x) * e,
					from.y + (endValue.y - from.y) * e,
					from.width + (endValue.width - from.width) * e,
					from.height + (endValue.height - from.height) * e);
			});
		}

		/// <summary>
		/// Kills the tweens whose target is this component; complete moves them to their end first.
		/// </summary>
		public static int DOKill(this Component target, bool complete)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
