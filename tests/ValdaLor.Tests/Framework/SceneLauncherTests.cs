/*
 * Checks KSceneLauncher and DestroyAllUtil with scenes faked through Host.Scenes, whose entry runs
 * when a level of that name loads. A launcher whose ApplicationSceneName differs from the loaded
 * level destroys its root and loads the app scene. Inside the app scene, it leaves the root alone.
 * When the load throws, the root is still destroyed and RootGameObject cleared. The level that was
 * loaded is restored at the end.
 */
using System.Collections.Generic;
using Altetia.Core;
using Altetia.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class SceneLauncherTests
	{
		[Fact]
		public void LauncherOutsideTheAppSceneDropsItsRootAndLoadsTheApp()
		{
			string level = Application.loadedLevelName;
			int loads = 0;
			Host.Scenes["TestApp"] = () => loads++;
			GameObject root = new GameObject("TestSceneRoot"), again = new GameObject("TestAppRoot");
			KSceneLauncher launcher = Launcher(root);
			FrameworkRig.Step(1);
			Assert.False(root);
			Assert.Null(launcher.RootGameObject);
			Assert.Equal(1, loads);
			Assert.Equal("TestApp", Application.loadedLevelName);
			// Now in TestApp, so this launcher keeps again and loads nothing.
			KSceneLauncher inApp = Launcher(again);
			FrameworkRig.Step(1);
			Assert.True(again);
			Assert.Equal(1, loads);
			// A scene that fails to load is logged.
			Host.Scenes["TestApp"] = () => throw new System.InvalidOperationException("no scene");
			// Leaving TestApp makes the next launcher load it again, and that load now throws.
			Application.LoadLevel("TestOther");
			KSceneLauncher failing = Launcher(again);
			FrameworkRig.Step(1);
			Assert.False(again);
			Assert.Null(failing.RootGameObject);
			Host.Scenes.Remove("TestApp");
			if (!Host.Scenes.ContainsKey(level)) Application.LoadLevel(level);
			SceneRig.Kill(launcher.gameObject, inApp.gameObject, failing.gameObject);
		}

		static KSceneLauncher Launcher(GameObject root)
		{
			GameObject go = new GameObject("TestLauncher");
			// Kept inactive until its fields are set, so the launcher's Awake sees them.
			go.SetActive(false);
			KSceneLauncher launcher = go.AddComponent<KSceneLauncher>();
			launcher.ApplicationSceneName = "TestApp";
			launcher.RootGameObject = root;
			go.SetActive(true);
			return launcher;
		}

		// DestroyAllUtil destroys every live root, the framework's holders too (AssetManager's assets holder, HOTween's driver...),
		// so the roots already there are hung under the util's own object, which it spares, for that frame, then put back.
		[Fact]
		public void DestroyAllDropsEveryOtherRootThenLoadsTheScene()
		{
			GameObject fresh = null;
			Host.Scenes["TestReset"] = () => fresh = new GameObject("TestFresh");
			GameObject a = new GameObject("TestA"), b = new GameObject("TestB"), bChild = SceneRig.Child(b, "TestBChild");
			GameObject utilGo = new GameObject("TestDestroyAll");
			utilGo.AddComponent<DestroyAllUtil>().SceneToLoadName = "TestReset";
			List<Transform> kept = new List<Transform>();
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				// Only roots are moved; a, b and the util stay roots, so the util's frame destroys
				// a and b.
				if (t.parent != null || t.gameObject == a || t.gameObject == b || t.gameObject == utilGo) continue;
				kept.Add(t);
				t.parent = utilGo.transform;
			}
			FrameworkRig.Step(1);
			// Unparented again right after the frame.
			foreach (Transform t in kept) t.parent = null;
			// bChild goes with its parent b.
			Assert.False(a || b || bChild);
			Assert.True(utilGo);
			Assert.True(fresh);
			Assert.All(kept, t => Assert.True(t));
			Host.Scenes.Remove("TestReset");
			SceneRig.Kill(utilGo, fresh);
		}
	}
}
