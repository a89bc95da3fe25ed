// Stand-in for the DOTween library (DG.Tweening), written for this project: the tweens the scripts
// start, run each frame on scaled time by a hidden MonoBehaviour, dying with the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { OutQuad, InSine, OutSine, InQuad, InCubic, OutCubic, OutQuart }

	public class Tweener
	{
		readonly float duration;
		readonly Action<float> apply;
		float elapsed;
		Ease ease;
		Action complete;

		internal Tweener(float duration, Action<float> apply)
		{
			this.duration = duration;
			this.apply = apply;
			DOTween.Add(this);
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tweener OnComplete(Action action)
		{
			complete = action;
			return this;
		}

		internal bool Step(float dt)
		{
			elapsed += dt;
			float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
			apply(Eased(t));
			if (t < 1) return true;
			complete?.Invoke();
			return false;
		}

		float Eased(float t) => ease switch
		{
			Ease.InSine => 1 - MathF.Cos(t * MathF.PI / 2),
			Ease.OutSine => MathF.Sin(t * MathF.PI / 2),
			Ease.InQuad => t * t,
			Ease.InCubic => t * t * t,
			Ease.OutCubic => 1 - MathF.Pow(1 - t, 3),
			Ease.OutQuart => 1 - MathF.Pow(1 - t, 4),
			_ => 1 - (1 - t) * (1 - t),
		};
	}

	public static class DOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		static TweenRunner runner;

		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			float from = getter();
			return new Tweener(duration, t => setter(from + (endValue - from) * t));
		}

		internal static void Add(Tweener tweener)
		{
			if (runner == null || !runner.gameObject.activeInHierarchy) runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
			tweens.Add(tweener);
		}
	}

	class TweenRunner : MonoBehaviour
	{
		void Update()
		{
			foreach (Tweener t in DOTween.tweens.ToArray())
				if (!t.Step(Time.deltaTime)) DOTween.tweens.Remove(t);
		}

		void OnDestroy() => DOTween.tweens.Clear();
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.position;
			return new Tweener(duration, t => target.position = Vector3.Lerp(from, endValue, t));
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			Quaternion from = target.rotation, to = Quaternion.Euler(endValue);
			return new Tweener(duration, t => target.rotation = Quaternion.Lerp(from, to, t));
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
			DOTween.To(() => target.volume, v => target.volume = v, endValue, duration);
	}
}
