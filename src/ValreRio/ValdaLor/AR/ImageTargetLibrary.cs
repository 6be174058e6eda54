/*
 * Keeps a static reference to the scene's instance so that the static ToggleAR can switch all
 * listed image targets, the AR camera and the camera feed on or off together. Awake registers the
 * instance and switches everything off, so ToggleAR must not be called before that Awake has run.
 * isViewOpen remembers the last state for the tracking events.
 */
using UnityEngine;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.AR
{
	public class ImageTargetLibrary : MonoBehaviour
	{
		#region Inspector fields
		[SerializeField]
		public GameObject[] ImageTargets;
		[SerializeField]
		public GameObject ARCamera;
		[SerializeField]
		public GameObject CamFeed;
		#endregion


        #region Static
        /// <summary>
        /// Each Awake overwrites this, so with several instances the last one to wake is used.
        /// </summary>
        private static ImageTargetLibrary instance = null;
        private static bool isViewOpen = false;
        #endregion
        #region Unity methods
        void Awake()
        {
            instance = this;
            ToggleAR( false);
        }
        #endregion
        #region Public methods
        public static void ToggleAR( bool shouldEnable )
        {
            int i;
            int length = instance.ImageTargets.Length;
            GameObject target;
            for( i = 0; i < length; ++i )
            {
                target = instance.ImageTargets[i];
                // Only targets whose active state differs are changed.
                if( target.activeSelf != shouldEnable )
                {
                    target.SetActive( shouldEnable );
                }
            }
            // Each enable opens the GAME_VIEW_ACTIVE timed event, and a disable closes it if a view
            // was open, so switching off at Awake tracks no quit.
            if( shouldEnable == true )
            {
                TrackingManager.Instance.TrackEvent( "GAME_VIEW_LOADED" );
                TrackingManager.Instance.TrackTimedEvent( "GAME_VIEW_ACTIVE" );
            }
            else if( isViewOpen )
            {
                TrackingManager.Instance.TrackEvent( "UI_GAME_VIEW_QUIT" );
                TrackingManager.Instance.EndTimedEvent( "GAME_VIEW_ACTIVE" );
            }
            // Assigned after the tracking branch, so that branch sees the previous state.
            isViewOpen = shouldEnable;
            instance.ARCamera.SetActive( shouldEnable );
            instance.CamFeed.SetActive( shouldEnable );
        }
        #endregion
	}
}
