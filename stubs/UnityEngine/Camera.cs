// Stand-in for the Unity engine: Camera (projection maths only, no rendering).
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		private float m_Aspect = -1f;

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Mathf.Max(1, Screen.height); }
			set { m_Aspect = value; }
		}

		// A screen point (pixels, z = distance along forward) in camera space.
		private Vector3 ToCameraSpace(Vector3 p, float z)
		{
			// The whole screen serves as the viewport here, unlike Unity, which maps through the
			// camera's own pixel rect.
			float h = Mathf.Max(1, Screen.height), w = Mathf.Max(1, Screen.width);
			if (orthographic)
			{
				float unit = 2f * orthographicSize / h;
				return new Vector3((p.x - w / 2f) * unit, (p.y - h / 2f) * unit, z);
			}
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((p.x / w * 2f - 1f) * t * aspect * z, (p.y / h * 2f - 1f) * t * z, z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Vector3 o = t.rotation * ToCameraSpace(position, nearClipPlane) + t.position;
			return new Ray(o, orthographic ? t.forward : o - t.position);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.rotation * ToCameraSpace(position, position.z) + transform.position;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = Mathf.Max(1, Screen.height), w = Mathf.Max(1, Screen.width);
			if (orthographic)
			{
				float unit = 2f * orthographicSize / h;
				return new Vector3(c.x / unit + w / 2f, c.y / unit + h / 2f, c.z);
			}
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (c.z == 0f) return new Vector3(w / 2f, h / 2f, 0f);
			return new Vector3((c.x / (c.z * t * aspect) + 1f) / 2f * w, (c.y / (c.z * t) + 1f) / 2f * h, c.z);
		}
	}
}
