// Stand-in for the Unity engine: Collision (plain data; nothing raises collisions).
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
