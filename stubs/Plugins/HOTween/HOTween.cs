// Stand-in for the HOTween plug-in: the static entry points, the frame driver, enums and ease curves.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only a subset of HOTween's ease types exists here.
	/// </summary>
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseOutCubic, EaseOutSine, EaseInOutSine, EaseInBack, EaseOutBack, EaseOutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear, Curved }
	public enum Axis { None, X, Y, Z }

	public static class HOTween
	{
		static readonly List<ABSTween> running = new List<ABSTween>();
		static HOTweenDriver driver;

		/// <summary>
		/// All three arguments are ignored here: the driver object is always kept across scene
		/// loads and never renamed. In HOTween these flags choose whether the manager survives
		/// scene loads, whether it is renamed and whether the overwrite manager is on.
		/// </summary>
		public static void Init(bool permanentInstance, bool renameInstance, bool allowOverwriteManager) { EnsureDriver(); }

		public static Tweener To(object target, float duration, TweenParms parms) { return Start(new Tweener(target, duration, parms, false)); }

		public static Tweener From(object target, float duration, TweenParms parms) { return Start(new Tweener(target, duration, parms, true)); }

		public static int Kill()
		{
			int n = running.Count;
			foreach (ABSTween t in running) t.killed = true;
			running.Clear();
			return n;
		}

		public static int Kill(object target)
		{
			return running.RemoveAll(t =>
			{
				Tweener tw = t as Tweener;
				if (tw == null || !ReferenceEquals(tw.target, target)) return false;
				tw.killed = true;
				return true;
			});
		}

		static Tweener Start(Tweener t) { Add(t); return t; }

		internal static void Add(ABSTween t)
		{
			EnsureDriver();
			if (!running.Contains(t)) running.Add(t);
		}

		internal static void Remove(ABSTween t) { running.Remove(t); }

		static void EnsureDriver()
		{
			if (driver != null) return;
			GameObject go = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			driver = go.AddComponent<HOTweenDriver>();
		}

		internal static void Step(float deltaTime)
		{
			foreach (ABSTween t in running.ToArray())
			{
				if (t.killed || t.TargetGone) { running.Remove(t); continue; }
				try
				{
					t.elapsed += deltaTime;
					if (!t.Goto(t.elapsed)) continue;
					running.Remove(t);
					t.Finish();
				}
				catch (Exception e)
				{
					running.Remove(t);
					Debug.LogError("HOTween: " + e);
				}
			}
		}

		internal static float Ease(EaseType type, float t)
		{
			const float c1 = 1.70158f, c3 = c1 + 1f;
			switch (type)
			{
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return t * (2f - t);
				case EaseType.EaseOutCubic: { float u = t - 1f; return u * u * u + 1f; }
				case EaseType.EaseOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case EaseType.EaseInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
				case EaseType.EaseInBack: return c3 * t * t * t - c1 * t * t;
				case EaseType.EaseOutBack: { float u = t - 1f; return 1f + c3 * u * u * u + c1 * u * u; }
				case EaseType.EaseOutBounce:
					if (t < 1f / 2.75f) return 7.5625f * t * t;
					if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				default: return t;
			}
		}
	}

	sealed class HOTweenDriver : MonoBehaviour
	{
		void Update() { HOTween.Step(Time.deltaTime); }
	}
}

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
