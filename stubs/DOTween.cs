// Stand-in for DOTween (DG.Tweening): each tween the game's scripts start sets its end value at once;
// nothing draws the frames between.
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset
	}

	public class Tweener
	{
		/// <summary>
		/// The ease is dropped here, while DOTween uses it to shape the tween's progress over its
		/// duration.
		/// </summary>
		public Tweener SetEase(Ease ease)
		{
			return this;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			Vector3 position = target.position;
			position.x = endValue;
			target.position = position;
			return new Tweener();
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			target.localPosition.x = endValue;
			return new Tweener();
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			target.localPosition.y = endValue;
			return new Tweener();
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			target.localPosition = endValue;
			return new Tweener();
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			target.localRotation = Quaternion.Euler(endValue);
			return new Tweener();
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			target.localScale = endValue;
			return new Tweener();
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			target.color = endValue;
			return new Tweener();
		}
	}
}
