/*
 * Checks that setting IsOn moves the thumb's world position onto the On or Off marker, with the
 * root at (100, 10, 0) and the markers at local x 40 and −40.
 */
using Altetia.UIControl.ToggleSwitch;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class ToggleSwitchTests
	{
		[Fact]
		public void ThumbJumpsToTheMarkerOfTheNewState()
		{
			GameObject root = new GameObject("TestToggle");
			root.SetActive(false);
			KToggleSwitch toggle = root.AddComponent<KToggleSwitch>();
			toggle.OnStateTransform = SceneRig.Child(root, "On", 40f).transform;
			toggle.OffStateTransform = SceneRig.Child(root, "Off", -40f).transform;
			toggle.ThumbButton = SceneRig.Child(root, "Thumb", 5f).transform;
			root.SetActive(true);
			root.transform.position = new Vector3(100f, 10f, 0f);
			toggle.IsOn = false;
			// Setting the state the toggle already has leaves the thumb at its local 5, which is
			// world 105.
			Assert.Equal(105f, toggle.ThumbButton.position.x, 3);
			toggle.IsOn = true;
			Assert.True(toggle.IsOn);
			// The On marker's world x is 100 plus 40.
			Assert.Equal(140f, toggle.ThumbButton.position.x, 3);
			Assert.Equal(10f, toggle.ThumbButton.position.y, 3);
			toggle.IsOn = false;
			Assert.Equal(60f, toggle.ThumbButton.position.x, 3);
			toggle.ThumbButton.localPosition = Vector3.zero;
			toggle.IsOn = false;
			// Repeating false does not bring the thumb back to the Off marker at 60; it stays
			// where it was put.
			Assert.Equal(100f, toggle.ThumbButton.position.x, 3);
			SceneRig.Kill(root);
		}
	}
}
