/*
 * Points at a target once in Awake, then circles it about world up at 10 degrees per second.
 */
using UnityEngine;

namespace ValreRio.ValdaLor.Game
{
	public class OrbitCam : MonoBehaviour
	{
		[SerializeField]
		private Transform target;
	
		private void Awake()
		{
			this.transform.LookAt(target.transform.position);
		}
	
		private void Update()
		{
			this.transform.RotateAround(target.transform.position, Vector3.up, 10f * Time.deltaTime);
		}
	}
}
