using Altetia.Data.Enums;
using Altetia.Display;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class CameraAnchorTests
	{
		static AnchorHelper Helper(AnchorHelperEnum anchor)
		{
			GameObject go = new GameObject("FW2Anchored");
			go.SetActive(false);
			go.transform.position = new Vector3(5f, 6f, 7f);
			go.AddComponent<AnchorHelper>().Anchor = anchor;
			go.SetActive(true);
			return go.GetComponent<AnchorHelper>();
		}

		// A camera at (100, 50) seeing 400 units high: edges at y -150 and 250, x 100 -/+ half the width.
		static Camera MakeCamera()
		{
			GameObject go = new GameObject("FW2AnchorCam");
			go.transform.position = new Vector3(100f, 50f, -10f);
			Camera cam = go.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 200f;
			return cam;
		}

		[Fact]
		public void HelpersSnapToTheCameraEdges()
		{
			CameraAnchorManager.Instance.Dispose();
			Camera cam = MakeCamera();
			float half = 200f * Screen.width / Screen.height;
			CameraAnchorManager.Instance.CreateAnchors(cam);
			Fw2.Frames(1);
			AnchorHelper corner = Helper(AnchorHelperEnum.TOP_RIGHT);
			Assert.Equal(100f + half, corner.transform.position.x, 2);
			Assert.Equal(250f, corner.transform.position.y, 2);
			Assert.Equal(7f, corner.transform.position.z, 2);
			CameraAnchorManager.Instance.Dispose();
			Fw2.Kill(cam.gameObject, corner.gameObject);
		}

		[Fact]
		public void OneEdgeAnchorsRepeatedCreationAndNoAnchors()
		{
			CameraAnchorManager.Instance.Dispose();
			Assert.Equal(Vector3.zero, CameraAnchorManager.Instance.GetAnchorPosition(AnchorHelperEnum.TOP_LEFT));
			Camera cam = MakeCamera();
			float half = 200f * Screen.width / Screen.height;
			CameraAnchorManager.Instance.CreateAnchors(cam);
			CameraAnchorManager.Instance.CreateAnchors(cam);
			Fw2.Frames(1);
			Fw2.Near(new Vector3(100f - half, -150f, 0f), CameraAnchorManager.Instance.GetAnchorPosition(AnchorHelperEnum.BOTTOM_LEFT));
			AnchorHelper left = Helper(AnchorHelperEnum.ONLY_LEFT), right = Helper(AnchorHelperEnum.ONLY_RIGHT);
			AnchorHelper top = Helper(AnchorHelperEnum.ONLY_TOP), bottom = Helper(AnchorHelperEnum.ONLY_BOTTOM);
			Fw2.Near(new Vector3(100f - half, 6f, 7f), left.transform.position);
			Fw2.Near(new Vector3(100f + half, 6f, 7f), right.transform.position);
			Fw2.Near(new Vector3(5f, 250f, 7f), top.transform.position);
			Fw2.Near(new Vector3(5f, -150f, 7f), bottom.transform.position);
			Assert.Equal(9, GameObject.Find("[Camera Anchor Manager]").transform.childCount);
			CameraAnchorManager.Instance.Dispose();
			Fw2.Kill(cam.gameObject, left.gameObject, right.gameObject, top.gameObject, bottom.gameObject);
		}
	}
}
