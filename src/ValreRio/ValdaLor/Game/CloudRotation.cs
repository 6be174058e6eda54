/*
 * Spins the object steadily about its local up axis.
 */
using UnityEngine;
namespace ValreRio.ValdaLor.Game
{
	public class CloudRotation : MonoBehaviour
	{
		[SerializeField] private float speed = 10f;

		private void Update()
		{
			// Scaling by deltaTime makes speed degrees per second.
			this.transform.Rotate(Vector3.up * Time.deltaTime * speed);
		}
	}
}
