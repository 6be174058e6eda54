// Stand-in for the Unity engine: Physics and Physics2D ray casts against collider world boxes.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// The nearest enabled collider on a masked layer that the ray enters within maxDistance;
		// as in Unity, a collider holding the ray's origin strictly inside is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			// Every collider is tested by its axis-aligned world bounds, whatever its shape or
			// rotation, so spheres, capsules and rotated boxes hit as boxes; Unity tests the
			// collider's real shape.
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || !Masked(c.gameObject, layerMask)) continue;
				Bounds b = c.bounds;
				float d;
				if (!b.IntersectRay(ray, out d) || d > best || StrictlyInside(b, ray.origin)) continue;
				if (hitInfo.collider != null && d == best) continue;
				best = d;
				// The normal is a box face normal, never the normal of a curved or rotated surface
				// as Unity reports it.
				hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = Normal(b, ray.GetPoint(d), ray.direction) };
			}
			return hitInfo.collider != null;
		}

		// The normal of the box face the ray enters: the axis on which the point lies farthest out.
		private static Vector3 Normal(Bounds b, Vector3 p, Vector3 direction)
		{
			Vector3 c = p - b.center, e = b.extents, n = Vector3.zero;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float r = e[i] > 1e-6f ? Mathf.Abs(c[i]) / e[i] : float.MaxValue;
				if (r > best) { best = r; axis = i; }
			}
			n[axis] = direction[axis] > 0f ? -1f : 1f;
			return n;
		}

		internal static bool Masked(GameObject go, int layerMask)
		{
			return go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0;
		}

		private static bool StrictlyInside(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
		}
	}

	public static class Physics2D
	{
		/// <summary>
		/// As in Raycast, each 2D collider is hit through its world bounds, not its real outline.
		/// </summary>
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = distance;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || !Physics.Masked(c.gameObject, layerMask)) continue;
				float d;
				if (!c.bounds.IntersectRay(ray, out d) || d > best) continue;
				if (hit.collider != null && d == best) continue;
				best = d;
				hit = new RaycastHit2D { collider = c, distance = d, point = ray.GetPoint(d) };
			}
			return hit;
		}
	}
}
