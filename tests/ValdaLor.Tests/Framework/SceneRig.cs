/*
 * Builds scene objects and simulated touches for the framework tests, and loads one asset library
 * for them. Child places a new object under a parent at a local offset. Press creates an
 * orthographic camera the first time it runs and registers it with InteractionManager so that its
 * raycasts hit only the test layer. It then sets a single touch measured from the screen centre
 * and steps one frame. Tap sends a began press and an ended press, then clears the touches.
 * LoadLibrary writes a prefab file under the program's base directory and hands AssetManager a
 * manifest; s_Loaded limits this to once per process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Altetia.Asset;
using Altetia.Data.VO;
using Altetia.Interaction;
using Altetia.Util;
using UnityEngine;

namespace ValdaLor.Tests
{
	/// <summary>Objects, touches and a library of their own for the framework tests.</summary>
	static class SceneRig
	{
		/// <summary>
		/// Resolved once, when the type loads; the tests put their colliders on this layer so that
		/// s_Cam's raycasts can reach them.
		/// </summary>
		public static readonly int Layer = LayerMask.NameToLayer("TestInput");
		static Camera s_Cam;
		static bool s_Loaded;

		public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static void Near(Vector3 expected, Vector3 actual)
		{
			// The tolerance is a distance of 0.001 across all three axes, not a bound on each
			// component.
			Xunit.Assert.True((expected - actual).magnitude <= 1e-3f, "expected " + expected + ", got " + actual);
		}

		public static void Kill(params GameObject[] objects)
		{
			foreach (GameObject go in objects) UnityEngine.Object.Destroy(go);
			// Destroy takes effect at the end of the frame, so one step is needed before anything
			// can rely on the objects being gone.
			FrameworkRig.Step(1);
		}

		// A touch at pixels from the screen centre, seen through InteractionManager by our camera on our layer (kept: cameras stay added).
		public static void Press(float x, float y, TouchPhase phase)
		{
			if (s_Cam == null)
			{
				GameObject go = new GameObject("[Test Camera]");
				go.transform.position = new Vector3(0f, 0f, -100f);
				s_Cam = go.AddComponent<Camera>();
				s_Cam.orthographic = true;
				s_Cam.depth = -50f;
				InteractionManager.Instance.AddCamera(s_Cam, InteractionManager.CameraRayCastType.TYPE_2D, 1 << Layer);
			}
			// Half the screen height as orthographicSize makes one world unit one pixel. With the
			// root at the origin, Press(240, 0) therefore lands on local x 240. It is set on every
			// press so it follows the current screen height.
			s_Cam.orthographicSize = Screen.height / 2f;
			Host.SetTouches(new Touch { position = new Vector2(Screen.width / 2f + x, Screen.height / 2f + y), phase = phase, tapCount = 1 });
			FrameworkRig.Step(1);
		}

		public static void Tap(float x, float y)
		{
			Press(x, y, TouchPhase.Began);
			Press(x, y, TouchPhase.Ended);
			// Clearing the touches leaves no finger held into the next frame.
			Host.SetTouches();
		}

		// Library TestLib: TestSheet (a sprite collection prefab written beside the program) and TestTrack (no file: no clip).
		public static void LoadLibrary()
		{
			if (s_Loaded) return;
			s_Loaded = true;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "InternalLibrariesSource", "TestLib", "SizeCommon");
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "TestSheet.prefab"), "{\"name\":\"TestSheet\",\"components\":[\"tk2dSpriteCollectionData\"]}");
			// The fallback is set only when none exists, so a list set elsewhere is kept.
			if (AssetManager.Instance.SizeFallback == null) AssetManager.Instance.SizeFallback = new[] { "SizeCommon" };
			List<AssetVO> manifest = new List<AssetVO> { new AssetVO { Key = "TestSheet", Path = "TestSheet" }, new AssetVO { Key = "TestTrack", Path = "TestTrack" } };
			AssetPackageVO package = new AssetPackageVO { IsInternal = true, SizeKey = "SizeCommon", BytesTotal = 1, Manifest = manifest };
			AssetManager.Instance.LoadLibrary(new AssetLibraryVO { Key = "TestLib", Sizes = new Dictionary<string, AssetPackageVO> { { "SizeCommon", package } } });
			// Steps three frames before returning, so the library's load has frames to run in
			// before the caller continues.
			FrameworkRig.Step(3);
		}
	}
}
