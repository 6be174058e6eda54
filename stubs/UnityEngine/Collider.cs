// Stand-in for the Unity engine: 3D and 2D colliders as world boxes (no rigid bodies, no callbacks).
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		private bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return Bounds.Through(transform, center, size); } }
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset = Vector2.zero;
		public Vector2 size = Vector2.one;

		public override Bounds bounds { get { return Bounds.Through(transform, offset, new Vector3(size.x, size.y, 0f)); } }
	}
}
