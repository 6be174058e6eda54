// Stand-in for the HOTween plug-in: tweens, sequences and tween parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public abstract class ABSTween
	{
		internal float delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;
		internal bool killed;

		public bool isComplete { get; private set; }

		internal abstract float Duration { get; }
		internal float TotalDuration { get { return loops < 0 ? float.PositiveInfinity : delay + Duration * loops; } }
		internal virtual bool TargetGone { get { return false; } }
		internal abstract void Render(float local);

		public void Play() { if (!killed && !isComplete) HOTween.Add(this); }

		public void Kill() { killed = true; HOTween.Remove(this); }

		// Renders the state at time t since start (delay and loops included); true once past the end.
		internal bool Goto(float t)
		{
			if (t < delay) return false;
			t -= delay;
			float d = Duration;
			bool done = d <= 0f || (loops >= 0 && t >= d * loops);
			int loop = done ? Math.Max(loops, 1) - 1 : (int)(t / d);
			float local = done ? d : t - loop * d;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) local = d - local;
			Render(local);
			return done;
		}

		internal void Finish()
		{
			isComplete = true;
			if (onComplete != null) onComplete();
		}
	}

	public class Tweener : ABSTween
	{
		internal readonly object target;
		readonly float duration;
		readonly EaseType ease;
		readonly List<KeyValuePair<Member, ABSTweenPlugin>> props = new List<KeyValuePair<Member, ABSTweenPlugin>>();
		readonly bool isFrom;
		bool begun;

		internal Tweener(object target, float duration, TweenParms p, bool isFrom)
		{
			this.target = target;
			this.duration = duration;
			this.isFrom = isFrom;
			ease = p.ease; delay = p.delay; loops = p.loops; loopType = p.loopType; onComplete = p.onComplete;
			foreach (KeyValuePair<string, ABSTweenPlugin> prop in p.props)
				props.Add(new KeyValuePair<Member, ABSTweenPlugin>(new Member(target, prop.Key), prop.Value));
			if (isFrom) Render(0f);
		}

		internal override float Duration { get { return duration; } }

		internal override bool TargetGone { get { UnityEngine.Object o = target as UnityEngine.Object; return target == null || (!ReferenceEquals(o, null) && o == null); } }

		internal override void Render(float local)
		{
			if (!begun)
			{
				begun = true;
				foreach (KeyValuePair<Member, ABSTweenPlugin> p in props) p.Value.Begin(p.Key.Get(), isFrom, target, p.Key.name);
			}
			float e = HOTween.Ease(ease, duration > 0f ? local / duration : 1f);
			foreach (KeyValuePair<Member, ABSTweenPlugin> p in props) p.Key.Set(p.Value.Evaluate(e));
		}

		internal sealed class Member
		{
			internal readonly string name;
			readonly object target;
			readonly PropertyInfo property;
			readonly FieldInfo field;

			internal Member(object target, string name)
			{
				this.target = target;
				this.name = name;
				for (Type t = target.GetType(); t != null && property == null && field == null; t = t.BaseType)
				{
					const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
					property = t.GetProperty(name, flags);
					if (property == null) field = t.GetField(name, flags);
				}
				if (property == null && field == null) throw new ArgumentException("HOTween: " + target.GetType().Name + " has no member " + name);
			}

			internal object Get() { return property != null ? property.GetValue(target) : field.GetValue(target); }

			internal void Set(object value)
			{
				Type type = property != null ? property.PropertyType : field.FieldType;
				if (value != null && value.GetType() != type && value is IConvertible) value = Convert.ChangeType(value, type);
				if (property != null) property.SetValue(target, value); else field.SetValue(target, value);
			}
		}
	}

	public class Sequence : ABSTween
	{
		readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
		float length;
		int next;

		public void Append(ABSTween tween)
		{
			HOTween.Remove(tween);
			items.Add(new KeyValuePair<float, object>(length, tween));
			length += tween.TotalDuration;
		}

		public void AppendInterval(float duration) { length += duration; }

		public void AppendCallback(TweenDelegate.TweenCallback callback) { items.Add(new KeyValuePair<float, object>(length, callback)); }

		internal override float Duration { get { return length; } }

		internal override void Render(float local)
		{
			// next only ever grows, so each item runs once: with several loops or Yoyo the items
			// are neither replayed nor run backwards. HOTween's sequences repeat and reverse their
			// contents.
			while (next < items.Count && local >= items[next].Key)
			{
				KeyValuePair<float, object> item = items[next];
				ABSTween tween = item.Value as ABSTween;
				if (tween == null) ((TweenDelegate.TweenCallback)item.Value)();
				else if (!tween.killed && !tween.TargetGone)
				{
					if (!tween.Goto(local - item.Key)) break;
					tween.Finish();
				}
				next++;
			}
		}
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, ABSTweenPlugin>> props = new List<KeyValuePair<string, ABSTweenPlugin>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }

		public TweenParms Prop(string propName, object endValue, bool isRelative)
		{
			ABSTweenPlugin plug = endValue as ABSTweenPlugin ?? new PlugValue(endValue, isRelative);
			props.Add(new KeyValuePair<string, ABSTweenPlugin>(propName, plug));
			return this;
		}

		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

		public TweenParms Delay(float seconds) { delay = seconds; return this; }

		public TweenParms Loops(int count) { return Loops(count, LoopType.Restart); }

		public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}
}
