/*
 * Drives the game's scene behaviours with simulated frames, touches and trackable states, then
 * checks positions, enabled states and AppData events. The behaviours are an orbit camera, cloud
 * rotation, a button scale tween, demo particles, a wireframe trackable handler, a jewel, a ramp
 * and a kart. Add attaches a component to an inactive object and sets its fields through
 * GameRig.Set before reactivating it. Sound and Track are disposable rigs that swap in the game's
 * static holders and put the old ones back.
 */
using System;
using System.Reflection;
using Altetia.Audio;
using Altetia.UIControl.Button;
using UnityEngine;
using ValreRio.ValdaLor.Controls;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Game;
using Xunit;
using KartCameras = ValreRio.ValdaLor.Utils.CameraUtil;

namespace ValdaLor.Tests
{
	public class SceneBehaviourTests
	{
		static T Add<T>(GameObject go, params object[] fields) where T : Component
		{
			bool was = go.activeSelf;
			// Unity defers Awake and OnEnable of a component on an inactive object until it is
			// activated, so those see the fields set here; fields come as name and value pairs.
			go.SetActive(false);
			T c = go.AddComponent<T>();
			for (int i = 0; i < fields.Length; i += 2) GameRig.Set(c, (string)fields[i], fields[i + 1]);
			go.SetActive(was);
			return c;
		}

		[Fact]
		public void OrbitCameraCirclesItsTargetAndCloudsTurn()
		{
			GameObject target = new GameObject("TestOrbitTarget"), cam = new GameObject("TestOrbit"), cloud = new GameObject("TestCloud");
			target.transform.position = new Vector3(0f, 1f, 0f);
			cam.transform.position = new Vector3(0f, 1f, -10f);
			Add<OrbitCam>(cam, "target", target.transform);
			SceneRig.Near(Vector3.forward, cam.transform.forward);
			Add<CloudRotation>(cloud);
			FrameworkRig.Step(10);
			// Ten frames of 0.1 s turn the camera 10 degrees around the target at radius 10 and
			// height 1: about (-1.74, 1, -9.85). The cloud turns the same 10 degrees.
			float a = 10f * Mathf.Deg2Rad;
			SceneRig.Near(new Vector3(-10f * Mathf.Sin(a), 1f, -10f * Mathf.Cos(a)), cam.transform.position);
			Assert.Equal(10f, cloud.transform.localEulerAngles.y, 2);
			SceneRig.Kill(target, cam, cloud);
		}

		[Fact]
		public void ButtonShrinksWhileHeldUntilItsFeedbackIsDestroyed()
		{
			GameObject btnGo = new GameObject("TestScaleBtn"), fxGo = new GameObject("TestScaleFx");
			btnGo.layer = SceneRig.Layer;
			btnGo.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			ScaleButtonTween fx = Add<ScaleButtonTween>(fxGo, "targetBtn", btnGo.AddComponent<KSimpleButton>());
			SceneRig.Press(0f, 0f, TouchPhase.Began);
			FrameworkRig.Step(4);
			// After four frames held, the button is at 0.95 of its size.
			SceneRig.Near(new Vector3(0.95f, 0.95f, 1f), btnGo.transform.localScale);
			SceneRig.Press(0f, 0f, TouchPhase.Ended);
			FrameworkRig.Step(4);
			SceneRig.Near(Vector3.one, btnGo.transform.localScale);
			UnityEngine.Object.Destroy(fx);
			SceneRig.Press(0f, 0f, TouchPhase.Began);
			FrameworkRig.Step(4);
			// With the tween destroyed, a new press leaves the scale at one.
			SceneRig.Near(Vector3.one, btnGo.transform.localScale);
			SceneRig.Tap(0f, 0f);
			SceneRig.Kill(btnGo, fxGo);
		}

		[Fact]
		public void DemoSweepsTheParticlesEmittingOnlyWhileMoving()
		{
			GameObject go = new GameObject("TestDemo");
			ParticleSystem particles = SceneRig.Child(go, "particles").AddComponent<ParticleSystem>();
			Add<Demo>(go, "particles", particles);
			// The particles play from the start but do not emit.
			Assert.True(particles.isPlaying && !particles.enableEmission);
			FrameworkRig.Step(2, 0.5f);
			// After 1 s (two frames of 0.5 s), the particles are at (1.8, 0.7, -1.9) and not yet
			// emitting.
			SceneRig.Near(new Vector3(1.8f, 0.7f, -1.9f), particles.transform.position);
			Assert.False(particles.enableEmission);
			FrameworkRig.Step(6, 0.5f);
			Assert.True(particles.enableEmission);
			// By 4 s they emit while sweeping within x ±1.79.
			Assert.InRange(particles.transform.position.x, -1.79f, 1.79f);
			FrameworkRig.Step(45, 0.5f);
			Assert.False(particles.enableEmission);
			// After 26.5 s in all (53 frames), they rest at (0, 4.3, -1.9) and emit no more.
			SceneRig.Near(new Vector3(0f, 4.3f, -1.9f), particles.transform.position);
			SceneRig.Kill(go);
		}

		[Fact]
		public void WireframeHandlerShowsChildrenOnlyWhileDetectedOrTracked()
		{
			GameObject go = new GameObject("TestWire"), model = SceneRig.Child(go, "model"), hidden = SceneRig.Child(go, "hidden");
			go.AddComponent<TrackableBehaviour>().TrackableName = "TestMarker";
			go.AddComponent<WireframeTrackableEventHandler>();
			hidden.SetActive(false);
			Behaviour[] parts = { model.AddComponent<WireframeBehaviour>(), hidden.AddComponent<WireframeBehaviour>() };
			Renderer look = hidden.AddComponent<MeshRenderer>();
			Collider box = model.AddComponent<BoxCollider>();
			FrameworkRig.Step(1);
			// Sets the marker's status, then counts what is enabled: both WireframeBehaviours, the
			// renderer and the collider. So 4 means all shown and 0 none.
			Converter<TrackableBehaviour.Status, int> shown = status =>
			{
				VuforiaDevice.SetTarget("TestMarker", status, true);
				return Array.FindAll(parts, p => p.enabled).Length + (look.enabled ? 1 : 0) + (box.enabled ? 1 : 0);
			};
			TrackableBehaviour.Status[] statuses = { TrackableBehaviour.Status.NOT_FOUND, TrackableBehaviour.Status.TRACKED, TrackableBehaviour.Status.EXTENDED_TRACKED, TrackableBehaviour.Status.DETECTED };
			// Only TRACKED and DETECTED show; EXTENDED_TRACKED hides like NOT_FOUND, and the
			// inactive child's parts follow the same rule.
			Assert.Equal(new[] { 0, 4, 0, 4 }, Array.ConvertAll(statuses, shown));
			SceneRig.Kill(go);
		}

		// The game's sound holders for one test; Dispose puts the old ones back.
		sealed class Sound : IDisposable
		{
			/// <summary>
			/// Field initializers run in order, so the old holders are read before Audio's
			/// initializer replaces AppContent.AUDIO_MANAGER.
			/// </summary>
			readonly MusicLibrary oldLibrary = MusicLibrary.instance;
			readonly AudioManager oldAudio = AppContent.AUDIO_MANAGER;
			public readonly AudioManager Audio = AppContent.AUDIO_MANAGER = AudioManager.Create();
			readonly GameObject library = new GameObject("TestMusic");

			public Sound()
			{
				// jewelsAudio gets one clip of one second: 44100 samples at 44100 Hz.
				library.AddComponent<MusicLibrary>().jewelsAudio = new[] { AudioClip.Create("jewel", 44100, 1, 44100, false) };
			}

			public void Dispose()
			{
				MusicLibrary.instance = oldLibrary;
				AppContent.AUDIO_MANAGER = oldAudio;
				SceneRig.Kill(library, Audio.gameObject);
			}
		}

		[Fact]
		public void JewelSpinsUntilAKartTakesIt()
		{
			using Sound sound = new Sound();
			GameObject root = new GameObject("TestJewel"), a = SceneRig.Child(root, "a"), b = SceneRig.Child(root, "b");
			GameObject other = new GameObject("TestRock"), kart = new GameObject("TestJewelKart");
			kart.tag = "PhysicsKart";
			a.SetActive(false);
			b.SetActive(false);
			// The half scale lets a later check show that the root kept its scale after being
			// taken.
			root.transform.localScale = Vector3.one * 0.5f;
			int taken = 0;
			Action onTaken = () => taken++;
			AppData.OnJewelCollision += onTaken;
			JewelController jewel = Add<JewelController>(root, "jewels", new[] { a, b });
			// With both jewels inactive at first, the controller activates exactly one of them.
			Assert.True(a.activeSelf != b.activeSelf);
			Transform shown = (a.activeSelf ? a : b).transform;
			FrameworkRig.Step(20);
			Assert.NotEqual(0f, shown.localEulerAngles.y);
			// A collider on an untagged object leaves the jewel in place; only the PhysicsKart tag
			// counts.
			jewel.OnTriggerEnter(other.AddComponent<BoxCollider>());
			FrameworkRig.Step(5);
			Assert.True(root.activeSelf);
			jewel.OnTriggerEnter(kart.AddComponent<BoxCollider>());
			// The rotation is taken right after the kart touches it, so the equality below shows
			// the spin stopped.
			Quaternion spin = shown.localRotation;
			FrameworkRig.Step(5);
			Assert.False(root.activeSelf);
			Assert.Equal(1, taken);
			SceneRig.Near(Vector3.one * 0.5f, root.transform.localScale);
			Assert.Equal(spin, shown.localRotation);
			Assert.Single(sound.Audio.GetComponentsInChildren<AudioSource>());
			AppData.DispatchDestroyActiveGame();
			// After the destroy dispatch, the jewel is no longer among OnGameEnabled's listeners.
			Assert.True(AppData.OnGameEnabled == null || Array.TrueForAll(AppData.OnGameEnabled.GetInvocationList(), d => d.Target != jewel));
			AppData.OnJewelCollision -= onTaken;
			SceneRig.Kill(root, other, kart);
		}

		[Fact]
		public void RampJumpsKartsHeadingAlongItOncePerEntry()
		{
			GameObject ramp = new GameObject("TestRamp"), kart = new GameObject("TestRampKart"), rock = new GameObject("TestRampRock");
			kart.tag = "PhysicsKart";
			Collider kartBox = kart.AddComponent<BoxCollider>();
			JumpController jump = Add<JumpController>(ramp, "isFacingRight", true);
			int left = 0, right = 0;
			Action onLeft = () => left++, onRight = () => right++;
			AppData.OnJumpLeftCollision += onLeft;
			AppData.OnJumpRightCollision += onRight;
			jump.OnTriggerEnter(rock.AddComponent<BoxCollider>());
			kart.transform.rotation = Quaternion.Euler(0f, 60f, 0f);
			// A heading of 60 degrees gives no jump; at 40 degrees, the two stays and the enter
			// together count as one left jump.
			jump.OnTriggerEnter(kartBox);
			Assert.Equal(0, left + right);
			kart.transform.rotation = Quaternion.Euler(0f, 40f, 0f);
			jump.OnTriggerStay(kartBox);
			jump.OnTriggerStay(kartBox);
			jump.OnTriggerEnter(kartBox);
			Assert.Equal((1, 0), (left, right));
			jump.OnTriggerExit(kartBox);
			// Flipping isFacingRight between an exit and a new entry makes the next jump count as
			// right.
			GameRig.Set(jump, "isFacingRight", false);
			jump.OnTriggerEnter(kartBox);
			Assert.Equal((1, 1), (left, right));
			AppData.OnJumpLeftCollision -= onLeft;
			AppData.OnJumpRightCollision -= onRight;
			SceneRig.Kill(ramp, kart, rock);
		}

		// Floor top at y 0, a wall face at z 2.9, the target at z 8; the kart at the origin facing it, 0.3 up.
		sealed class Track : IDisposable
		{
			/// <summary>
			/// The private static instance is read by reflection so Dispose can put it back.
			/// </summary>
			static readonly FieldInfo s_Cameras = typeof(KartCameras).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
			readonly object oldCameras = s_Cameras.GetValue(null);
			readonly Sound sound = new Sound();
			public readonly GameObject Root = new GameObject("TestKartTrack"), Cube, Kart;
			public readonly KartController Controller;

			public Track()
			{
				// The floor's centre at y -0.5 with height 1 puts its top at 0, and the 0.2-deep
				// wall centred at z 3 faces the kart at 2.9.
				GameObject floor = SceneRig.Child(Root, "floor", 0f, -0.5f, 0f), wall = SceneRig.Child(Root, "wall", 0f, 0.5f, 3f);
				floor.layer = LayerMask.NameToLayer("TestFloor");
				wall.layer = LayerMask.NameToLayer("TestWall");
				floor.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);
				wall.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 0.2f);
				Cube = SceneRig.Child(Root, "posCube", 0f, 0f, 8f);
				Kart = SceneRig.Child(Root, "kart", 0f, 0.3f, 0f);
				Add<KartCameras>(SceneRig.Child(Root, "cameras"), "twoDCamera", SceneRig.Child(Root, "2d").AddComponent<Camera>());
				// The input mask holds only the floor's layer and the boundary mask only the
				// wall's.
				Controller = Add<KartController>(Kart, "sceneRoot", Root, "posCube", Cube,
					"rightBumperReference", SceneRig.Child(Kart, "r", 0.2f, 0.5f, 0.3f).transform, "leftBumperReference", SceneRig.Child(Kart, "l", -0.2f, 0.5f, 0.3f).transform,
					"gameInputMaskLayer", (LayerMask)(1 << floor.layer), "boundaryCollisionLayer", (LayerMask)(1 << wall.layer));
			}

			public float Z { get { return Kart.transform.localPosition.z; } }

			public void Hold(int fingers, int frames)
			{
				// The two touches differ only in fingerId; both sit at screen position zero.
				Touch one = new Touch { phase = TouchPhase.Began }, two = new Touch { fingerId = 1, phase = TouchPhase.Began };
				Host.SetTouches(fingers == 1 ? new[] { one } : new[] { one, two });
				FrameworkRig.Step(frames);
				// The touches are cleared and one more frame runs, so the release is seen.
				Host.SetTouches();
				FrameworkRig.Step(1);
			}

			public void Dispose()
			{
				AppData.DispatchDestroyActiveGame();
				s_Cameras.SetValue(null, oldCameras);
				sound.Dispose();
				SceneRig.Kill(Root);
			}
		}

		[Fact]
		public void KartDrivesTowardTheTargetWhileHeldOnTheFloor()
		{
			using Track track = new Track();
			// The rig leaves the kart inactive, so the test activates it and sends the enable
			// event itself.
			Assert.False(track.Kart.activeSelf);
			track.Kart.SetActive(true);
			AppData.DispatchKartEnable();
			// Thirteen frames held move it 0.5 to 1.5 forward, and it settles from 0.3 up onto the
			// floor top at 0.
			track.Hold(1, 13);
			float z = track.Z;
			Assert.InRange(z, 0.5f, 1.5f);
			Assert.Equal(0f, track.Kart.transform.localPosition.y, 3);
			SceneRig.Near(Vector3.forward, track.Kart.transform.forward);
			FrameworkRig.Step(10);
			// After release it coasts at most 0.6 more, then stands still.
			Assert.InRange(track.Z, z, z + 0.6f);
			z = track.Z;
			FrameworkRig.Step(5);
			Assert.Equal(z, track.Z);
		}

		[Fact]
		public void KartWaitsForEnableIgnoresTwoFingersBouncesOffWallsAndStopsNearTheTarget()
		{
			using Track track = new Track();
			track.Kart.SetActive(true);
			track.Hold(1, 10);
			// Before DispatchKartEnable a hold does not move it; after it, a two-finger hold does
			// not either.
			Assert.Equal(0f, track.Z);
			AppData.DispatchKartEnable();
			track.Hold(2, 10);
			Assert.Equal(0f, track.Z);
			bool bounced = false;
			float last = 0f, most = 0f;
			Host.SetTouches(new Touch { position = Vector2.zero, phase = TouchPhase.Began });
			// Held for 40 frames toward the wall at 2.9. A frame where Z falls by more than 0.01
			// counts as a bounce, and the farthest reach must lie between 1.5 and 1.9.
			for (int i = 0; i < 40; i++)
			{
				FrameworkRig.Step(1);
				bounced |= track.Z < last - 0.01f;
				last = track.Z;
				most = Mathf.Max(most, last);
			}
			Assert.True(bounced);
			Assert.InRange(most, 1.5f, 1.9f);
			Host.SetTouches();
			FrameworkRig.Step(20);
			// With the target 0.2 behind the kart, a hold no longer moves it.
			track.Cube.transform.localPosition = track.Kart.transform.localPosition + new Vector3(0f, 0f, -0.2f);
			last = track.Z;
			track.Hold(1, 10);
			Assert.Equal(last, track.Z);
			KartController kart = track.Controller;
			AppData.DispatchDestroyActiveGame();
			FrameworkRig.Step(1);
			// Unity's bool conversion is false for a destroyed object, so this shows the destroy
			// dispatch removed the controller.
			Assert.False(kart);
			Assert.True(AppData.OnKartEnable == null || Array.TrueForAll(AppData.OnKartEnable.GetInvocationList(), d => d.Target != (object)kart));
		}
	}
}
