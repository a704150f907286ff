// Stand-in for DOTween: the transform tweens the scripts start, run by the stand-in frame loop.
// Loops always go back and forth (Yoyo, the only loop type used).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Yoyo }

	public class Tween
	{
		internal static List<Tween> running = new List<Tween>();
		internal Transform target;
		internal bool killed;
		Action<float> apply;
		float duration, elapsed;
		int loops = 1, passes;
		TweenCallback onComplete, onStepComplete;

		internal Tween(Transform target, float duration, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.apply = apply;
			running.Add(this);
		}

		public Tween SetLoops(int loops, LoopType loopType)
		{
			this.loops = loops;
			return this;
		}

		public Tween OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		public Tween OnStepComplete(TweenCallback action)
		{
			onStepComplete = action;
			return this;
		}

		internal static void update(float deltaTime)
		{
			foreach (Tween t in running.ToList())
				if (!t.killed)
					t.step(deltaTime);
			running.RemoveAll(t => t.killed);
		}

		void step(float deltaTime)
		{
			if (target == null)
			{
				killed = true;
				return;
			}
			elapsed += deltaTime;
			if (elapsed < duration)
			{
				// Progress is linear here; DOTween's default ease is OutQuad.
				apply(passes % 2 == 0 ? elapsed / duration : 1 - elapsed / duration);
				return;
			}
			apply(passes % 2 == 0 ? 1 : 0);
			passes++;
			elapsed -= duration;
			onStepComplete?.Invoke();
			if (!killed && loops != -1 && passes >= loops)
				complete();
		}

		internal void complete()
		{
			killed = true;
			// Sets the end value even after an even count of Yoyo passes; DOTween then ends back
			// at the start.
			apply(1);
			onComplete?.Invoke();
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOScaleZ(this Transform target, float endValue, float duration)
		{
			float from = target.localScale.z;
			return new Tween(target, duration, t => target.localScale = target.localScale with { z = from + (endValue - from) * t });
		}

		public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.eulerAngles;
			// Lerps Euler angles directly, so 350 to 10 passes through 180; DOTween's default
			// rotate mode takes the shortest way.
			return new Tween(target, duration, t => target.eulerAngles = Vector3.Lerp(from, endValue, t));
		}

		public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 from = target.localPosition;
			return new Tween(target, duration, t => target.localPosition = Vector3.Lerp(from, endValue, t));
		}

		/// <summary>Stops the target's tweens; with complete they jump to their end first.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			List<Tween> mine = Tween.running.Where(t => !t.killed && t.target == target.transform).ToList();
			foreach (Tween t in mine)
			{
				t.killed = true;
				if (complete)
					t.complete();
			}
			return mine.Count;
		}
	}
}
