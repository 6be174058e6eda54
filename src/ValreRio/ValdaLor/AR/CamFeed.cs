/*
 * Watches the marker-to-texture helper every frame and, once a marker can be captured, runs a
 * three-second countdown and then captures that marker's texture. Start sizes the orthographic
 * camera and the renderer from the cropped video texture and shows that texture on it. Update
 * starts the countdown when idle, and cancels it if capture becomes impossible while it is still
 * pending. Capture finishes the job, dispatches completion and subscribes to AppData.OnReCapture,
 * so that a re-capture request clears the flags and lets Update start again. captureComplete
 * blocks any new countdown until that reset.
 */
using UnityEngine;
using Altetia.ARExtend;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.AR;
using Altetia.Util;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.AR
{
	public class CamFeed : MonoBehaviour 
	{
		#region Inspector fields
		[SerializeField]
		ARMarkerToTextureBehaviour arMarkerToTexture;
		[SerializeField]
		Camera camFeedCamera;
		[SerializeField]
		Renderer camFeedRenderer;
		#endregion
		#region Private Variables
		/// <summary>
		/// Id of the pending delayed Capture call; 0 means none is pending, and the cancel branch
		/// in Update requires it to be non-zero.
		/// </summary>
		uint callID = 0;
		bool captureInProcess = false;
		bool captureComplete = false;
		#endregion
		#region Unity Methods
		void Start () 
		{
			captureInProcess = false;
			callID = 0;
			captureComplete = false;
			
			// Orthographic size is half the visible height, so half the texture height fits the
			// whole texture vertically; for example, 480 pixels high gives 240.
			camFeedCamera.orthographicSize = arMarkerToTexture.CroppedDeviceVideoTexture.height * 0.5f;
			
			// X and Z scale follow the texture at a tenth of its pixel size; for example, 640x480
			// gives 64 by 48.
			camFeedRenderer.transform.localScale = new Vector3(
				arMarkerToTexture.CroppedDeviceVideoTexture.width * 0.1f,
				1.0f,
				arMarkerToTexture.CroppedDeviceVideoTexture.height * 0.1f );
			camFeedRenderer.material.mainTexture = arMarkerToTexture.CroppedDeviceVideoTexture;

			TrackingManager.Instance.TrackTimedEvent( "GAME_PHASE_ACTIVE" );
			
			
		}
		
		
		public void Update()
		{
			// Starts a countdown only when nothing is captured yet, no countdown is running and
			// the helper reports a capturable marker.
			if( captureComplete == false && captureInProcess == false && arMarkerToTexture.canCapture() == true )
			{
				Debug.Log("Capture in 3 ...");
				captureInProcess = true;
				
				arMarkerToTexture.SetCurrentImageTarget( arMarkerToTexture.getCurrentlyDetectedMarker() );
				AppData.DispatchCaptureStartCountdown();
				// The id is kept so the countdown can be cancelled if the marker is lost before
				// the three seconds end.
				callID = UpdateUtil.CallLaterSeconds(3, Capture);
			}
			else
			if( captureComplete == false && captureInProcess == true && arMarkerToTexture.canCapture() == false && callID > 0 )
			{
				captureInProcess = false;
				captureComplete = false;
				
				UpdateUtil.CancelCall(callID);
				AppData.DispatchCaptureStopCountdown();
				AppData.OnReCapture -= HandleOnResetCapture;
				Debug.Log("Capture disrupted");
				callID = 0;
			}
		}
		
		
		void Capture()
		{
			// The flag may have been cleared by a cancel or a reset after the call was scheduled;
			// in that case nothing is captured.
			if(captureInProcess == false)
			{
				return;
			}
			
			Debug.Log("Capturing ...");
			
			// On failure captureComplete stays false, so Update's first branch can start a fresh
			// countdown on a later frame.
			if( arMarkerToTexture.captureMarkerTexture() == false )
			{
				Debug.Log("Capture failed ...");
				captureInProcess = false;
				captureComplete = false;
				return;
			}
						
			TrackingManager.Instance.TrackTimedEvent( "CAPTURE_PHASE_LOADED" );
			TrackingManager.Instance.EndTimedEvent( "GAME_PHASE_ACTIVE" );
			
			captureComplete = true;
			
			
			// Removing before adding keeps the handler subscribed at most once, even if Capture
			// runs again after a reset.
			AppData.OnReCapture -= HandleOnResetCapture;
			AppData.OnReCapture += HandleOnResetCapture;
			Debug.Log("Capture complete ... dispatching... ");
			AppData.DispatchCaptureComplete();
		}
		
		
		/// <summary>
		/// Handles a re-capture request: restarts the GAME_PHASE_ACTIVE event that Capture ended,
		/// unsubscribes itself and returns every flag to idle.
		/// </summary>
		void HandleOnResetCapture ()
		{
			TrackingManager.Instance.TrackTimedEvent( "GAME_PHASE_ACTIVE" );
			AppData.OnReCapture -= HandleOnResetCapture;
			captureComplete = false;
			captureInProcess = false;
			callID = 0;
		}
		#endregion
		#region Public Methods
		public bool IsCaptureComplete()
		{
			return captureComplete;
		}
		#endregion
	}
}
