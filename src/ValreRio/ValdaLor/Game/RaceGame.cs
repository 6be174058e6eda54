/*
 * Runs a timed kart round in an AR scene, driven by AppData events. A completed camera capture
 * textures the kart and starts it, then shows the instructions modal. When that modal finishes
 * playing out, play resumes and the collision listeners are attached. Update counts down the
 * round, spawns jewels, and moves posCube to the touched point on the game layer. Left and right
 * ramp collisions run a two-stage path tween for the jump. When the timer runs out, the play-again
 * modal is shown; a reset or recapture restores the kart, the timer and the listeners. Remove and
 * re-add pairs keep each handler attached once as these events repeat.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.UI;
using ValreRio.ValdaLor.UI.HUD;
using ValreRio.ValdaLor.UI.Modal;
using ValreRio.ValdaLor.Utils;

using Altetia.Util;
using Altetia.UI;
using Altetia.Events;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

namespace ValreRio.ValdaLor.Game {
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	[UILayer("VIEW")]
	public class RaceGame : AbstractGame {

		/// <summary>
		/// Round length in seconds; OnResetGame copies it into gamePlayTime.
		/// </summary>
		private static float RESET_TIME = 30.0f;

		[SerializeField]
		private KartController kart;

		[SerializeField]
		private GameObject physicsKart;

		[SerializeField]
		private GameObject meshsKart;

		[SerializeField]
		private GameObject modelKart;

		[SerializeField]
		private GameObject track;

		[SerializeField]
		private GameObject cloud;

		[SerializeField]
		private GameObject posCube;

		[SerializeField]
		private List<GameObject> jewels;

		[SerializeField]
		private BoxCollider groundCollider;

		[SerializeField]
		private BoxCollider rampLeftCollider;

		[SerializeField]
		private BoxCollider rampRightCollider;

		[SerializeField]
		private LayerMask groundMask;

		[SerializeField]
		private LayerMask rampMask;

		/// <summary>
		/// Seconds that must pass between two jewel activations in Update.
		/// </summary>
		[SerializeField]
		private float jewelRespawnTime = 5f;

		[SerializeField]
		private int maxActiveJewels = 10;

		/// <summary>
		/// Duration in seconds of the first jump tween, along the first five jump points.
		/// </summary>
		[SerializeField]
		private float starttime = 1.2f;

		/// <summary>
		/// Duration in seconds of the landing tween, to the sixth jump point.
		/// </summary>
		[SerializeField]
		private float endtime = 0.55f;

		[SerializeField]
		private LayerMask gameInputMask;

		[SerializeField]
		private LayerMask uiDisplayMask;

		[SerializeField]
		private LayerMask uiInputMask;

		[SerializeField]
		private AudioClip jumpLandSFX;

		[SerializeField]
		private Camera introCam;

		/// <summary>
		/// Each array needs at least six points, because the jump handlers copy five points into
		/// the first path and one into the second.
		/// </summary>
		[SerializeField]
		private Transform[] jumpPointsLeft;

		[SerializeField]
		private Transform[] jumpPointsRight;
		private UILoader<PlayAgainModal> playAgainModal;
		private UILoader<KartUI> kartUI;
		/// <summary>
		/// Local poses captured in Awake, so that EndJump can undo the x changes each jump makes to
		/// the jump points.
		/// </summary>
		private Vector3[] originalJumpPointsLocationsLeft;
		private Quaternion[] originalJumpPointsRotationLeft;
		private Vector3[] originalJumpPointsLocationsRight;
		private Quaternion[] originalJumpPointsRotationRight;
		private Transform rootTransform;
		private Vector3 kartInitialPosition;
		private Quaternion kartInitialRotation;
		/// <summary>
		/// Set once OnStartGame has run; pinch scaling is ignored until then.
		/// </summary>
		private bool gameStarted = false;
		/// <summary>
		/// While true, new jumps and touch steering are ignored; the landing tween's completion
		/// clears it.
		/// </summary>
		private bool jumping = false;
		/// <summary>
		/// Kept between 0 and 1 and mapped to a world scale between 0.5 and 2.0.
		/// </summary>
		private float scalePercentage = 0.5f;
		private float elapsedTime = 0.0f;
		private int activeJewels = 0;
		/// <summary>
		/// Countdown of the remaining round time in seconds, decreased every unpaused frame.
		/// </summary>
		private float gamePlayTime = 30f;
		private bool mouseDown = false;
		private Vector3[] jumpPathLeft;
		private Vector3[] jumpPathRight;
		private int jewelsCollected = 0;
		/// <summary>
		/// Blocks all Update work. It stays true from Awake until a reset or the instructions modal
		/// ends, and it is set again when time runs out.
		/// </summary>
		private bool paused = false;
		private Quaternion kartRotationPreJump;
		private bool firstBlood = false;
		/// <summary>
		/// Lets EnableGame show the play-again modal again if the game is re-enabled while it was
		/// up.
		/// </summary>
		private bool showGameOverScreen = false;

		public override void Awake() {
			m_strARExperienceID = GameScaffold.KARTS_EXPERIENCE_ID;
			base.Awake();

			rootTransform = sceneRoot.transform;
			
			// The kart and track stay hidden until EnableGame, OnStartGame or
			// HandleOnPlayInComplete turn them on.
			physicsKart.gameObject.SetActive(false);
			track.gameObject.SetActive(false);

			// Local start pose, which OnResetGame restores and whose height OnStartGame reuses.
			kartInitialPosition = physicsKart.transform.localPosition;
			kartInitialRotation = physicsKart.transform.localRotation;

			jewelsCollected = 0;

			int i = 0;
			int l = 0;

			mouseDown = false;
			gameStarted = false;
			jumping = false;
			firstBlood = false;

			scalePercentage = 0.5f;
			elapsedTime = 0;
			activeJewels = 0;
			
			// Records each jump point's local pose before any jump moves it.
			l = jumpPointsLeft.Length;
			originalJumpPointsLocationsLeft = new Vector3[l];
			originalJumpPointsRotationLeft = new Quaternion[l];
			for( i = 0; i < l; i++) {
				originalJumpPointsLocationsLeft[i] = jumpPointsLeft[i].localPosition;
				originalJumpPointsRotationLeft[i] = jumpPointsLeft[i].localRotation;
			}

			l = jumpPointsRight.Length;
			originalJumpPointsLocationsRight = new Vector3[l];
			originalJumpPointsRotationRight = new Quaternion[l];
			for( i = 0; i < l; i++) {
				originalJumpPointsLocationsRight[i] = jumpPointsRight[i].localPosition;
				originalJumpPointsRotationRight[i] = jumpPointsRight[i].localRotation;
			}
			
			paused = true;

			// Spins the cloud a relative 360 degrees every 600 seconds, and the loop count makes
			// the spin effectively endless.
			HOTween.To( cloud.transform, 600f, new TweenParms().Prop("rotation", new Vector3( 0, 360, 0), true ).Loops(int.MaxValue).Ease(EaseType.Linear) );
		}

		public void Start() {
			if(isDestroyed) return;

			AppData.OnStartGame += OnStartGame;
			AppData.OnResetGame += OnResetGame;

			AppData.OnReCapture += HandleOnRecapture;

			AppData.OnPlayInComplete += HandleOnPlayInComplete;

			// If the capture finished before Start ran, the game starts at once instead of waiting
			// for the event.
			if( Utils.CameraUtil.GetCamFeed().IsCaptureComplete() ) HandleOnCaptureComplete();
			AppData.OnCaptureComplete += HandleOnCaptureComplete;
		}

		//Scaling ///////////////////////////////////////////////////////////////////
		protected override void HandleOnPinchGesture( PinchGesture gesture ) {
			if(gameStarted && !isDestroyed) {
				base.HandleOnPinchGesture( gesture );
				// Scales the raw pinch delta down. A delta of 200 adds 0.2, so the default 0.5
				// becomes 0.7 and the scale becomes 0.5 + 1.5 × 0.7 = 1.55.
				float delta = gesture.Delta * 0.001f;
				scalePercentage = Mathf.Clamp( scalePercentage + delta, 0f, 1f );

				// Maps 0 to 1 onto a scale of 0.5 to 2.0; the default 0.5 gives 1.25.
				float scaleFactor = 0.5f + ( 1.5f * scalePercentage );
				GameScaffold.activeGame.transform.localScale = new Vector3( scaleFactor, scaleFactor, scaleFactor );
			}
		}

		//Input Update ///////////////////////////////////////////////////////////////////
		void Update() {
			if(isDestroyed) return;
			if(!isEnabled) return;

			if(paused) return;

			gamePlayTime -= Time.deltaTime;

			// End of round: collisions stop being handled, the kart is disabled, and the
			// play-again modal opens. Reset and recapture handlers are re-attached once, so the
			// player can start again.
			if(gamePlayTime <= 0) {

				RemoveListeners();
				paused = true;

				AppData.DispatchKartDisable();
				MusicLibrary.instance.StopCurrentLoopedSFX();

				AppData.OnReCapture -= HandleOnRecapture;
				AppData.OnReCapture += HandleOnRecapture;

				AppData.OnResetGame -= OnResetGame;
				AppData.OnResetGame += OnResetGame;

				playAgainModal = AppContent.UI_MANAGER.Show<PlayAgainModal>(UIFactory.Create<PlayAgainModal>("PlayAgainModal"));
				playAgainModal.OnComplete += HandlePlayAgainOnComplete;
			}

			if( kartUI != null && kartUI.UIInstance != null ) {
				// Writes the jewel count to the HUD each frame.
				kartUI.UIInstance.SetMultiplier = "X^CF6E82FFF" + jewelsCollected;

				// Under 60 seconds, as with the 30-second round, minute is 0 and the subtraction
				// leaves the countdown unchanged.
				int minute = (int)(gamePlayTime / 60);
				gamePlayTime -= minute * 60;

				// Pads seconds to two digits; 25.7 shows as 00:25 and 7.3 as 00:07.
				if( gamePlayTime >= 10 ) {
					kartUI.UIInstance.SetTime = "0" + minute + ":^CF6E82FFF" + (int)gamePlayTime;
				}
				else {
					kartUI.UIInstance.SetTime = "00:^CF6E82FFF0" + (int)gamePlayTime;
				}
			}

			elapsedTime += Time.deltaTime;
			// At most one jewel is activated per interval. The shuffle picks a random inactive
			// one; if all are active, the timer still resets and nothing spawns.
			if( maxActiveJewels > activeJewels && elapsedTime > jewelRespawnTime) {
				elapsedTime = 0;

				jewels.Shuffle<GameObject>();

				foreach( GameObject jewel in jewels) {
					if( !jewel.activeInHierarchy ) {
						activeJewels ++;
						jewel.SetActive(true);
						jewel.GetComponent<JewelController>().StartAnimation();
						break;
					}
				}
			}
			
			//Break if jumping...
			if(jumping) return;

			//Ignore multi-touches (allow scaling & rotating)
			if( Input.touchCount > 1) return;

			// mouseDown tracks a held press between the frames of button-down and button-up.
			if( Input.GetMouseButtonDown(0) ) {
				mouseDown = true;
			}

			if( Input.GetMouseButtonUp(0) ) {
				mouseDown = false;
			}

			if( mouseDown ) {

				Ray touch = Utils.CameraUtil.GetARCamera().ScreenPointToRay( Input.mousePosition );
				Ray uitouch = Utils.CameraUtil.GetTwoDCamera().ScreenPointToRay( Input.mousePosition );

				RaycastHit contact;

				//Did we interact with the UI?
				if(Physics.Raycast(uitouch, 10000, uiDisplayMask | uiInputMask)) return;

				if( Physics.Raycast( touch, out contact, 1000, gameInputMask) ) {
					// Converts the hit point into sceneRoot's local space, so it stays correct
					// under the pinch scaling.
					posCube.transform.localPosition = rootTransform.InverseTransformPoint( contact.point );
				}
			}
		}

		//GameOverModal ///////////////////////////////////////////////////////////////////
		private void HandlePlayAgainOnComplete( object sender, UILoaderEventArgs<PlayAgainModal> e ) {
			if(isDestroyed) return;

			// Marks the modal as shown, so a later EnableGame can bring it back.
			showGameOverScreen = true;

			playAgainModal.OnComplete -= HandlePlayAgainOnComplete;

			//Once PlayOut completes...
			playAgainModal.UIInstance.OnPlayOutComplete += HandlePlayAgainOnPlayOutComplete;
			playAgainModal.UIInstance.SetMultiplier = "X^CF6E82FFF" + jewelsCollected;
		}

		private void HandlePlayAgainOnPlayOutComplete( object sender, UIEventArgs e ) {
			if(isDestroyed) return;

			playAgainModal.UIInstance.OnPlayOutComplete -= HandlePlayAgainOnPlayOutComplete;
			// Dropping the reference tells DisableGame and Destroy there is no modal left to
			// clear.
			playAgainModal = null;
			showGameOverScreen = false;
		}

		private void SpawnJewels() {
			if(isDestroyed) return;

			jewels.Shuffle<GameObject>();
			foreach( GameObject jewel in jewels) {
				if( !jewel.activeInHierarchy ) {
					activeJewels ++;
					jewel.GetComponent<JewelController>().StartAnimation();
					jewel.SetActive(true);
					break;
				}
			}
		}

		/// <summary>
		/// Tears the round down for a new capture. Clearing coloured keeps EnableGame from showing
		/// the kart until HandleOnCaptureComplete sets it again. The remove then add keeps exactly
		/// one capture handler attached.
		/// </summary>
		public void HandleOnRecapture() {
			if(isDestroyed) return;

			RemoveListeners();

			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
			AppData.OnCaptureComplete += HandleOnCaptureComplete;

			coloured = false;

			MusicLibrary.instance.StopCurrentLoopedSFX();

			if(kartUI != null)
				kartUI.UIInstance.gameObject.SetActive(false);

			// Deactivating this object also stops Update until it is enabled again.
			gameObject.SetActive(false);

			// Puts the kart back at its start pose and restores the timer.
			OnResetGame();
		}

		//Listeners ///////////////////////////////////////////////////////////////////
		private void AddListeners() {
			if(isDestroyed) return;

			// These are attached only while a round is live, so jewel and jump collisions are
			// ignored during the instructions and after time runs out.
			AppData.OnJewelCollision += OnJewelCollision;
			AppData.OnJumpLeftCollision += HandleOnJumpLeftCollision;
			AppData.OnJumpRightCollision += HandleOnJumpRightCollision;

			AppData.OnReCapture += HandleOnRecapture;

			AppData.OnShowInstructions += HandleOnShowInstructions;
		}

		/// <summary>
		/// Call before AddListeners whenever listeners might already be attached, so no handler is
		/// attached twice.
		/// </summary>
		private void RemoveListeners() {
			AppData.OnJewelCollision -= OnJewelCollision;
			AppData.OnJumpLeftCollision -= HandleOnJumpLeftCollision;
			AppData.OnJumpRightCollision -= HandleOnJumpRightCollision;

			AppData.OnReCapture -= HandleOnRecapture;
			AppData.OnShowInstructions -= HandleOnShowInstructions;
		}

		//Jump's ///////////////////////////////////////////////////////////////////
		private void HandleOnJumpLeftCollision() {
			if(isDestroyed) return;
			// A second ramp collision during a jump is ignored.
			if(jumping) return;

			jumping = true;

			int l = jumpPointsLeft.Length;
			jumpPathLeft = new Vector3[l];
			for( int i = 0; i < l; i++) {
				// Moves each jump point onto the kart's current lane (its local x), so the kart
				// jumps straight ahead from where it hit the ramp.
				jumpPointsLeft[i].localPosition = new Vector3( physicsKart.transform.localPosition.x, jumpPointsLeft[i].localPosition.y, jumpPointsLeft[i].localPosition.z );
				jumpPathLeft[i] = jumpPointsLeft[i].localPosition;
			}
			
			// Splits the path: points 0 to 4 form the flight and point 5 the landing. This throws
			// if the array holds fewer than six points.
			Vector3[] path1 = new Vector3[5];
			Vector3[] path2 = new Vector3[1];

			Array.Copy( jumpPathLeft, 0, path1, 0, path1.Length);
			Array.Copy( jumpPathLeft, path1.Length, path2, 0, path2.Length );

			StartJump( path1, path2 );
		}

		private void HandleOnJumpRightCollision() {
			if(isDestroyed) return;
			if(jumping) return;

			jumping = true;
			
			int l = jumpPointsRight.Length;
			jumpPathRight = new Vector3[l];
			for( int i = 0; i < l; i++) {
				jumpPointsRight[i].localPosition = new Vector3( physicsKart.transform.localPosition.x, jumpPointsRight[i].localPosition.y, jumpPointsRight[i].localPosition.z );
				jumpPathRight[i] = jumpPointsRight[i].localPosition;
			}

			Vector3[] path1 = new Vector3[5];
			Vector3[] path2 = new Vector3[1];

			Array.Copy( jumpPathRight, 0, path1, 0, path1.Length);
			Array.Copy( jumpPathRight, path1.Length, path2, 0, path2.Length );

			StartJump( path1, path2 );
		}

		private void StartJump( Vector3[] sPath, Vector3[] ePath ) {
			if(isDestroyed) return;

			// Disables kart control for the jump, and snaps posCube to the jump start.
			AppData.DispatchKartDisable();
			posCube.transform.localPosition = sPath[0];
			// Kills any running kart tween, so two path tweens never fight over its position.
			HOTween.Kill(physicsKart.transform);
			jumping = true;

			HOTween.To(
				physicsKart.transform, starttime, 
				new TweenParms().Prop("localPosition", new PlugVector3Path(sPath, PathType.Linear)
				         .OrientToPath(true, 0f, Axis.X)
				         .OrientToPath(true, 0f, Axis.Y)
				         .OrientToPath(true, 0f, Axis.Z)
				         )
				.Ease(EaseType.Linear)
				.OnComplete( () => { EndJump(ePath); })
				);
		}

		private void EndJump( Vector3[] ePath ) {
			if(isDestroyed) return;

			// Only the first landing point is used, as a one-point path from the kart's current
			// position.
			Vector3[] path = new Vector3[1] { ePath[0] };
			HOTween.To(
				physicsKart.transform, endtime, 
				new TweenParms().Prop("localPosition", new PlugVector3Path(path, PathType.Linear)
				         .OrientToPath(true, 0f, Axis.X)
				         .OrientToPath(true, 0f, Axis.Y)
				         .OrientToPath(true, 0f, Axis.Z)
				         )
				.Ease(EaseType.Linear)
				.OnComplete( () => { 
					jumping = false;
					// Keeps only the yaw, levelling the kart after path orientation tilted it.
					physicsKart.transform.localRotation = Quaternion.Euler( 0, physicsKart.transform.localRotation.eulerAngles.y, 0 );
					// Control returns only after landing; until then, jumping keeps touch input
					// from reaching the steering code in Update.
					AppData.DispatchKartEnable();

					//reset jump point positions after each jump on each left and right
					for(int i = 0; i < jumpPointsLeft.Length; i++) {
						jumpPointsLeft[i].localPosition = originalJumpPointsLocationsLeft[i]; 
						jumpPointsLeft[i].localRotation = originalJumpPointsRotationLeft[i];
					}
					for(int i = 0; i < jumpPointsRight.Length; i++) {
						jumpPointsRight[i].localPosition = originalJumpPointsLocationsRight[i]; 
						jumpPointsRight[i].localRotation = originalJumpPointsRotationRight[i];
					}
				})
			);
		}

		private void CheckTires() {
			if(isDestroyed) return;

			RaycastHit hit;
			if( Physics.Raycast( physicsKart.transform.position, -physicsKart.transform.up, out hit, 100, gameInputMask) ) {
				physicsKart.transform.up = rootTransform.TransformDirection( hit.normal );
			}
		}

		private void OnStartGame() {
			if(isDestroyed) return;

			// Keeps the kart's current x and z but restores its starting height.
			physicsKart.transform.localPosition = new Vector3( physicsKart.transform.localPosition.x, kartInitialPosition.y, physicsKart.transform.localPosition.z );
			physicsKart.gameObject.SetActive(true);
			AppData.DispatchKartEnable();

			gameStarted = true;
		}

		private void OnResetGame() {
			if(isDestroyed) return;

			// Detaches itself, so a reset is handled once until the round-end code in Update
			// re-attaches it.
			AppData.OnResetGame -= OnResetGame;

			AppData.OnReCapture -= HandleOnRecapture;
			AppData.OnReCapture += HandleOnRecapture;

			// Stops any jump tween before restoring the pose; otherwise the tween would keep
			// moving the kart.
			HOTween.Kill( physicsKart.transform );
			physicsKart.transform.localPosition = kartInitialPosition;
			physicsKart.transform.localRotation = kartInitialRotation;

			AppData.DispatchKartEnable();

			jumping = false;
			// Unpausing restarts the countdown in Update.
			paused = false;

			jewelsCollected = 0;
			gamePlayTime = RESET_TIME;

			if( kartUI != null && kartUI.UIInstance != null ) {
				kartUI.UIInstance.SetMultiplier = "X^CF6E82FFF" + jewelsCollected;
			}

			// Removing first keeps one set of handlers when a reset comes during a running round.
			RemoveListeners();
			AddListeners();
		}

		//Menu ctrls ///////////////////////////////////////////////////////////////////
		private void HandleOnCaptureComplete() {
			if(isDestroyed) return;

			Debug.Log("RaceGame::HandleOnCaptureComplete()");
			// The event may fire before the camera feed reports completion; in that case it waits
			// for a later event.
			if( !Utils.CameraUtil.GetCamFeed().IsCaptureComplete() ) return;

			AppData.OnCaptureComplete -= HandleOnCaptureComplete;

			// Must be set before EnableGame, which shows the kart, track and HUD only when
			// coloured is true.
			coloured = true;

			EnableGame();
			MusicLibrary.instance.Play( MusicLibrary.instance.music_Karts );

			UnityEngine.Texture _tex = Utils.CameraUtil.GetARMarkerToTexture().UnwrappedMarkerTexture;

			// Applies the unwrapped marker texture to every renderer under the kart meshes,
			// inactive ones included.
			ApplyTextureToModel( meshsKart, _tex );

			OnStartGame();

			// The round starts paused behind the instructions; collision listeners are attached
			// only when that modal finishes playing out.
			HandleOnShowInstructions();
		}

		private void HandleOnShowInstructions() {
			if(isDestroyed) return;

			// Pauses the countdown and disables the kart while instructions are visible.
			paused = true;
			AppData.DispatchKartDisable();

			// Assumes helpARModal is declared on AbstractGame; Destroy detaches its handlers.
			helpARModal = AppContent.UI_MANAGER.Show<GameHelpARModal>( UIFactory.Create<GameHelpARModal>("KartHelpModal") );
			helpARModal.OnComplete += HandleHelpARModalOnComplete;
		}

		private void HandleHelpARModalOnComplete( object sender, UILoaderEventArgs<GameHelpARModal> e ) {
			if(isDestroyed) return;

			helpARModal.OnComplete -= HandleHelpARModalOnComplete;
			// Resuming waits until the modal has fully played out.
			helpARModal.UIInstance.OnPlayOutComplete += HandleHelpARModalOnPlayOutComplete;
		}

		private void HandleHelpARModalOnPlayOutComplete( object sender, UIEventArgs e ) {
			if(isDestroyed) return;

			helpARModal.UIInstance.OnPlayOutComplete -= HandleHelpARModalOnPlayOutComplete;
			helpARModal = null;

			// Resumes the countdown and control, then re-attaches collision listeners exactly
			// once.
			paused = false;
			AppData.DispatchKartEnable();

			RemoveListeners();
			AddListeners();

		}

		//Utils ///////////////////////////////////////////////////////////////////
		private void ApplyTextureToModel( GameObject model, Texture texture ) {
			if(isDestroyed) return;

			Renderer[] r = model.GetComponentsInChildren<Renderer>(true);
			foreach( Renderer rend in r ) {
				// Sets the texture through each renderer's material property rather than its
				// sharedMaterial.
				rend.material.mainTexture = texture;
			}
		}

		private void OnJewelCollision() {
			if(isDestroyed) return;

			firstBlood = true;
			// Frees a slot, so Update can activate another jewel after the next interval.
			activeJewels --;
			jewelsCollected ++;
		}

		public override void EnableGame() {
			Debug.Log("RaceGame::EnableGame() coloured?: " + coloured);

			if(coloured) {

				base.EnableGame();

				physicsKart.gameObject.SetActive(true);
				track.gameObject.SetActive(true);
				// The HUD is created once and later only reactivated, which keeps the same
				// UILoader across recaptures.
				if(kartUI == null) {
					kartUI = AppContent.UI_MANAGER.Show<KartUI>( UIFactory.Create<KartUI>("KartsUI") );
				}
				else {
					kartUI.UIInstance.gameObject.SetActive(true);
				}
			}

			if(showGameOverScreen) { //bring back the playagain screen

				playAgainModal = AppContent.UI_MANAGER.Show<PlayAgainModal>( UIFactory.Create<PlayAgainModal>("PlayAgainModal") );
				playAgainModal.OnComplete += HandlePlayAgainOnComplete;
			}
		}

		private void HandleOnPlayInComplete() {
			if(isDestroyed) return;

			physicsKart.gameObject.SetActive(true);
		}
		

		/// <summary>
		/// Hides the kart, track and HUD. A pending play-again modal is detached and its layer is
		/// cleared.
		/// </summary>
		public override void DisableGame() {
		
			base.DisableGame();

			physicsKart.gameObject.SetActive(false);
			track.gameObject.SetActive(false);

			if(kartUI != null && kartUI.UIInstance != null) {
				kartUI.UIInstance.gameObject.SetActive(false);
			}

			//More forceful way of clearing the game
			if(playAgainModal != null) {
				playAgainModal.OnComplete -= HandlePlayAgainOnComplete;
				// The instance is null while the modal is still loading.
				if(playAgainModal.UIInstance != null)
					playAgainModal.UIInstance.OnPlayOutComplete -= HandlePlayAgainOnPlayOutComplete;
				playAgainModal = null;
				AppContent.UI_MANAGER.ClearLayer("MODAL");
			}
		}

		//Dispose ///////////////////////////////////////////////////////////////////
		public override void Destroy() {

			// Detaches every modal handler before clearing its layer, so no callback reaches this
			// destroyed game.
			if(helpARModal != null) {
				helpARModal.OnComplete -= HandleHelpARModalOnComplete;
				if(helpARModal.UIInstance != null)
					helpARModal.UIInstance.OnPlayOutComplete -= HandleHelpARModalOnPlayOutComplete;
				helpARModal = null;
				AppContent.UI_MANAGER.ClearLayer("TUTORIAL");
			}

			if(kartUI != null) {
				AppContent.UI_MANAGER.ClearLayer("UPPER_HUD");
				kartUI = null;
			}

			if(playAgainModal != null) {
				playAgainModal.OnComplete -= HandlePlayAgainOnComplete;
				// The instance is null while the modal is still loading.
				if(playAgainModal.UIInstance != null)
					playAgainModal.UIInstance.OnPlayOutComplete -= HandlePlayAgainOnPlayOutComplete;
				playAgainModal = null;
				AppContent.UI_MANAGER.ClearLayer("MODAL");
			}

			// Tweens are killed before their targets are destroyed below.
			HOTween.Kill( cloud.transform );
			HOTween.Kill( physicsKart.transform );

			kart.Destroy();
			kart = null;

			Destroy(physicsKart);
			Destroy(meshsKart);
			Destroy(modelKart);
			Destroy(track);
			Destroy(cloud);
			Destroy(posCube);

			// Each jewel object is destroyed and its slot nulled, then the list itself is dropped.
			for(int i = 0; i < jewels.Count; i++) {
				Destroy(jewels[i]);
				jewels[i] = null;
			}
			jewels = null;

			physicsKart = null;
			meshsKart = null;
			modelKart = null;
			track = null;
			cloud = null;
			posCube = null;

			//Clean up listeners 
			AppData.OnStartGame -= OnStartGame;
			AppData.OnResetGame -= OnResetGame;

			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
			AppData.OnResetGame -= OnResetGame;
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;

			AppData.OnCaptureComplete -= HandleOnCaptureComplete;

			AppData.OnJewelCollision -= OnJewelCollision;
			AppData.OnJumpLeftCollision -= HandleOnJumpLeftCollision;
			AppData.OnJumpRightCollision -= HandleOnJumpRightCollision;

			AppData.OnReCapture -= HandleOnRecapture;
			AppData.OnResetGame -= OnResetGame;
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;



			AppData.OnStartGame -= OnStartGame;
			AppData.OnResetGame -= OnResetGame;
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
			AppData.OnPlayInComplete -= HandleOnPlayInComplete;
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;

			base.Destroy();
		}
	}
}
