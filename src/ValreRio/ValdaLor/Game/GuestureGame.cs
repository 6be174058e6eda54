/*
 * Runs an AR mini-game: a character textured with the captured marker image plays animation clips
 * and sounds for taps, swipes and idle time, is scaled by pinching, and leaves a particle trail
 * where the pointer touches the game surface. It stays hidden until a capture completes:
 * HandleOnCaptureComplete sets coloured, which EnableGame requires, and HandleOnRecapture clears
 * it again. isPlayingAnimation blocks new gesture animations; each animation schedules
 * PlayIdleAnim through UpdateUtil, which clears the flag. animCallID and particlesCallID hold the
 * pending delayed calls, with 0 meaning none, so later steps can cancel them first.
 */
using UnityEngine;
using System;
using System.Linq;
using K = Altetia;
using Altetia.UI;
using ValreRio.ValdaLor.UI;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.Game
{
	[UIRequiredLibrary("LibraryCommonUIAssets"), UILayer("VIEW")]
	public class GuestureGame : AbstractGame
	{
		[SerializeField]
		protected GameObject characterGO;
		[SerializeField]
		protected GameObject baseGO;
        [SerializeField]
		protected Animation characterAnimation;
        [SerializeField]
		protected GameObject dragParticlesGO;
		[SerializeField]
		protected ParticleSystem dragParticlesSystem;
        [SerializeField]
		protected AnimationClip idleAnimationClip;
		[SerializeField]
		protected AnimationClip swipeUpAnimationClip;
		[SerializeField]
		protected AnimationClip swipeDownAnimationClip;
		[SerializeField]
		protected AnimationClip swipeLeftAnimationClip;
        [SerializeField]
		protected AnimationClip swipeRightAnimationClip;
		[SerializeField]
		protected AudioClip gestureUp;
		[SerializeField]
		protected AudioClip gestureDown;
		[SerializeField]
		protected AudioClip gestureLeft;
		[SerializeField]
		protected AudioClip gestureRight;
		/// <summary>
		/// Seconds without an animation before Update plays a random swipe clip on its own.
		/// </summary>
		[SerializeField]
		protected float userIdleTimeMax = 4f;
		/// <summary>
		/// Layers that AR-camera rays test to place the particles; the two UI masks together mark
		/// screen points where taps, swipes and touches are ignored.
		/// </summary>
		[SerializeField]
		protected LayerMask gameInputMask;
		[SerializeField]
		protected LayerMask uiDisplayMask;
		[SerializeField]
		protected LayerMask uiInputMask;

		protected Transform rootTransform;
		protected Vector3 initialCharacterPosition;
		protected Quaternion initialCharacterRotation;
		protected bool isPlayingAnimation;

		private bool isParticlesActive;
		/// <summary>
		/// Pinch position from 0 to 1, mapped to a scene scale from 0.5 to 2; Awake starts it at
		/// 0.5, a scale of 1.25.
		/// </summary>
		private float scalePercentage;
		/// <summary>
		/// The four swipe clips in the order up, down, left, right; Update shuffles them so index 0
		/// is a random pick.
		/// </summary>
		private AnimationClip[] animationClips;
		/// <summary>
		/// Seconds counted by Update while no animation is playing.
		/// </summary>
		private float elapsedTime;
		private uint animCallID;
		private uint particlesCallID;

		public override void Awake()
		{
			base.Awake();

			rootTransform = sceneRoot.transform;
			initialCharacterPosition = characterGO.transform.localPosition;
			initialCharacterRotation = characterGO.transform.localRotation;

			animationClips = new AnimationClip[4];
			animationClips[0] = swipeUpAnimationClip;
			animationClips[1] = swipeDownAnimationClip;
			animationClips[2] = swipeLeftAnimationClip;
			animationClips[3] = swipeRightAnimationClip;

			isPlayingAnimation = false;
			scalePercentage = 0.5f;
			animCallID = 0;
			particlesCallID = 0;

			// The particle system is started with emission off, so nothing shows until
			// EnableEmitter turns emission on.
			dragParticlesSystem.Play();
			dragParticlesSystem.enableEmission = false;

			// Character and base stay hidden until EnableGame runs after a completed capture.
			characterGO.SetActive(false);
			baseGO.SetActive(false);

			AppData.OnCaptureComplete += HandleOnCaptureComplete;
		}

		protected override void HandleOnPinchGesture(PinchGesture gesture)
		{
			if(isDestroyed) return;

			// Only two-finger pinches scale the scene; emission is cut first so the pinch leaves
			// no trail.
			if(gesture.Fingers.Count == 2)
			{
				//disable particle emitter while pinching!
				dragParticlesSystem.enableEmission = false;

				base.HandleOnPinchGesture(gesture);

				// Example: delta 100 gives 0.1, so scalePercentage 0.5 becomes 0.6 and the scale
				// becomes 0.5 + 1.5 × 0.6 = 1.4; the clamp keeps the scale between 0.5 and 2.
				float delta = gesture.Delta * 0.001f;
				scalePercentage = Mathf.Clamp(scalePercentage + delta, 0f, 1f);
				float gameScale = 0.5f + (1.5f * scalePercentage);
				sceneRoot.transform.localScale = new Vector3(gameScale, gameScale, gameScale);
			}
		}

		protected virtual void HandleOnCaptureComplete()
		{
			// The event can fire before the camera feed reports the capture as done; in that case
			// the handler stays subscribed and waits for a later call.
			if(isDestroyed || !CameraUtil.GetCamFeed().IsCaptureComplete()) return;

			// Unsubscribing makes the texture apply once per capture; HandleOnRecapture subscribes
			// it again.
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
			// coloured must be set before EnableGame, which does nothing without it.
			coloured = true;

			EnableGame();

			Texture markerTexture = CameraUtil.GetARMarkerToTexture().UnwrappedMarkerTexture;

			// Passing true also reaches renderers on inactive children, so parts that are hidden
			// at this point get the marker texture too.
			Renderer[] characterRenderers = characterGO.GetComponentsInChildren<Renderer>(true);
			foreach(Renderer characterRenderer in characterRenderers)
			{
				characterRenderer.material.mainTexture = markerTexture;
			}
		}

		private void HandleOnSwipeGesture(SwipeGesture gesture)
		{
			// Swipes are ignored during an animation, with more than one finger, or while the game
			// is disabled.
			if(isPlayingAnimation || isDestroyed || gesture.Fingers.Count > 1 || !isEnabled) return;

			Ray ray = CameraUtil.GetTwoDCamera().ScreenPointToRay(gesture.Position);

			// A hit on a UI layer means the swipe started over the interface, so it is left to the
			// UI.
			if(Physics.Raycast(ray, 10000f, uiDisplayMask | uiInputMask))
			{
				return;
			}

			if(gesture.Fingers.Count<2)
			{
				// Only Down, Left and Right are routed here; the up clip is played from
				// HandleOnTapGesture.
				switch(gesture.Direction)
				{
					case FingerGestures.SwipeDirection.Down:
					HandleSwipeDownGesture(gesture);
						break;
					case FingerGestures.SwipeDirection.Left:
					HandleSwipeLeftGesture(gesture);
						break;
					case FingerGestures.SwipeDirection.Right:
					HandleSwipeRightGesture(gesture);
						break;
				}
			}
		}

		protected virtual void HandleOnTapGesture(TapGesture g)
		{
			// Taps are ignored while another animation plays, and, through the raycast below, when
			// they land on UI.
			if(isPlayingAnimation || isDestroyed) return;

			Ray ray = CameraUtil.GetTwoDCamera().ScreenPointToRay(g.Position);

			if(Physics.Raycast(ray, 10000f, uiDisplayMask | uiInputMask))
			{
				return;
			}

			if (gestureUp != null)
			{
				MusicLibrary.instance.PlaySFX(gestureUp);
			}

			isPlayingAnimation = true;
			characterAnimation.Play(swipeUpAnimationClip.name);

			// Cancelling first keeps at most one PlayIdleAnim pending, so a stale call cannot cut
			// this clip short.
			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			// PlayIdleAnim runs once the clip has finished and clears isPlayingAnimation, which
			// allows the next gesture.
			animCallID = K.Util.UpdateUtil.CallLaterSeconds(swipeUpAnimationClip.length, PlayIdleAnim);
		}

		protected virtual void HandleSwipeDownGesture(SwipeGesture g)
		{
			// Same sequence as the tap handler: set the flag, play the sound, play the clip, then
			// replace any pending idle call.
			if(isPlayingAnimation || isDestroyed) return;

			isPlayingAnimation = true;

			if (gestureDown != null)
			{
				MusicLibrary.instance.PlaySFX(gestureDown);
			}
			
			characterAnimation.Play(swipeDownAnimationClip.name);

			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			animCallID = K.Util.UpdateUtil.CallLaterSeconds(swipeDownAnimationClip.length, PlayIdleAnim);
		}

		protected virtual void HandleSwipeLeftGesture(SwipeGesture g)
		{
			// Same sequence as the down swipe, using the left clip and sound.
			if(isPlayingAnimation || isDestroyed) return;

			isPlayingAnimation = true;

			if (gestureLeft != null)
			{
				MusicLibrary.instance.PlaySFX(gestureLeft);
			}
 
			characterAnimation.Play(swipeLeftAnimationClip.name);

			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			animCallID = K.Util.UpdateUtil.CallLaterSeconds(swipeLeftAnimationClip.length, PlayIdleAnim);
		}

		protected virtual void HandleSwipeRightGesture(SwipeGesture g)
		{
			// Same sequence as the down swipe, using the right clip and sound.
			if(isPlayingAnimation || isDestroyed) return;

			isPlayingAnimation = true;

			if (gestureRight != null)
			{
				MusicLibrary.instance.PlaySFX(gestureRight);
			}
				
			characterAnimation.Play(swipeRightAnimationClip.name);

			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			animCallID = K.Util.UpdateUtil.CallLaterSeconds(swipeRightAnimationClip.length, PlayIdleAnim);
		}

		private void PlayIdleAnim()
		{
			if(isDestroyed) return;
			
            characterAnimation.Play(idleAnimationClip.name);
            isPlayingAnimation = false;
            // The call has fired, so the ID is zeroed and later cancel checks skip it.
            animCallID = 0;
		}

		private void EnableEmitter()
		{
			if(isDestroyed) return;
			dragParticlesSystem.enableEmission = true;
			// Runs 0.05 s after a touch-down in Update has moved and restarted the particle system
			// at the touch point.
			particlesCallID = 0;
		}

		private void HandleOnDragGesture(DragGesture gesture)
		{
			if(isDestroyed || gesture.Fingers.Count > 1) return;

			if(gesture.Fingers.Count <2 )
			{            
				// Rays from the AR camera up to 100 units hit the game surface on gameInputMask,
				// so the emitter follows the finger across it.
				Ray ray = CameraUtil.GetARCamera().ScreenPointToRay(gesture.Position);
				RaycastHit hit;
			
				if (Physics.Raycast(ray, out hit, 100.0f, gameInputMask))
				{
					dragParticlesSystem.transform.position = hit.point;

					dragParticlesSystem.Play();
				}
			}
		}

		public void Update()
		{
            if(isDestroyed) return;

			// During an animation the idle count is reset, so the idle clip starts only after
			// userIdleTimeMax seconds in which nothing has played.
			if(isPlayingAnimation && elapsedTime > 0) elapsedTime = 0;
            else
			{
				if(elapsedTime > userIdleTimeMax)
				{
					// Setting the flag blocks gestures until PlayIdleAnim runs after the random
					// clip.
					isPlayingAnimation = true;
					K.Util.ListExtensions.Shuffle(animationClips);

					var toPlayAnimClip = animationClips[0];
					if (toPlayAnimClip != null)
					{
						characterAnimation.Play(toPlayAnimClip.name);
						animCallID = K.Util.UpdateUtil.CallLaterSeconds(toPlayAnimClip.length, PlayIdleAnim);
					}
				} 
				elapsedTime += Time.deltaTime;
			}

            Ray ray = CameraUtil.GetTwoDCamera().ScreenPointToRay(Input.mousePosition);

            // With the pointer over UI, the trail stops and no input below is handled.
            if(Physics.Raycast(ray, 10000f, uiDisplayMask | uiInputMask))
            {
                dragParticlesSystem.enableEmission = false;
                dragParticlesSystem.Stop();
                return; 
            }

            // Multi-touch is left to the pinch handler, so it places no particles.
            if(Input.touchCount > 1) return;

            if(Input.GetMouseButtonDown(0))
            {          
                Ray rayTap = CameraUtil.GetARCamera().ScreenPointToRay(Input.mousePosition);
                RaycastHit hitTap;
            
                if (Physics.Raycast(rayTap, out hitTap, 100.0f, gameInputMask))
                {
                    dragParticlesSystem.transform.position = hitTap.point;

                    dragParticlesSystem.Play();

                    // Repeated touch-downs replace the pending EnableEmitter call, so only the
                    // latest one turns emission on.
                    if(particlesCallID > 0)
                    {
                        K.Util.UpdateUtil.CancelCall(particlesCallID);
                        particlesCallID = 0;
                    }
                
                    particlesCallID = K.Util.UpdateUtil.CallLaterSeconds(0.05f, EnableEmitter);
                }
            }
				
			// Releasing the pointer ends the trail.
			if(Input.GetMouseButtonUp(0))
			{
				dragParticlesSystem.enableEmission = false;
				dragParticlesSystem.Stop();
			}
		}

		public override void EnableGame()
		{
			// Before a capture (coloured false) enabling does nothing, so an untextured character
			// is never shown.
			if(coloured)
			{
				base.EnableGame();
				characterAnimation.Play(idleAnimationClip.name);
					
				isPlayingAnimation = false;

				characterGO.SetActive(true);
				baseGO.SetActive(true);

				dragParticlesSystem.Play();
			}
		}

		public override void DisableGame()
		{ 
			base.DisableGame(); 

			// Pending calls are cancelled so PlayIdleAnim and EnableEmitter cannot run on the
			// hidden game.
			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			if(particlesCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(particlesCallID);
				particlesCallID = 0;
			}

			characterAnimation.Stop();
			characterGO.SetActive(false);
			baseGO.SetActive(false);

			dragParticlesSystem.Stop();
		}

		protected override void OnGameReset()
		{
			// Reset stops the animation and clears the flag but leaves the character and base
			// visible.
			if(isDestroyed) return;

			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			if(particlesCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(particlesCallID);
				particlesCallID = 0;
			}

			characterAnimation.Stop();

			isPlayingAnimation = false;
		}	

		private void HandleOnRecapture()
		{
			if(isDestroyed) return;
			characterGO.SetActive(false);
			baseGO.SetActive(false);
			// Clearing coloured keeps EnableGame from showing the character until the next capture
			// completes.
			coloured = false;
			// Removing before adding leaves exactly one subscription, even if the handler was
			// still subscribed.
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
			AppData.OnCaptureComplete += HandleOnCaptureComplete;
			RemoveListeners();
		}

		protected virtual void AddListeners()
		{
			if(isDestroyed) return;
			GestureRecognizers.instance.TapRecognizer.OnGesture += HandleOnTapGesture;
			GestureRecognizers.instance.SwipeRecognizer.OnGesture += HandleOnSwipeGesture;
			GestureRecognizers.instance.DragRecognizer.OnGesture += HandleOnDragGesture;
			AppData.OnReCapture += HandleOnRecapture;
		}

		protected virtual void RemoveListeners()
		{
			GestureRecognizers.instance.TapRecognizer.OnGesture -= HandleOnTapGesture;
			GestureRecognizers.instance.SwipeRecognizer.OnGesture -= HandleOnSwipeGesture;
			GestureRecognizers.instance.DragRecognizer.OnGesture -= HandleOnDragGesture;
			AppData.OnReCapture -= HandleOnRecapture;
		}

		public override void Destroy()
		{
			// Pending calls are cancelled before the objects they touch are destroyed.
			if(animCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(animCallID);
				animCallID = 0;
			}
			if(particlesCallID > 0)
			{
				K.Util.UpdateUtil.CancelCall(particlesCallID);
				particlesCallID = 0;
			}
			characterAnimation.Stop();

			GestureRecognizers.instance.TapRecognizer.OnGesture -= HandleOnTapGesture;
			GestureRecognizers.instance.SwipeRecognizer.OnGesture -= HandleOnSwipeGesture;
			GestureRecognizers.instance.DragRecognizer.OnGesture -= HandleOnDragGesture;
			AppData.OnReCapture -= HandleOnRecapture;

			UnityEngine.Object.Destroy(characterAnimation);
			UnityEngine.Object.Destroy(characterGO);
			UnityEngine.Object.Destroy(baseGO);

			dragParticlesSystem.Stop();
			UnityEngine.Object.Destroy(dragParticlesSystem);
			UnityEngine.Object.Destroy(dragParticlesGO);

			characterAnimation = null;
			characterGO = null;
			baseGO = null;

			dragParticlesSystem = null;
			dragParticlesGO = null;

			idleAnimationClip = null;
			swipeUpAnimationClip = null;
			swipeDownAnimationClip = null;
			swipeLeftAnimationClip = null;
			swipeRightAnimationClip = null;

			gestureUp = null;
			gestureRight = null;
			gestureLeft = null;
			gestureDown = null;

			animationClips = null;

			AppData.OnCaptureComplete -= HandleOnCaptureComplete;

			// The base class runs last, after this class has released everything it holds.
			base.Destroy();
		}
	}

}
