/*
 * Moves a thumb button along a straight track between two local positions and reports its place as
 * a fraction from 0 to 1 through OnPercentageChange. SetPercentage clamps the value and places the
 * thumb on the line from lowerLimit to upperLimit. Dragging instead follows the pointer along a
 * single axis each frame. Pressing the thumb swaps its down handler for release handlers and hooks
 * OnDragThumb into UpdateUtil's per-frame event, and releasing reverses both steps.
 */
namespace ValreRio.ValdaLor.UI.Control.Slider
{
	using System;
	using UnityEngine;
	using Altetia.UI;
	using Altetia.Util;
	using Altetia.Events;
	using Altetia.UIControl.Button;
	using Altetia.Interaction;
	
	using ValreRio.ValdaLor.Data;

	public class Slider : MonoBehaviour
	{
		// can be vertical or horizontal.
		[SerializeField]
		private KSimpleButton ThumbBtn;

		[SerializeField]
		private tk2dBaseSprite Track;

		[SerializeField]
		private float Percentage;

		[SerializeField]
		private float PercentageStep = 0.01f;

		[SerializeField]
		private bool IsVertical = false;
		
		[SerializeField]
		private Vector2 lowerLimit;
		[SerializeField]
		private Vector2 upperLimit;

		/// <summary>
		/// Vector from lowerLimit to upperLimit, cached in Awake, along which SetPercentage places
		/// the thumb.
		/// </summary>
		Vector2 trackDelta;

		/// <summary>
		/// Pointer position at press time, in the thumb parent's local space.
		/// </summary>
		Vector3 offset;

		public Action<float> OnPercentageChange;

		private void Awake()
		{
			trackDelta = upperLimit - lowerLimit;
			ThumbBtn.OnDown += OnThumbDown;
			ThumbBtn.OnUpOutside += OnThumbUp;

			// Percentage is cleared first so SetPercentage does not skip the stored value and the
			// thumb is placed to match it.
			float percent = Percentage;
			Percentage = -1f;
			SetPercentage(percent);
		}

		void OnBtnIncrease(object send, InteractionEventArgs e)
		{
			SetPercentage(Percentage + PercentageStep);
		}

		void OnBtnDecrease(object send, InteractionEventArgs e)
		{
			SetPercentage(Percentage - PercentageStep);
		}

		public void SetPercentage(float percent)
		{
			// Example: trackDelta (0,200), lowerLimit (0,-100) and percent 0.25 give a travel of
			// 50, so v = (0,50) + (0,-100) = (0,-50).
			percent = Mathf.Clamp(percent, 0, 1.0f);
			// An equal value returns without moving the thumb or firing the callback.
			if (percent == Percentage)
			{
				return;
			}

			Percentage = percent;

			float magTrackDelta = trackDelta.magnitude;
			float travelLength = magTrackDelta * Percentage;
			Vector2 v = new Vector2(trackDelta.x, trackDelta.y);
			v.Normalize();
			v *= travelLength;
			v = lowerLimit + v;

			ThumbBtn.gameObject.transform.localPosition = new Vector3(v.x, v.y, ThumbBtn.gameObject.transform.localPosition.z);

			if (OnPercentageChange != null)
			{
				OnPercentageChange(Percentage);
			}
		}

		public float GetPercentage()
		{
			return Percentage;
		}

		private void OnThumbDown(object send, InteractionEventArgs e)
		{
			// Converting to world space and then into the parent's local space puts the pointer in
			// the same space as the limits and the thumb's localPosition.
			offset = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(Input.mousePosition);
			offset = ThumbBtn.gameObject.transform.parent.InverseTransformPoint(offset);

			ThumbBtn.OnDown -= OnThumbDown;
			ThumbBtn.OnUp += OnThumbUp;
			// Awake already attached one release-outside handler; removing it first keeps one.
			ThumbBtn.OnUpOutside -= OnThumbUp;
			ThumbBtn.OnUpOutside += OnThumbUp;
			UpdateUtil.OnUpdate += OnDragThumb;
		}

		private void OnDragThumb(object sender, UpdateEventArgs e)
		{
			Vector3 hitPoint = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(Input.mousePosition);
			hitPoint = ThumbBtn.gameObject.transform.parent.InverseTransformPoint(hitPoint);
			hitPoint.z = ThumbBtn.gameObject.transform.localPosition.z;
			
			// Vertical sliders keep x fixed and use only y, and horizontal sliders do the reverse.
			// Example: limits x -100 and 100 with the pointer at 50 give (50 + 100) / 200 = 0.75.
			if (IsVertical)
			{
				hitPoint.x = ThumbBtn.gameObject.transform.localPosition.x;
				
				if (hitPoint.y > upperLimit.y)
					{ hitPoint.y = upperLimit.y; }
				else if (hitPoint.y < lowerLimit.y)
					{ hitPoint.y = lowerLimit.y; }
				
				// This writes Percentage directly, without the equality check, so the callback
				// fires on every drag frame even when the thumb does not move.
				Percentage = (hitPoint.y - lowerLimit.y) / (upperLimit.y - lowerLimit.y);
			}
			else {
				hitPoint.y = ThumbBtn.gameObject.transform.localPosition.y;
				
				if (hitPoint.x > upperLimit.x)
					{ hitPoint.x = upperLimit.x; }
				else if (hitPoint.x < lowerLimit.x)
					{ hitPoint.x = lowerLimit.x; }
				
				Percentage = (hitPoint.x - lowerLimit.x) / (upperLimit.x - lowerLimit.x);
			}
			
			ThumbBtn.gameObject.transform.localPosition = hitPoint;
			
			if (OnPercentageChange != null)
			{
				OnPercentageChange(Percentage);
			}
			
		}

		private void OnThumbUp(object send, InteractionEventArgs e)
		{
			// Release undoes OnThumbDown's subscriptions and restores the down handler for the
			// next press.
			UpdateUtil.OnUpdate -= OnDragThumb;
			ThumbBtn.OnUp -= OnThumbUp;
			ThumbBtn.OnUpOutside -= OnThumbUp;
			ThumbBtn.OnDown += OnThumbDown;
		}
	}
}
