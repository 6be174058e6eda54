using UnityEngine;

namespace Altetia.ARExtend
{
	/// <summary>
	/// Finds the image target the camera sees, tells whether its marker lies wholly inside the camera
	/// frame, and copies the marker's part of the frame into UnwrappedMarkerTexture.
	/// </summary>
	public class ARMarkerToTextureBehaviour : MonoBehaviour
	{
		public Texture2D UnwrappedMarkerTexture;

		private ImageTargetBehaviour m_CurrentImageTarget;

		public Texture2D CroppedDeviceVideoTexture
		{
			get { return VuforiaDevice.Frame; }
		}

		public ImageTargetBehaviour getCurrentlyDetectedMarker()
		{
			foreach (ImageTargetBehaviour target in FindObjectsOfType<ImageTargetBehaviour>())
			{
				if (IsSeen(target)) return target;
			}
			return null;
		}

		public bool IsMarkerDetected()
		{
			return getCurrentlyDetectedMarker() != null;
		}

		public bool canCapture()
		{
			return IsWhollyInView(getCurrentlyDetectedMarker());
		}

		/// <summary>
		/// The target that captureMarkerTexture copies, held from the start of the countdown.
		/// </summary>
		public void SetCurrentImageTarget(ImageTargetBehaviour _target)
		{
			m_CurrentImageTarget = _target;
		}

		/// <summary>
		/// False, leaving the last capture in place, when the current target is gone or not wholly in view.
		/// </summary>
		public bool captureMarkerTexture()
		{
			if (!IsWhollyInView(m_CurrentImageTarget)) return false;

			Rect marker = VuforiaDevice.MarkerRect(m_CurrentImageTarget.TrackableName);
			int x = Mathf.RoundToInt(marker.x), y = Mathf.RoundToInt(marker.y);
			int width = Mathf.RoundToInt(marker.width), height = Mathf.RoundToInt(marker.height);

			Texture2D texture = new Texture2D(width, height);
			texture.SetPixels(CroppedDeviceVideoTexture.GetPixels(x, y, width, height));
			texture.Apply();
			UnwrappedMarkerTexture = texture;
			return true;
		}

		private static bool IsSeen(TrackableBehaviour _target)
		{
			return _target != null && _target.enabled && _target.gameObject.activeInHierarchy &&
				(_target.CurrentStatus == TrackableBehaviour.Status.DETECTED || _target.CurrentStatus == TrackableBehaviour.Status.TRACKED);
		}

		private static bool IsWhollyInView(TrackableBehaviour _target)
		{
			if (!IsSeen(_target)) return false;
			Rect marker = VuforiaDevice.MarkerRect(_target.TrackableName);
			return marker.xMin >= 0 && marker.yMin >= 0 && marker.xMax <= VuforiaDevice.FrameWidth && marker.yMax <= VuforiaDevice.FrameHeight;
		}
	}
}
