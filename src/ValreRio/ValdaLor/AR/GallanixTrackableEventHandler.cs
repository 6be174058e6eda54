/*
 * Registers with the trackable on the same object and mirrors its tracking state onto the game. A
 * DETECTED or TRACKED status enables the game scaffold and every child renderer and collider; any
 * other status disables them. Start disables the game so nothing shows before the first status
 * change, and each loss also asks Unity to unload unused assets.
 */
using UnityEngine;
using ValreRio.ValdaLor.Game;

namespace ValreRio.ValdaLor.AR
{
	public class GallanixTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
	{
		#region Inspector fields
		[SerializeField]
		public GameScaffold gameScaffold;
		#endregion
		#region Private variables
		private TrackableBehaviour mTrackableBehaviour;
		#endregion

		#region Unity Methods
		void Start ()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			// If there is no TrackableBehaviour, no status events arrive and the game stays
			// disabled from the call below.
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
			
			gameScaffold.DisableGame ();
		}
		#endregion

		public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
		{
			// Every other status, including ones between detection and loss, is treated as lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
			{
				OnTrackingFound();
			}
			else
			{
				OnTrackingLost();
			}
		}
		
		public void OnTrackingFound()
		{
			Debug.Log ("GallanixTrackableEventHandler::OnTrackingFound()");
			
			gameScaffold.EnableGame ();
			
			// Passing true also collects components on inactive children.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			// Enable rendering:
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = true;
			}
			
			// Enable colliders:
			foreach (Collider component in colliderComponents)
			{
				component.enabled = true;
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		}
		
		
		
		public void OnTrackingLost()
		{
			Debug.Log ("GallanixTrackableEventHandler::OnTrackingLost()");
			
			gameScaffold.DisableGame();
			
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			// Disable rendering:
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = false;
			}
			
			// Disable colliders:
			foreach (Collider component in colliderComponents)
			{
				component.enabled = false;
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
			// After hiding the content, frees assets that nothing references any more.
			Resources.UnloadUnusedAssets();
		}
	}
}
