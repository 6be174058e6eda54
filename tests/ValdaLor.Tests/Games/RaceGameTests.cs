using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Game;
using ValreRio.ValdaLor.UI.HUD;
using ValreRio.ValdaLor.UI.Modal;
using Xunit;

namespace ValdaLor.Tests
{
	public class RaceGameTests
	{
		/// <summary>A race as its scene would hold it: a track with ground, a kart, jewels and two ramps of six jump points.</summary>
		static RaceGame Build(GameRig rig, int jewelCount, int maxActiveJewels)
		{
			GameObject go = rig.Make("KartsGame", typeof(RaceGame));
			RaceGame race = go.GetComponent<RaceGame>();
			GameObject root = GameRig.Child(go, "sceneRoot");
			GameObject track = GameRig.Child(root, "track");
			GameObject ground = GameRig.Child(track, "ground", typeof(BoxCollider));
			ground.layer = GameRig.GameInput;
			ground.GetComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
			ground.GetComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
			GameObject kart = GameRig.Child(root, "physicsKart", typeof(KartController), typeof(BoxCollider));
			kart.tag = "PhysicsKart";
			GameObject mesh = GameRig.Child(kart, "meshsKart");
			GameRig.Child(mesh, "body", typeof(Renderer));
			GameRig.Child(mesh, "wheels", typeof(Renderer)).SetActive(false);
			GameObject posCube = GameRig.Child(root, "posCube");
			KartController controller = kart.GetComponent<KartController>();
			GameRig.Set(controller, "sceneRoot", root);
			GameRig.Set(controller, "posCube", posCube);
			GameRig.Set(controller, "kartMeshObject", mesh);
			GameRig.Set(controller, "rightBumperReference", GameRig.Child(kart, "right").transform);
			GameRig.Set(controller, "leftBumperReference", GameRig.Child(kart, "left").transform);
			GameRig.Set(controller, "kartIdle", GameRig.Clip("kartIdle"));
			GameRig.Set(controller, "kartDrive", GameRig.Clip("kartDrive"));
			List<GameObject> jewels = new List<GameObject>();
			for (int i = 0; i < jewelCount; i++)
			{
				GameObject jewel = GameRig.Child(root, "jewel" + i, typeof(JewelController));
				GameRig.Set(jewel.GetComponent<JewelController>(), "jewels", new[] { GameRig.Child(jewel, "gem") });
				jewel.SetActive(false);
				jewels.Add(jewel);
			}
			foreach (string side in new[] { "Left", "Right" })
			{
				Transform[] points = new Transform[6];
				for (int i = 0; i < 6; i++)
				{
					points[i] = GameRig.Child(root, side + i).transform;
					points[i].localPosition = new Vector3(0f, i == 0 || i == 5 ? 0f : 2f, (side == "Left" ? 10f : -10f) + i);
				}
				GameRig.Set(race, "jumpPoints" + side, points);
			}
			GameRig.Set(race, "kart", controller);
			GameRig.Set(race, "physicsKart", kart);
			GameRig.Set(race, "meshsKart", mesh);
			GameRig.Set(race, "modelKart", GameRig.Child(kart, "modelKart"));
			GameRig.Set(race, "track", track);
			GameRig.Set(race, "cloud", GameRig.Child(root, "cloud"));
			GameRig.Set(race, "posCube", posCube);
			GameRig.Set(race, "jewels", jewels);
			GameRig.Set(race, "maxActiveJewels", maxActiveJewels);
			GameRig.Set(race, "gameInputMask", (LayerMask)(1 << GameRig.GameInput));
			GameRig.Set(race, "sceneRoot", root);
			go.SetActive(true);
			return race;
		}

		static Transform Part(RaceGame race, string path) { return race.transform.Find("sceneRoot/" + path); }

		static string HudText(GameRig rig, string label) { return rig.Shown<KartUI>("UPPER_HUD").transform.Find(label).GetComponent<tk2dTextMesh>().text; }

		/// <summary>Capture, then the tap that closes the help modal: the round runs from here.</summary>
		static void StartRound(GameRig rig)
		{
			rig.Capture();
			rig.Run(1.5f);
			rig.Tap(GameRig.Centre);
			rig.Run(1.2f);
		}

		[Fact]
		public void ARoundRunsThirtySecondsOnTheHudThenPlayAgainStartsANewOne()
		{
			using (GameRig rig = new GameRig())
			{
				RaceGame race = Build(rig, 3, 10);
				rig.Capture();
				rig.Run(1.5f);
				Assert.True(Part(race, "track").gameObject.activeSelf && Part(race, "physicsKart").gameObject.activeSelf);
				foreach (Renderer r in Part(race, "physicsKart/meshsKart").GetComponentsInChildren<Renderer>(true))
					Assert.Same(ValreRio.ValdaLor.Utils.CameraUtil.GetARMarkerToTexture().UnwrappedMarkerTexture, r.material.mainTexture);
				Assert.Contains("KartHelpModal", rig.Shown<GameHelpARModal>("TUTORIAL").name);
				Assert.NotNull(rig.Shown<KartUI>("UPPER_HUD"));
				rig.Run(5f);
				Assert.Equal("0:30", HudText(rig, "time"));

				rig.Tap(GameRig.Centre);
				rig.Run(1.2f);
				rig.Run(10f);
				Assert.Matches("^00:\\^CF6E82FFF(19|20)$", HudText(rig, "time"));
				rig.Run(20f);
				Assert.Equal("00:^CF6E82FFF00", HudText(rig, "time"));
				PlayAgainModal modal = rig.Shown<PlayAgainModal>("MODAL");
				Assert.Equal("X^CF6E82FFF0", modal.transform.Find("wndSprite/multiplier").GetComponent<tk2dTextMesh>().text);

				rig.Run(2.5f);
				rig.Tap(rig.ScreenOf(modal.transform.Find("wndSprite/playAgainBtn")));
				rig.Run(2f);
				Assert.Null(rig.Shown<PlayAgainModal>("MODAL"));
				Assert.Matches("^00:\\^CF6E82FFF2[78]$", HudText(rig, "time"));
				Assert.Equal("X^CF6E82FFF0", HudText(rig, "multiplier"));

				// The target is lost as the round ends, while the play-again modal still loads.
				bool ended = false;
				AppData.OnKartDisable += () => ended = true;
				while (!ended) Host.Frame(GameRig.Step);
				race.DisableGame();
				race.Destroy();
			}
		}

		[Fact]
		public void JewelsAppearEveryFiveSecondsUpToTheMaximumAndACollectedOneScores()
		{
			using (GameRig rig = new GameRig())
			{
				RaceGame race = Build(rig, 2, 1);
				List<JewelController> jewels = race.GetComponentsInChildren<JewelController>(true).ToList();
				System.Func<int> shown = () => jewels.Count(j => j.gameObject.activeSelf);
				StartRound(rig);
				AppData.DispatchResetGame();
				Assert.Equal(0, shown());
				rig.Run(5.2f);
				Assert.Equal(1, shown());

				JewelController jewel = jewels.First(j => j.gameObject.activeSelf);
				jewel.OnTriggerEnter(Part(race, "physicsKart").GetComponent<BoxCollider>());
				rig.Run(0.5f);
				Assert.Equal(0, shown());
				Assert.Equal("X^CF6E82FFF1", HudText(rig, "multiplier"));
				rig.Run(5f);
				Assert.Equal(1, shown());
				rig.Run(5.5f);
				Assert.Equal(1, shown());
				race.Destroy();
			}
		}

		[Fact]
		public void ARampJumpsTheKartInItsLaneLandsItLevelAndIgnoresOtherRampsMeanwhile()
		{
			using (GameRig rig = new GameRig())
			{
				RaceGame race = Build(rig, 1, 1);
				StartRound(rig);
				Transform kart = Part(race, "physicsKart");
				kart.localPosition = new Vector3(3f, 0f, 9f);
				AppData.DispatchJumpLeftCollision();
				rig.Run(0.6f);
				Assert.True(kart.localPosition.y > 1f);
				Assert.Equal(3f, Part(race, "Left2").localPosition.x);
				AppData.DispatchJumpRightCollision();
				rig.Run(1.3f);

				Assert.True(Vector3.Distance(new Vector3(3f, 0f, 15f), kart.localPosition) < 0.01f);
				Assert.True(Vector3.Dot(Vector3.up, kart.up) > 0.999f);
				Assert.Equal(0f, Part(race, "Left2").localPosition.x);
				race.Destroy();
			}
		}

		[Fact]
		public void HoldingAFingerOnTheTrackSteersTheKartThereAndTwoFingersDoNot()
		{
			using (GameRig rig = new GameRig())
			{
				RaceGame race = Build(rig, 1, 1);
				StartRound(rig);
				Transform kart = Part(race, "physicsKart"), target = Part(race, "posCube");
				Vector2 at = GameRig.Centre + new Vector2(150f, -60f);
				RaycastHit hit;
				Assert.True(Physics.Raycast(rig.ARCam.ScreenPointToRay(at), out hit, 1000f, 1 << GameRig.GameInput));
				float before = Vector3.Distance(kart.localPosition, hit.point);

				rig.Touches(GameRig.Finger(0, at, TouchPhase.Began));
				rig.Run(1f);
				Assert.True(Vector3.Distance(hit.point, target.position) < 0.01f);
				Assert.True(Vector3.Distance(kart.localPosition, new Vector3(hit.point.x, kart.localPosition.y, hit.point.z)) < before - 0.1f);
				rig.Touches(GameRig.Finger(0, at, TouchPhase.Ended));

				Vector3 steered = target.position;
				rig.Touches(GameRig.Finger(0, GameRig.Centre, TouchPhase.Began), GameRig.Finger(1, at, TouchPhase.Began));
				rig.Run(0.3f);
				Assert.Equal(steered, target.position);
				rig.Touches(GameRig.Finger(0, GameRig.Centre, TouchPhase.Ended), GameRig.Finger(1, at, TouchPhase.Ended));

				// Pressed on the track, dragged onto an interface element and released there; when the element
				// hides, the kart slows to a stop.
				GameObject panel = rig.Make("panel", typeof(BoxCollider));
				panel.layer = LayerMask.NameToLayer("UIInput");
				panel.transform.position = new Vector3(-400f, 0f, 0f);
				panel.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
				panel.SetActive(true);
				GameRig.Set(Part(race, "physicsKart").GetComponent<KartController>(), "uiInputMask", (LayerMask)(1 << panel.layer));
				rig.Touches(GameRig.Finger(0, at, TouchPhase.Began));
				rig.Run(1f);
				rig.Touches(GameRig.Finger(0, rig.ScreenOf(panel.transform), TouchPhase.Moved));
				rig.Touches(GameRig.Finger(0, rig.ScreenOf(panel.transform), TouchPhase.Ended));
				panel.SetActive(false);
				rig.Run(2.5f);
				Vector3 stopped = kart.localPosition;
				rig.Run(1f);
				Assert.Equal(stopped, kart.localPosition);
				race.Destroy();
			}
		}

		[Fact]
		public void PlayAgainComesBackAfterTheTargetIsLostAndARecaptureHidesTheRaceUntilTheNextCapture()
		{
			using (GameRig rig = new GameRig())
			{
				RaceGame race = Build(rig, 1, 1);
				StartRound(rig);
				rig.Run(31f);
				Assert.NotNull(rig.Shown<PlayAgainModal>("MODAL"));

				race.DisableGame();
				rig.Run(2f);
				Assert.Null(rig.Shown<PlayAgainModal>("MODAL"));
				Assert.False(Part(race, "track").gameObject.activeSelf || rig.Shown<KartUI>("UPPER_HUD").gameObject.activeSelf);
				race.EnableGame();
				rig.Run(0.5f);
				Assert.NotNull(rig.Shown<PlayAgainModal>("MODAL"));

				AppData.DispatchReCapture();
				rig.Run(2f);
				Assert.Null(rig.Shown<PlayAgainModal>("MODAL"));
				Assert.False(race.coloured || race.gameObject.activeSelf || rig.Shown<KartUI>("UPPER_HUD").gameObject.activeSelf);
				rig.Run(1.5f);
				Assert.True(race.coloured && race.gameObject.activeSelf && rig.Shown<KartUI>("UPPER_HUD").gameObject.activeSelf);
				Assert.Contains("KartHelpModal", rig.Shown<GameHelpARModal>("TUTORIAL").name);
				race.Destroy();
			}
		}
	}
}
