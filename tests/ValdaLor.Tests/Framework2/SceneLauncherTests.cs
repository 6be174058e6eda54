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
			Host.Scenes["FW2App"] = () => loads++;
			GameObject root = new GameObject("FW2SceneRoot"), again = new GameObject("FW2AppRoot");
			KSceneLauncher launcher = Launcher(root);
			Fw2.Frames(1);
			Assert.False(root);
			Assert.Null(launcher.RootGameObject);
			Assert.Equal(1, loads);
			Assert.Equal("FW2App", Application.loadedLevelName);
			KSceneLauncher inApp = Launcher(again);
			Fw2.Frames(1);
			Assert.True(again);
			Assert.Equal(1, loads);
			// A scene that fails to load is logged.
			Host.Scenes["FW2App"] = () => throw new System.InvalidOperationException("no scene");
			Application.LoadLevel("FW2Other");
			KSceneLauncher failing = Launcher(again);
			Fw2.Frames(1);
			Assert.False(again);
			Assert.Null(failing.RootGameObject);
			Host.Scenes.Remove("FW2App");
			if (!Host.Scenes.ContainsKey(level)) Application.LoadLevel(level);
			Fw2.Kill(launcher.gameObject, inApp.gameObject, failing.gameObject);
		}

		static KSceneLauncher Launcher(GameObject root)
		{
			GameObject go = new GameObject("FW2Launcher");
			go.SetActive(false);
			KSceneLauncher launcher = go.AddComponent<KSceneLauncher>();
			launcher.ApplicationSceneName = "FW2App";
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
			Host.Scenes["FW2Reset"] = () => fresh = new GameObject("FW2Fresh");
			GameObject a = new GameObject("FW2A"), b = new GameObject("FW2B"), bChild = Fw2.Child(b, "FW2BChild");
			GameObject utilGo = new GameObject("FW2DestroyAll");
			utilGo.AddComponent<DestroyAllUtil>().SceneToLoadName = "FW2Reset";
			List<Transform> kept = new List<Transform>();
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				if (t.parent != null || t.gameObject == a || t.gameObject == b || t.gameObject == utilGo) continue;
				kept.Add(t);
				t.parent = utilGo.transform;
			}
			Fw2.Frames(1);
			foreach (Transform t in kept) t.parent = null;
			Assert.False(a || b || bChild);
			Assert.True(utilGo);
			Assert.True(fresh);
			Assert.All(kept, t => Assert.True(t));
			Host.Scenes.Remove("FW2Reset");
			Fw2.Kill(utilGo, fresh);
		}
	}
}
