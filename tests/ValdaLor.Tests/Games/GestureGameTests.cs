using System;
using UnityEngine;
using ValreRio.ValdaLor.AR;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Game;
using ValreRio.ValdaLor.UI.Control;
using ValreRio.ValdaLor.UI.Modal;
using ValreRio.ValdaLor.Utils;
using Xunit;

namespace ValdaLor.Tests
{
	public class GestureGameTests
	{
		/// <summary>A gesture game as its scene would hold it: a character with an idle clip (long) and four 1 s clips.</summary>
		static T Build<T>(GameRig rig, string name, float idleTime) where T : GuestureGame
		{
			GameObject go = rig.Make(name, typeof(T));
			T game = go.GetComponent<T>();
			GameObject root = GameRig.Child(go, "sceneRoot");
			GameObject character = GameRig.Child(root, "character", typeof(Animation));
			GameRig.Child(character, "body", typeof(Renderer));
			GameRig.Child(character, "hat", typeof(Renderer)).SetActive(false);
			GameObject ground = GameRig.Child(root, "ground", typeof(BoxCollider));
			ground.layer = GameRig.GameInput;
			ground.GetComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
			GameObject particles = GameRig.Child(go, "particles", typeof(ParticleSystem));
			foreach (string clip in new[] { "idle", "swipeUp", "swipeDown", "swipeLeft", "swipeRight" })
			{
				AnimationClip c = new AnimationClip { name = clip, length = clip == "idle" ? 1000f : 1f };
				character.GetComponent<Animation>().AddClip(c, clip);
				GameRig.Set(game, clip + "AnimationClip", c);
			}
			GameRig.Set(game, "sceneRoot", root);
			GameRig.Set(game, "characterGO", character);
			GameRig.Set(game, "baseGO", GameRig.Child(root, "base"));
			GameRig.Set(game, "characterAnimation", character.GetComponent<Animation>());
			GameRig.Set(game, "dragParticlesGO", particles);
			GameRig.Set(game, "dragParticlesSystem", particles.GetComponent<ParticleSystem>());
			GameRig.Set(game, "gameInputMask", (LayerMask)(1 << GameRig.GameInput));
			GameRig.Set(game, "gestureUp", GameRig.Clip("gestureUp"));
			GameRig.Set(game, "userIdleTimeMax", idleTime);
			go.SetActive(true);
			return game;
		}

		static Animation Anim(GuestureGame game) { return game.GetComponentsInChildren<Animation>(true)[0]; }

		[Fact]
		public void BlingoCaptureColoursTheCharacterShowsHelpAndATapThenPlays()
		{
			using (GameRig rig = new GameRig())
			{
				BlingoGuestureGame game = Build<BlingoGuestureGame>(rig, "BlingoGame", 1000f);
				rig.Capture();
				rig.Run(1.5f);

				Texture texture = CameraUtil.GetARMarkerToTexture().UnwrappedMarkerTexture;
				Assert.NotNull(texture);
				Assert.True(Anim(game).gameObject.activeSelf);
				foreach (Renderer r in Anim(game).GetComponentsInChildren<Renderer>(true)) Assert.Same(texture, r.material.mainTexture);
				Assert.Contains("BlingoHelpModal", rig.Shown<GameHelpARModal>("TUTORIAL").name);

				rig.Tap(GameRig.Centre);
				Assert.False(Anim(game).IsPlaying("swipeUp"));
				rig.Run(1.2f);
				Assert.Null(rig.Shown<GameHelpARModal>("TUTORIAL"));
				rig.Tap(GameRig.Centre);
				Assert.True(Anim(game).IsPlaying("swipeUp"));
				// Destroyed while the help it asked for is still loading.
				AppData.DispatchShowInstructions();
				game.Destroy();
			}
		}

		[Fact]
		public void GesturesPlayTheirClipsOneAtATimePinchScalesDragMovesParticlesAndIdlePlaysAClip()
		{
			using (GameRig rig = new GameRig())
			{
				BlingoGuestureGame game = Build<BlingoGuestureGame>(rig, "BlingoGame", 1000f);
				Animation anim = Anim(game);
				rig.Capture();
				rig.Run(1.5f);
				rig.Tap(GameRig.Centre);
				rig.Run(1.2f);

				rig.Tap(GameRig.Centre);
				rig.Swipe(GameRig.Centre, new Vector2(-200f, 0f));
				Assert.True(anim.IsPlaying("swipeUp"));
				rig.Run(1f);
				Assert.True(anim.IsPlaying("idle"));
				foreach (string clip in new[] { "Left", "Right", "Down", "Up" })
				{
					Vector2 by = clip == "Left" ? new Vector2(-200f, 0f) : clip == "Right" ? new Vector2(200f, 0f) : new Vector2(0f, clip == "Up" ? 200f : -200f);
					rig.Swipe(GameRig.Centre, by);
					Assert.True(anim.IsPlaying(clip == "Up" ? "idle" : "swipe" + clip), clip);
					rig.Run(1.1f);
				}

				Transform root = anim.transform.parent;
				rig.Pinch(100f);
				Assert.Equal(1.4f, root.localScale.x, 3);
				rig.Pinch(2000f);
				Assert.Equal(2f, root.localScale.x, 3);
				rig.Pinch(-2200f);
				Assert.Equal(0.5f, root.localScale.x, 3);

				ParticleSystem particles = game.GetComponentInChildren<ParticleSystem>();
				Vector2 at = GameRig.Centre + new Vector2(100f, -80f);
				rig.Swipe(at, new Vector2(40f, 0f));
				RaycastHit hit;
				Assert.True(Physics.Raycast(rig.ARCam.ScreenPointToRay(at + new Vector2(40f, 0f)), out hit, 100f, 1 << GameRig.GameInput));
				Assert.True(Vector3.Distance(hit.point, particles.transform.position) < 0.01f);
				Assert.False(particles.isPlaying || particles.enableEmission);
				rig.Touches(GameRig.Finger(0, at, TouchPhase.Began));
				rig.Run(0.1f);
				Assert.True(particles.isPlaying && particles.enableEmission);
				rig.Touches(GameRig.Finger(0, at, TouchPhase.Ended));
				Assert.False(particles.isPlaying || particles.enableEmission);

				rig.Run(1f);
				GameRig.Set(game, "userIdleTimeMax", 2f);
				rig.Run(2.5f);
				Assert.True(Array.Exists(new[] { "swipeUp", "swipeDown", "swipeLeft", "swipeRight" }, anim.IsPlaying));
				game.Destroy();
			}
		}

		[Fact]
		public void KatsumaKeepsGesturesOffWhileItsHelpIsOpenAndShowInstructionsReopensIt()
		{
			using (GameRig rig = new GameRig())
			{
				KatsumaGuestureGame game = Build<KatsumaGuestureGame>(rig, "KatsumaGame", 1000f);
				rig.Capture();
				rig.Run(1.5f);
				Assert.Contains("KatsumaHelpModal", rig.Shown<GameHelpARModal>("TUTORIAL").name);
				rig.Tap(GameRig.Centre);
				rig.Run(1.2f);
				rig.Tap(GameRig.Centre);
				Assert.True(Anim(game).IsPlaying("swipeUp"));
				rig.Run(1f);

				AppData.DispatchShowInstructions();
				rig.Run(1.5f);
				Assert.Contains("KatsumaHelpModal", rig.Shown<GameHelpARModal>("TUTORIAL").name);
				rig.Swipe(GameRig.Centre, new Vector2(-200f, 0f));
				Assert.True(Anim(game).IsPlaying("idle"));
				rig.Tap(GameRig.Centre);
				rig.Run(1.2f);
				rig.Swipe(GameRig.Centre, new Vector2(-200f, 0f));
				Assert.True(Anim(game).IsPlaying("swipeLeft"));
				AppData.DispatchShowInstructions();
				game.Destroy();
			}
		}

		[Fact]
		public void FreeKatsumaHasNoHelpIgnoresTapsAndSwipesAndARecaptureColoursItAgain()
		{
			using (GameRig rig = new GameRig())
			{
				int shown = 0, dismissed = 0;
				AppData.OnShowingARHelp += () => shown++;
				AppData.OnDismissARHelp += () => dismissed++;
				KatsumaFreeGuestureGame game = Build<KatsumaFreeGuestureGame>(rig, "KatsumaFreeGame", 1000f);
				Transform root = Anim(game).transform.parent;
				rig.Capture();
				// Lost and found again during the grow-in: pinch is still handled once.
				game.DisableGame();
				game.EnableGame();
				rig.Run(1.5f);
				Assert.Equal((1, 1), (shown, dismissed));
				Assert.Null(rig.Shown<GameHelpARModal>("TUTORIAL"));
				rig.Tap(GameRig.Centre);
				rig.Swipe(GameRig.Centre, new Vector2(-200f, 0f));
				Assert.True(Anim(game).IsPlaying("idle"));
				rig.Pinch(100f);
				Assert.Equal(1.4f, root.localScale.x, 3);

				AppData.DispatchReCapture();
				rig.Run(0.1f);
				Assert.False(game.coloured || Anim(game).gameObject.activeSelf);
				rig.Run(3.2f);
				Assert.True(game.coloured && Anim(game).gameObject.activeSelf);
				rig.Pinch(100f);
				Assert.Equal(1.55f, root.localScale.x, 3);
				game.Destroy();
			}
		}

		[Fact]
		public void AFoundImageTargetLoadsItsGameSceneAndEnablesTheGameAndLosingItDisablesIt()
		{
			using (GameRig rig = new GameRig())
			{
				GameObject target = rig.Make("ImageTargetAR4", typeof(GallanixImageTargetBehaviour), typeof(GallanixTrackableEventHandler));
				target.GetComponent<GallanixImageTargetBehaviour>().TrackableName = rig.TargetName;
				GameScaffold scaffold = GameRig.Child(target, "GameScaffoldAR4", typeof(GameScaffold)).GetComponent<GameScaffold>();
				CaptureBorderControl border = GameRig.Child(scaffold.gameObject, "CaptureBorder", typeof(CaptureBorderControl)).GetComponent<CaptureBorderControl>();
				foreach (string side in new[] { "Top", "Left", "Right", "Bottom", "Main" })
					GameRig.Set(border, "renderer" + side, GameRig.Child(border.gameObject, side, typeof(Renderer)).renderer);
				GameRig.Set(scaffold, "captureBorder", border);
				GameRig.Set(scaffold, "GameObjectName", "KatsumaFreeGame");
				GameRig.Set(scaffold, "GameSceneName", "KatsumaFreeScene");
				target.GetComponent<GallanixTrackableEventHandler>().gameScaffold = scaffold;
				GameScaffold.activeGame = null;
				GameScaffold.activeGameObjectName = null;
				KatsumaFreeGuestureGame game = null;
				int loads = 0;
				UnityEngine.Host.Scenes["KatsumaFreeScene"] = () => { loads++; game = Build<KatsumaFreeGuestureGame>(rig, "KatsumaFreeGame", 1000f); };
				try
				{
					target.SetActive(true);
					rig.Run(0.1f);
					Assert.Null(game);
					Assert.Equal(new Color(1f, 0f, 0f, 0.15f), border.GetComponentInChildren<Renderer>().material.color);
					// Detected, tracked and lost while the scene loads: one load, enabled when found again.
					VuforiaDevice.SetTarget(rig.TargetName, TrackableBehaviour.Status.DETECTED, true);
					VuforiaDevice.SetTarget(rig.TargetName, TrackableBehaviour.Status.TRACKED, true);
					VuforiaDevice.SetTarget(rig.TargetName, TrackableBehaviour.Status.NOT_FOUND, true);
					rig.Run(1.5f);
					Assert.Equal(1, loads);
					rig.Capture();
					Assert.Same(game, GameScaffold.activeGame);
					Assert.Same(scaffold.transform, game.transform.parent);
					rig.Run(0.5f);
					Assert.True(game.gameObject.activeSelf && Anim(game).gameObject.activeSelf);

					VuforiaDevice.SetTarget(rig.TargetName, TrackableBehaviour.Status.NOT_FOUND, true);
					rig.Run(0.1f);
					Assert.False(game.gameObject.activeSelf);
					VuforiaDevice.SetTarget(rig.TargetName, TrackableBehaviour.Status.TRACKED, true);
					rig.Run(0.1f);
					Assert.True(game.gameObject.activeSelf && Anim(game).gameObject.activeSelf);
				}
				finally
				{
					UnityEngine.Host.Scenes.Remove("KatsumaFreeScene");
					scaffold.DestroyActiveGame();
				}
			}
		}
	}
}
