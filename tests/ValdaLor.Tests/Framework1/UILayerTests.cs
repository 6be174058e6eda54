using Altetia.UI;
using UnityEngine;
using ValreRio.ValdaLor.UI.HUD;
using Xunit;

namespace ValdaLor.Tests
{
	[UILayer("fw1")]
	public class Fw1Screen : AbstractUI
	{
		public int Inits;
		public override void Init() { Inits++; }
	}

	// Plays out until the test ends it, letting the next screen in on the way.
	public class Fw1WaitingScreen : Fw1Screen
	{
		public override void PlayOut() { DispatchPlayOutStart(); }
		public void LetNextIn() { DispatchAllowNextUIPlayInStart(); }
	}

	public class UILayerTests
	{
		static T NewScreen<T>() where T : AbstractUI
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		static UIManager NewManager()
		{
			Fw1.Catalogues();
			Camera camera = new GameObject("fw1 ui camera").AddComponent<Camera>();
			UIManager ui = UIManager.Create("fw1", camera);
			camera.transform.parent = ui.transform;
			return ui;
		}

		[Fact]
		public void ScreenLoadsThroughItsLibrariesOntoItsLayerAndClears()
		{
			string lib = Fw1.Library("fw1.ui.karts", "KartsUI").Key;
			UIManager ui = NewManager();
			UILayer hud = ui.AddLayer("UPPER_HUD", -10f, null);
			UILoader<KartUI> loader = ui.Show(UIFactory.Create<KartUI>("fw1.ui.karts").AddRequiredAssetLibrary(lib));
			bool complete = false;
			loader.OnComplete += (s, e) => complete = true;
			Fw1.Step(2);
			Assert.True(complete);
			Assert.Same(loader.UIInstance, hud.ActiveUI);
			Assert.Same(hud.transform, hud.ActiveUI.transform.parent);
			Assert.True(hud.ActiveUI.gameObject.activeInHierarchy);
			ui.ClearLayer("UPPER_HUD");
			Assert.Null(hud.ActiveUI);
			Fw1.Step();
			Assert.False(loader.UIInstance);
			ui.Dispose();
			Fw1.Step();
		}

		[Fact]
		public void SameTypeNeedsForceShowAndAForcedLayerOverridesTheAttribute()
		{
			string lib = Fw1.Library("fw1.ui.force", "KartsUI").Key;
			UIManager ui = NewManager();
			UILayer hud = ui.AddLayer("UPPER_HUD", 0f, null), other = ui.AddLayer("fw1.other", -5f, null);
			System.Func<bool, string, UILoader<KartUI>> show = (force, layer) =>
			{
				UILoader<KartUI> l = ui.Show(UIFactory.Create<KartUI>("fw1.ui.force").AddRequiredAssetLibrary(lib), force, layer);
				Fw1.Step(2);
				return l;
			};
			UILoader<KartUI> first = show(false, null), refused = show(false, null);
			Assert.Same(first.UIInstance, hud.ActiveUI);
			Assert.False(refused.UIInstance);
			UILoader<KartUI> forced = show(true, null);
			Assert.Same(forced.UIInstance, hud.ActiveUI);
			Assert.False(first.UIInstance);
			UILoader<KartUI> elsewhere = show(false, "fw1.other");
			Assert.Same(elsewhere.UIInstance, other.ActiveUI);
			Assert.Equal("fw1.other", elsewhere.UIInstance.CurrentLayer);
			ui.Dispose();
			Fw1.Step();
		}

		[Fact]
		public void WaitingScreenHandsOverWhenItAllowsAndGoesWhenItsPlayOutEnds()
		{
			UILayer layer = UILayer.Create("fw1", 0f, null);
			Fw1WaitingScreen old = NewScreen<Fw1WaitingScreen>();
			old.ShouldWaitForNextUIToLoad = true;
			layer.Show(old);
			Fw1.Step();
			Assert.Same(old, layer.ActiveUI);
			Assert.Equal(1, old.Inits);
			Fw1Screen next = NewScreen<Fw1Screen>();
			layer.Show(next);
			Fw1.Step();
			Assert.Same(old, layer.PreviousUI);
			Assert.False(next.gameObject.activeSelf);
			old.LetNextIn();
			Fw1.Step();
			Assert.Same(next, layer.ActiveUI);
			Assert.True(old);
			old.PlayOutComplete();
			Fw1.Step();
			Assert.False(old);
			Assert.Null(layer.PreviousUI);
			layer.Dispose();
			Fw1.Step();
		}
	}
}
