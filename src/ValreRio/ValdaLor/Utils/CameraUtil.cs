/*
 * Keeps scene-spanning references to the AR and 2D cameras, camera feed, image target and marker
 * texture behaviour behind static accessors. Awake keeps the object across scene loads and stores
 * it as the instance, so every accessor needs an Awake to have run first.
 */
using ValreRio.ValdaLor.AR;
using Altetia.ARExtend;
using Altetia.UI;
using UnityEngine;

namespace ValreRio.ValdaLor.Utils
{
	public class CameraUtil : MonoBehaviour
	{
		[SerializeField]
		public Camera arCamera;

		[SerializeField]
		public Camera twoDCamera;

		[SerializeField]
		public CamFeed camFeed;

		[SerializeField]
		public GameObject imageTarget;

		[SerializeField]
		public ARMarkerToTextureBehaviour arMarkerToTexture;

		/// <summary>
		/// Holds the most recently awakened component; a later one replaces it.
		/// </summary>
		static CameraUtil instance;

		void Awake()
		{	
			DontDestroyOnLoad(this);
			instance = this;
		}

		public static Camera GetARCamera()
		{
			return instance.arCamera;
		}

		public static ARMarkerToTextureBehaviour GetARMarkerToTexture()
		{
			return instance.arMarkerToTexture;
		}

		public static CamFeed GetCamFeed()
		{
			return instance.camFeed;
		}

		public static Camera GetTwoDCamera()
		{
			return instance.twoDCamera;
		}

		/// <summary>
		/// Switches the AR camera, feed and image target together so all three share one active
		/// state.
		/// </summary>
		public static void ToggleAR(bool b)
		{
			instance.arCamera.gameObject.SetActive(b);
			instance.camFeed.gameObject.SetActive(b);
			instance.imageTarget.SetActive(b);
		}
	}

}
