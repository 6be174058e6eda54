/*
 * Points every tk2dCameraAnchor under _obj, including inactive ones and _obj itself, at _camera.
 */
using UnityEngine;

namespace Altetia.Util
{
	public static class CameraUtil
	{
		public static void AssignCameraAnchors(MonoBehaviour _obj, Camera _camera)
		{
			tk2dCameraAnchor[] cameraAnchors = _obj.GetComponentsInChildren<tk2dCameraAnchor>(true);
			int iIndex=0;
			int iLength = cameraAnchors.Length;
			for(iIndex=0;iIndex<iLength;iIndex++)
			{
				tk2dCameraAnchor anchor = cameraAnchors[iIndex];
				anchor.AnchorCamera = _camera;
			}
		}	
	}
}
