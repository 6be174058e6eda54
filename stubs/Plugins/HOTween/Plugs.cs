// Stand-in for the HOTween plug-in: value plug-ins (plain values, PlugVector3, PlugVector3Path).
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		readonly object endValue;
		readonly bool isRelative;
		object start, end;
		bool euler;

		internal ABSTweenPlugin(object endValue, bool isRelative) { this.endValue = endValue; this.isRelative = isRelative; }

		// Captures the start value when the tween starts (at once for From, which swaps the ends).
		internal virtual void Begin(object current, bool isFrom, object target, string member)
		{
			euler = current is Quaternion;
			object cur = euler ? ((Quaternion)current).eulerAngles : current;
			object val = endValue is Quaternion ? ((Quaternion)endValue).eulerAngles : endValue;
			if (cur is float && !(val is float)) val = Convert.ToSingle(val);
			object to = isRelative ? Mix(cur, val, 1f, true) : val;
			start = isFrom ? to : cur;
			end = isFrom ? cur : to;
		}

		internal virtual object Evaluate(float e)
		{
			object v = Mix(start, end, e, false);
			return euler ? Quaternion.Euler((Vector3)v) : v;
		}

		// a + (b - a) * t, or a + b * t when add is set.
		static object Mix(object a, object b, float t, bool add)
		{
			if (a is float) { float x = (float)a, y = (float)b; return x + (add ? y : y - x) * t; }
			if (a is Vector3) { Vector3 x = (Vector3)a, y = (Vector3)b; return x + (add ? y : y - x) * t; }
			if (a is Vector2) { Vector2 x = (Vector2)a, y = (Vector2)b; return x + (add ? y : y - x) * t; }
			if (a is Color) { Color x = (Color)a, y = (Color)b; return x + (add ? y : y - x) * t; }
			// Only float, Vector3, Vector2 and Color values, and Quaternions as their euler
			// angles, can be tweened here, and any other type throws. HOTween has plug-ins for
			// more types, such as int and Rect.
			throw new ArgumentException("HOTween: cannot tween a " + (a == null ? "null" : a.GetType().Name));
		}
	}

	sealed class PlugValue : ABSTweenPlugin
	{
		internal PlugValue(object endValue, bool isRelative) : base(endValue, isRelative) { }
	}

	public class PlugVector3 : ABSTweenPlugin
	{
		public PlugVector3(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) { }
	}
}

namespace Holoville.HOTween.Plugins
{
	using Holoville.HOTween.Plugins.Core;

	// Moves a Vector3 along the points (from the current value on); may turn the transform along the path.
	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] points;
		readonly PathType pathType;
		Vector3[] path;
		float[] lengths;
		bool orient, local;
		Axis lockAxis;
		Transform trans;
		Vector3 startEuler;

		public PlugVector3Path(Vector3[] path, PathType pathType = PathType.Curved) : base(null, false)
		{
			points = path;
			this.pathType = pathType;
		}

		/// <summary>
		/// lookAheadAmount is ignored: Evaluate always looks a fixed 0.01 of the path ahead, where
		/// HOTween looks ahead by this amount.
		/// </summary>
		public PlugVector3Path OrientToPath(bool orientToPath, float lookAheadAmount, Axis lockRotationAxis)
		{
			orient = orientToPath;
			lockAxis = lockRotationAxis;
			return this;
		}

		internal override void Begin(object current, bool isFrom, object target, string member)
		{
			path = new Vector3[points.Length + 1];
			path[0] = (Vector3)current;
			points.CopyTo(path, 1);
			if (isFrom) Array.Reverse(path);
			lengths = new float[path.Length];
			for (int i = 1; i < path.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
			trans = target as Transform;
			if (trans == null && target is Component) trans = ((Component)target).transform;
			local = member.StartsWith("local");
			if (trans != null) startEuler = local ? trans.localEulerAngles : trans.eulerAngles;
		}

		internal override object Evaluate(float e)
		{
			e = Mathf.Clamp01(e);
			Vector3 p = Point(e);
			if (orient && trans != null)
			{
				Vector3 dir = e < 1f ? Point(Mathf.Min(e + 0.01f, 1f)) - p : p - Point(0.99f);
				if (dir.sqrMagnitude > 1e-10f)
				{
					Vector3 angles = Quaternion.LookRotation(dir).eulerAngles;
					if (lockAxis == Axis.X) angles.x = startEuler.x;
					if (lockAxis == Axis.Y) angles.y = startEuler.y;
					if (lockAxis == Axis.Z) angles.z = startEuler.z;
					if (local) trans.localRotation = Quaternion.Euler(angles); else trans.rotation = Quaternion.Euler(angles);
				}
			}
			return p;
		}

		Vector3 Point(float e)
		{
			int n = path.Length, i = 1;
			float d = e * lengths[n - 1];
			while (i < n - 1 && lengths[i] < d) i++;
			float seg = lengths[i] - lengths[i - 1];
			float u = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
			Vector3 p1 = path[i - 1], p2 = path[i];
			if (pathType == PathType.Linear) return p1 + (p2 - p1) * u;
			// Catmull-Rom through the points, the end points repeated.
			Vector3 p0 = path[Math.Max(i - 2, 0)], p3 = path[Math.Min(i + 1, n - 1)];
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
		}
	}
}
