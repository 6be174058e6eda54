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
		public float fraction { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// The nearest enabled collider on a masked layer that the ray enters within maxDistance;
		// as in Unity, a collider holding the ray's origin strictly inside is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || !Masked(c.gameObject, layerMask)) continue;
				Bounds b = c.bounds;
				float d;
				if (!b.IntersectRay(ray, out d) || d > best || StrictlyInside(b, ray.origin)) continue;
				if (hitInfo.collider != null && d == best) continue;
				best = d;
				hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
			}
			return hitInfo.collider != null;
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
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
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
				hit = new RaycastHit2D { collider = c, distance = d, point = ray.GetPoint(d), fraction = float.IsInfinity(distance) ? 0f : d / distance };
			}
			return hit;
		}
	}
}
