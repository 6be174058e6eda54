/*
 * Checks UIManager and UILayer. A screen shown through UIFactory waits for its required libraries,
 * is parented under its layer and is destroyed one frame after that layer is cleared. A second
 * screen of the same type is refused unless forced, and a layer named by the caller overrides the
 * type's own. TestScreen counts its Init calls. TestWaitingScreen lets a test choose when the next
 * screen may come in and when its own play-out ends.
 */
using Altetia.UI;
using UnityEngine;
using ValreRio.ValdaLor.UI.HUD;
using Xunit;

namespace ValdaLor.Tests
{
	[UILayer("test")]
	public class TestScreen : AbstractUI
	{
		public int Inits;
		public override void Init() { Inits++; }
	}

	// Plays out until the test ends it, letting the next screen in on the way.
	public class TestWaitingScreen : TestScreen
	{
		/// <summary>
		/// Only the start of the play-out is announced; the end comes when the test calls
		/// PlayOutComplete.
		/// </summary>
		public override void PlayOut() { DispatchPlayOutStart(); }
		public void LetNextIn() { DispatchAllowNextUIPlayInStart(); }
	}

	public class UILayerTests
	{
		static T NewScreen<T>() where T : AbstractUI
		{
			GameObject go = new GameObject(typeof(T).Name);
			// Created inactive; the third test checks that a screen stays inactive while the old
			// one holds the layer.
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		static UIManager NewManager()
		{
			FrameworkRig.Catalogues();
			Camera camera = new GameObject("test ui camera").AddComponent<Camera>();
			UIManager ui = UIManager.Create("test", camera);
			camera.transform.parent = ui.transform;
			return ui;
		}

		[Fact]
		public void ScreenLoadsThroughItsLibrariesOntoItsLayerAndClears()
		{
			string lib = FrameworkRig.Library("test.ui.karts", "KartsUI").Key;
			UIManager ui = NewManager();
			UILayer hud = ui.AddLayer("UPPER_HUD", -10f, null);
			UILoader<KartUI> loader = ui.Show(UIFactory.Create<KartUI>("test.ui.karts").AddRequiredAssetLibrary(lib));
			bool complete = false;
			loader.OnComplete += (s, e) => complete = true;
			// Two frames let the library and the screen load before OnComplete is checked.
			FrameworkRig.Step(2);
			Assert.True(complete);
			// No layer is passed to Show, yet the screen lands on UPPER_HUD, so the layer comes
			// from KartUI itself.
			Assert.Same(loader.UIInstance, hud.ActiveUI);
			Assert.Same(hud.transform, hud.ActiveUI.transform.parent);
			Assert.True(hud.ActiveUI.gameObject.activeInHierarchy);
			ui.ClearLayer("UPPER_HUD");
			Assert.Null(hud.ActiveUI);
			FrameworkRig.Step();
			// A destroyed Unity object compares as false, and the destruction takes one frame
			// after ClearLayer.
			Assert.False(loader.UIInstance);
			ui.Dispose();
			FrameworkRig.Step();
		}

		[Fact]
		public void SameTypeNeedsForceShowAndAForcedLayerOverridesTheAttribute()
		{
			string lib = FrameworkRig.Library("test.ui.force", "KartsUI").Key;
			UIManager ui = NewManager();
			UILayer hud = ui.AddLayer("UPPER_HUD", 0f, null), other = ui.AddLayer("test.other", -5f, null);
			System.Func<bool, string, UILoader<KartUI>> show = (force, layer) =>
			{
				UILoader<KartUI> l = ui.Show(UIFactory.Create<KartUI>("test.ui.force").AddRequiredAssetLibrary(lib), force, layer);
				FrameworkRig.Step(2);
				return l;
			};
			// The second show, unforced and of the same type, is refused: its loader has no
			// instance and the first screen stays active.
			UILoader<KartUI> first = show(false, null), refused = show(false, null);
			Assert.Same(first.UIInstance, hud.ActiveUI);
			Assert.False(refused.UIInstance);
			UILoader<KartUI> forced = show(true, null);
			Assert.Same(forced.UIInstance, hud.ActiveUI);
			// A forced show replaces the active screen and destroys the first one.
			Assert.False(first.UIInstance);
			UILoader<KartUI> elsewhere = show(false, "test.other");
			Assert.Same(elsewhere.UIInstance, other.ActiveUI);
			// Naming the layer overrides KartUI's UPPER_HUD.
			Assert.Equal("test.other", elsewhere.UIInstance.CurrentLayer);
			ui.Dispose();
			FrameworkRig.Step();
		}

		[Fact]
		public void WaitingScreenHandsOverWhenItAllowsAndGoesWhenItsPlayOutEnds()
		{
			UILayer layer = UILayer.Create("test", 0f, null);
			TestWaitingScreen old = NewScreen<TestWaitingScreen>();
			// With this flag set, showing the next screen makes old the PreviousUI and holds the
			// new screen inactive until old allows it in.
			old.ShouldWaitForNextUIToLoad = true;
			layer.Show(old);
			FrameworkRig.Step();
			Assert.Same(old, layer.ActiveUI);
			Assert.Equal(1, old.Inits);
			TestScreen next = NewScreen<TestScreen>();
			layer.Show(next);
			FrameworkRig.Step();
			Assert.Same(old, layer.PreviousUI);
			Assert.False(next.gameObject.activeSelf);
			old.LetNextIn();
			FrameworkRig.Step();
			Assert.Same(next, layer.ActiveUI);
			// Old still exists after the handover, because its play-out has not ended.
			Assert.True(old);
			old.PlayOutComplete();
			FrameworkRig.Step();
			Assert.False(old);
			Assert.Null(layer.PreviousUI);
			layer.Dispose();
			FrameworkRig.Step();
		}
	}
}
