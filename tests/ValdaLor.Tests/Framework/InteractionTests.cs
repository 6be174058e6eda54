/*
 * Drives InteractionManager with simulated touches and frames and checks the order of events
 * InteractiveObjects raise. Two orthographic cameras are registered once and shared by every test:
 * one casts 2D on layer TestTop, one casts 3D on TestLow. Watched builds a 100-unit collider whose
 * handlers log each event by name. Touch sets a single touch and steps one frame. End clears
 * focus, touches and objects, so the next test starts with nothing focused or held.
 */
using System.Collections.Generic;
using Altetia.Interaction;
using UnityEngine;
using Xunit;
using CastType = Altetia.Interaction.InteractionManager.CameraRayCastType;

namespace ValdaLor.Tests
{
	public class InteractionTests
	{
		static readonly int Top = LayerMask.NameToLayer("TestTop"), Low = LayerMask.NameToLayer("TestLow");
		static Camera s_Top, s_Low;

		// The manager keeps its cameras for good, so these two are made once, above any other test's.
		static void Cameras()
		{
			// An 800 by 600 screen with orthographicSize 300 makes one world unit one pixel, with
			// the screen centre at world origin; Touch relies on this.
			Host.SetScreen(800, 600);
			// The screen size is set on every call, even after the cameras exist.
			if (!(s_Top is null)) return;
			// The 2D camera gets the higher depth, which TopmostCameraThatHitsAnyColliderWins
			// relies on.
			s_Top = NewCamera(2e6f, Top, CastType.TYPE_2D);
			s_Low = NewCamera(1e6f, Low, CastType.TYPE_3D);
		}

		static Camera NewCamera(float depth, int layer, CastType type)
		{
			Camera cam = new GameObject("test camera").AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 300f;
			cam.depth = depth;
			// The culling mask and the mask given to AddCamera hold only this camera's layer, so
			// each camera sees and casts only against its own test objects.
			cam.cullingMask = 1 << layer;
			cam.transform.position = new Vector3(0f, 0f, -500f);
			InteractionManager.Instance.AddCamera(cam, type, 1 << layer);
			return cam;
		}

		static InteractiveObject Watched(List<string> log, string name, int layer, float x, float z = 0f)
		{
			GameObject go = new GameObject(name) { layer = layer };
			go.transform.position = new Vector3(x, 0f, z);
			// TestLow objects get a 3D collider for the 3D-cast camera, the rest a 2D one. At 100
			// units square, a touch within 50 px of x hits: Tap(10f) hits an object at 0.
			if (layer == Low) go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			else go.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			InteractiveObject o = go.AddComponent<InteractiveObject>();
			o.OnFocusGained += (s, e) => log.Add(name + " focus");
			o.OnFocusLost += (s, e) => log.Add(name + " blur");
			o.OnDown += (s, e) => log.Add(name + " down");
			o.OnMove += (s, e) => log.Add(name + " move");
			o.OnUp += (s, e) => log.Add(name + " up");
			o.OnUpOutside += (s, e) => log.Add(name + " outside");
			o.OnPressed += (s, e) => log.Add(name + " pressed");
			return o;
		}

		static void Touch(TouchPhase phase, float x)
		{
			// x is an offset from the screen centre in pixels, equal to world units here: x 200
			// lands at pixel 600, over an object at world x 200.
			Host.SetTouches(new Touch { position = new Vector2(400f + x, 300f), phase = phase, tapCount = 1 });
			FrameworkRig.Step();
		}

		static void Tap(float x)
		{
			Touch(TouchPhase.Began, x);
			Touch(TouchPhase.Ended, x);
		}

		static void End(params Component[] objects)
		{
			InteractionManager.Instance.FocusObject = null;
			Host.SetTouches();
			// Unity destroys at the end of a frame, so the Step below is what removes these before
			// the next test.
			foreach (Component c in objects) Object.Destroy(c.gameObject);
			FrameworkRig.Step();
		}

		[Fact]
		public void TapOnAnObjectPressesItAndGivesItFocus()
		{
			Cameras();
			var log = new List<string>();
			InteractiveObject button = Watched(log, "b", Top, 0f);
			Tap(10f);
			// Focus comes before down, and pressed follows up because the touch ended over the
			// same object.
			Assert.Equal(new[] { "b focus", "b down", "b up", "b pressed" }, log);
			Assert.True(button.IsInFocus);
			End(button);
		}

		[Fact]
		public void ReleaseElsewhereIsUpOutsideAndATapOnNothingTakesFocus()
		{
			Cameras();
			var log = new List<string>();
			InteractiveObject a = Watched(log, "a", Top, 0f), b = Watched(log, "b", Top, 200f);
			Touch(TouchPhase.Began, 0f);
			Touch(TouchPhase.Moved, 20f);
			// The touch ends over b, yet only a logs: a gets up outside and b gets no event.
			Touch(TouchPhase.Ended, 200f);
			Assert.Equal(new[] { "a focus", "a down", "a move", "a outside" }, log);
			log.Clear();
			// x -300 is pixel 100, more than 50 px from both objects, so the tap hits nothing.
			Tap(-300f);
			Assert.Equal(new[] { "a blur" }, log);
			Assert.Null(InteractionManager.Instance.FocusObject);
			End(a, b);
		}

		[Fact]
		public void TopmostCameraThatHitsAnyColliderWins()
		{
			Cameras();
			var log = new List<string>();
			InteractiveObject low = Watched(log, "low", Low, 0f), top = Watched(log, "top", Top, 200f);
			Tap(0f);
			Tap(200f);
			// low, at x 0, is only on the 3D camera's layer; it is still pressed because the top
			// camera's cast found nothing there.
			Assert.Contains("low pressed", log);
			Assert.Contains("top pressed", log);
			Assert.Same(s_Low, InteractionManager.Instance.GetCameraForInteractiveObject(low));
			// A collider without an InteractiveObject on the top camera's layer hides the one below.
			GameObject cover = new GameObject("cover") { layer = Top };
			cover.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			log.Clear();
			Tap(0f);
			// The cover takes the tap on the top camera, so low is not pressed, and top, focused
			// by the earlier tap, loses focus.
			Assert.Equal(new[] { "top blur" }, log);
			End(low, top, cover.transform);
		}

		[Fact]
		public void ContinueCastPassesThePressToTheObjectBehind()
		{
			Cameras();
			// On the 2D camera, then on the 3D one.
			foreach (int layer in new[] { Top, Low })
			{
				var log = new List<string>();
				// back is at the same x but 10 units farther from the camera, behind front.
				InteractiveObject front = Watched(log, "front", layer, 0f), back = Watched(log, "back", layer, 0f, 10f);
				// Passed on once: a re-cast that met the front again would press it twice.
				int passes = 0;
				front.OnDown += (s, e) => { if (passes++ == 0) InteractionManager.Instance.ContinueCast(); };
				Tap(0f);
				// ContinueCast inside front's down moves focus and the press on to back. The end
				// of the touch still gives front up and pressed, focus returns to front, and back
				// gets up outside.
				Assert.Equal(new[] { "front focus", "front down", "front blur", "back focus", "back down",
					"front up", "front pressed", "back blur", "front focus", "back outside" }, log);
				End(front, back);
			}
		}
	}
}
