/*
 * Fires a jump event when an object tagged PhysicsKart passes through this trigger while heading
 * roughly the same way as the ramp. isJumping limits each pass to one event: it is set when a jump
 * fires and cleared when the kart leaves the trigger.
 */
using UnityEngine;
using System;
using K=Altetia;
using ValreRio.ValdaLor.Data;

namespace ValreRio.ValdaLor.Game
{
	public class JumpController : MonoBehaviour 
	{
		[SerializeField]
		private bool isFacingRight;

		private bool isJumping;

		public void OnTriggerEnter(Collider c)
		{
			if (isJumping)
			return;

			if(c.gameObject.tag.Equals("PhysicsKart"))
			{
				TriggerJump(c.gameObject.transform);
			}
		}

		/// <summary>
		/// Checking on stay as well lets a kart that entered at a wide angle still jump once it
		/// turns within range.
		/// </summary>
		public void OnTriggerStay(Collider c)
		{
			if (isJumping)
			return;

			if(c.gameObject.tag.Equals("PhysicsKart"))
			{
				TriggerJump(c.gameObject.transform);
			}
		}

		public void OnTriggerExit(Collider c)
		{
			if(c.gameObject.tag.Equals("PhysicsKart"))
			{
				isJumping = false;
			}
		}

		private void TriggerJump(Transform kartTransform)
		{
			// A jump needs the kart within 50 degrees of the ramp's forward direction.
			float angle = Vector3.Angle(kartTransform.forward, transform.forward);

			// Vector3.Angle gives 0 to 180 degrees: a kart at 30° jumps, one at 60° does not.
			if( angle < 50)
			{
				isJumping = true;

				// isFacingRight true dispatches the left-jump event, otherwise the right-jump
				// event.
				if (isFacingRight)
				{
					AppData.DispatchJumpLeftCollision();

				}else
				{
					AppData.DispatchJumpRightCollision();
				}
			}
		}
	}
}
