/*
 * Builds the main scene's objects in code and wires them together. Create returns each object
 * inactive with its components added, and its fields are filled before SetActive, the private ones
 * through Set. The AR marker-to-texture behaviour is made first and is then shared with the camera
 * feed and CameraUtil. ImageTarget builds the four targets, which go under one root and into
 * ImageTargetLibrary.
 */
using System.Reflection;
using UnityEngine;
using Altetia.Core;
using Altetia.ARExtend;
using ValreRio.ValdaLor.AR;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Game;
using ValreRio.ValdaLor.UI.Control;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.Core
{
	/// <summary>
	/// Creates what the main scene holds, since scenes are not written: the UI camera, the app scaffold,
	/// music, billing, gestures, the AR cameras, the feed and the four image targets. Each object's fields
	/// are set while it is inactive, so its Awake sees them.
	/// </summary>
	public static class MainScene
	{
		public static void Load()
		{
			GameObject uiCamera = Create("Camera2DUI", typeof(Camera), typeof(tk2dCamera));
			// The tag lets code find this camera with FindWithTag("Camera2DUI"), as the command
			// player does when it turns a control's world position into a tap point.
			uiCamera.tag = "Camera2DUI";
			uiCamera.transform.position = new Vector3(0f, 0f, -100f);
			// With the camera at z -100 and a far plane of 200, the view reaches to about z 100,
			// so UI between those depths stays visible.
			uiCamera.camera.farClipPlane = 200f;
			uiCamera.SetActive(true);

			GameObject music = Create("MusicLibrary", typeof(MusicLibrary));
			MusicLibrary library = music.GetComponent<MusicLibrary>();
			library.music_BG = Clip("music_BG");
			library.music_Blingo = Clip("music_Blingo");
			library.music_Katsuma = Clip("music_Katsuma");
			library.music_Karts = Clip("music_Karts");
			library.uiBtnPressed = Clip("uiBtnPressed");
			library.uiMusicToggleOn = Clip("uiMusicToggleOn");
			library.uiMusicToggleOff = Clip("uiMusicToggleOff");
			library.jewelsAudio = new AudioClip[] { Clip("jewel1"), Clip("jewel2"), Clip("jewel3") };
			music.SetActive(true);

			Create("KAppScaffold", typeof(KAppScaffold)).SetActive(true);

			GameObject iap = Create("IAPManager", typeof(IAPManager));
			string[] products = new string[] { "com.valrerio.valdalor.unlockbook" };
			Set(iap.GetComponent<IAPManager>(), "productIdentifiers", products);
			Set(iap.GetComponent<IAPManager>(), "androidProductIdentifiers", products);
			Set(iap.GetComponent<IAPManager>(), "androidPublicKey", "");
			iap.SetActive(true);

			// All four recognizers sit on one object, and GestureRecognizers gets each of them
			// through GetComponent before the object is activated.
			GameObject gestures = Create("GestureRecognizers", typeof(GestureRecognizers), typeof(PinchRecognizer), typeof(SwipeRecognizer), typeof(TapRecognizer), typeof(DragRecognizer));
			GestureRecognizers recognizers = gestures.GetComponent<GestureRecognizers>();
			recognizers.PinchRecognizer = gestures.GetComponent<PinchRecognizer>();
			recognizers.SwipeRecognizer = gestures.GetComponent<SwipeRecognizer>();
			recognizers.TapRecognizer = gestures.GetComponent<TapRecognizer>();
			recognizers.DragRecognizer = gestures.GetComponent<DragRecognizer>();
			gestures.SetActive(true);

			GameObject markerToTexture = Create("ARMarkerToTexture", typeof(ARMarkerToTextureBehaviour));
			markerToTexture.SetActive(true);
			ARMarkerToTextureBehaviour arMarkerToTexture = markerToTexture.GetComponent<ARMarkerToTextureBehaviour>();

			GameObject arCamera = Create("ARCamera", typeof(Camera));
			arCamera.transform.position = new Vector3(0f, 70f, 0f);
			arCamera.transform.LookAt(Vector3.zero);

			GameObject feed = Create("CamFeed", typeof(CamFeed));
			GameObject feedCamera = Create("CamFeedCamera", typeof(Camera));
			feedCamera.camera.orthographic = true;
			feedCamera.transform.parent = feed.transform;
			GameObject feedPlane = Create("CamFeedPlane", typeof(Renderer));
			feedPlane.transform.parent = feed.transform;
			// The feed's fields are filled by name through reflection with the marker behaviour,
			// the orthographic feed camera and the plane's renderer.
			Set(feed.GetComponent<CamFeed>(), "arMarkerToTexture", arMarkerToTexture);
			Set(feed.GetComponent<CamFeed>(), "camFeedCamera", feedCamera.camera);
			Set(feed.GetComponent<CamFeed>(), "camFeedRenderer", feedPlane.renderer);
			feedCamera.SetActive(true);
			feedPlane.SetActive(true);

			GameObject targets = Create("ImageTargets");
			// The last argument is the locked flag: three targets are created locked and the free
			// Katsuma target unlocked.
			GameObject[] imageTargets = new GameObject[] {
				ImageTarget(GameScaffold.BLINGO_EXPERIENCE_ID, "BlingoGame", "BlingoScene", true),
				ImageTarget(GameScaffold.KARTS_EXPERIENCE_ID, "KartsGame", "KartsScene", true),
				ImageTarget(GameScaffold.KATSUMA_EXPERIENCE_ID, "KatsumaGame", "KatsumaScene", true),
				ImageTarget(GameScaffold.KATSUMA_FREE_EXPERIENCE_ID, "KatsumaFreeGame", "KatsumaFreeScene", false) };
			for (int i = 0; i < imageTargets.Length; i++)
			{
				imageTargets[i].transform.parent = targets.transform;
			}
			targets.SetActive(true);

			// CameraUtil gets both cameras, the feed component, the targets root object (not the
			// single targets) and the shared marker behaviour.
			GameObject cameraUtil = Create("CameraUtil", typeof(CameraUtil));
			CameraUtil util = cameraUtil.GetComponent<CameraUtil>();
			util.arCamera = arCamera.camera;
			util.twoDCamera = uiCamera.camera;
			util.camFeed = feed.GetComponent<CamFeed>();
			util.imageTarget = targets;
			util.arMarkerToTexture = arMarkerToTexture;
			cameraUtil.SetActive(true);

			// ImageTargetLibrary gets the same four-element array, and the feed's GameObject
			// rather than its CamFeed component.
			GameObject targetLibrary = Create("ImageTargetLibrary", typeof(ImageTargetLibrary));
			ImageTargetLibrary imageTargetLibrary = targetLibrary.GetComponent<ImageTargetLibrary>();
			imageTargetLibrary.ImageTargets = imageTargets;
			imageTargetLibrary.ARCamera = arCamera;
			imageTargetLibrary.CamFeed = feed;
			targetLibrary.SetActive(true);
		}

		/// <summary>
		/// The hierarchy is target, then GameScaffold, then capture border, then five border parts,
		/// and every name ends with the trackable name. The locked flag goes to both the target
		/// behaviour and the scaffold, and the trackable event handler is pointed at the scaffold.
		/// </summary>
		private static GameObject ImageTarget(string trackableName, string gameObjectName, string gameSceneName, bool locked)
		{
			GameObject target = Create("ImageTarget" + trackableName, typeof(GallanixImageTargetBehaviour), typeof(GallanixTrackableEventHandler));
			GallanixImageTargetBehaviour behaviour = target.GetComponent<GallanixImageTargetBehaviour>();
			behaviour.TrackableName = trackableName;
			Set(behaviour, "isLockedContent", locked);

			GameObject scaffold = Create("GameScaffold" + trackableName, typeof(GameScaffold));
			scaffold.transform.parent = target.transform;
			GameObject border = Create("CaptureBorder" + trackableName, typeof(CaptureBorderControl));
			border.transform.parent = scaffold.transform;
			foreach (string side in new string[] { "Top", "Left", "Right", "Bottom", "Main" })
			{
				GameObject part = Create("Border" + side, typeof(Renderer));
				part.transform.parent = border.transform;
				part.SetActive(true);
				// The part for side "Top" goes into the field rendererTop, and likewise for each
				// of the five names.
				Set(border.GetComponent<CaptureBorderControl>(), "renderer" + side, part.renderer);
			}
			GameScaffold game = scaffold.GetComponent<GameScaffold>();
			Set(game, "captureBorder", border.GetComponent<CaptureBorderControl>());
			Set(game, "GameObjectName", gameObjectName);
			Set(game, "GameSceneName", gameSceneName);
			Set(game, "m_bContentLocked", locked);
			target.GetComponent<GallanixTrackableEventHandler>().gameScaffold = game;
			scaffold.SetActive(true);
			return target;
		}

		private static GameObject Create(string name, params System.Type[] components)
		{
			GameObject go = new GameObject(name);
			// Deactivating the object before AddComponent keeps each added component's Awake from
			// running until the caller activates it.
			go.SetActive(false);
			for (int i = 0; i < components.Length; i++)
			{
				go.AddComponent(components[i]);
			}
			return go;
		}

		private static AudioClip Clip(string name)
		{
			// A one-second mono clip of 44100 samples at 44100 Hz, not streamed; no sample data is
			// written here.
			return AudioClip.Create(name, 44100, 1, 44100, false);
		}

		private static void Set(object target, string field, object value)
		{
			// Instance fields of either visibility are found. A misspelled name makes GetField
			// return null, and SetValue then throws a NullReferenceException.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}
	}
}
