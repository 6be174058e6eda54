/*
 * Tests CameraAnchorManager's anchors for an orthographic camera, and AnchorHelper objects that
 * move onto those anchors when they are activated. Anchors resets the singleton with Dispose,
 * builds the camera, creates the anchors and steps one frame before use. Each test disposes the
 * manager again and kills its objects, because the manager is shared static state.
 */
using Altetia.Data.Enums;
using Altetia.Display;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class CameraAnchorTests
	{
		static Transform Helper(AnchorHelperEnum anchor)
		{
			GameObject go = new GameObject("TestAnchored");
			// The helper is inactive while its anchor is set, so it reads the anchor when
			// activated. Its start position (5, 6, 7) shows which axes the anchor replaces.
			go.SetActive(false);
			go.transform.position = new Vector3(5f, 6f, 7f);
			go.AddComponent<AnchorHelper>().Anchor = anchor;
			go.SetActive(true);
			return go.transform;
		}

		// A fresh manager on a camera at (100, 50) seeing 400 units high: edges at y -150 and 250, x 100 -/+ half.
		static Camera Anchors(out float half)
		{
			CameraAnchorManager.Instance.Dispose();
			Camera cam = new GameObject("TestAnchorCam").AddComponent<Camera>();
			cam.transform.position = new Vector3(100f, 50f, -10f);
			cam.orthographic = true;
			cam.orthographicSize = 200f;
			// Half the visible width follows the screen aspect: at 800 by 600 it is 200 * 800 /
			// 600 = 266.67, which puts the right edge at x 366.67.
			half = 200f * Screen.width / Screen.height;
			CameraAnchorManager.Instance.CreateAnchors(cam);
			FrameworkRig.Step(1);
			return cam;
		}

		[Fact]
		public void HelperSnapsToItsCameraCorner()
		{
			Camera cam = Anchors(out float half);
			Transform corner = Helper(AnchorHelperEnum.TOP_RIGHT);
			// TOP_RIGHT takes both x and y from the corner, and the helper keeps its own z of 7.
			SceneRig.Near(new Vector3(100f + half, 250f, 7f), corner.position);
			CameraAnchorManager.Instance.Dispose();
			SceneRig.Kill(cam.gameObject, corner.gameObject);
		}

		[Fact]
		public void OneEdgeAnchorsRepeatedCreationAndNoAnchors()
		{
			CameraAnchorManager.Instance.Dispose();
			// With no anchors created, the manager gives the zero vector.
			Assert.Equal(Vector3.zero, CameraAnchorManager.Instance.GetAnchorPosition(AnchorHelperEnum.TOP_LEFT));
			Camera cam = Anchors(out float half);
			// A second CreateAnchors on the same camera still leaves 9 anchor children, so
			// creating anchors again does not add more.
			CameraAnchorManager.Instance.CreateAnchors(cam);
			FrameworkRig.Step(1);
			Assert.Equal(9, GameObject.Find("[Camera Anchor Manager]").transform.childCount);
			// Anchor positions have z 0, unlike helpers, which keep their own z.
			SceneRig.Near(new Vector3(100f - half, -150f, 0f), CameraAnchorManager.Instance.GetAnchorPosition(AnchorHelperEnum.BOTTOM_LEFT));
			Transform left = Helper(AnchorHelperEnum.ONLY_LEFT), right = Helper(AnchorHelperEnum.ONLY_RIGHT);
			Transform top = Helper(AnchorHelperEnum.ONLY_TOP), bottom = Helper(AnchorHelperEnum.ONLY_BOTTOM);
			// Edge-only anchors replace one axis: left and right set x and keep y at 6, while top
			// and bottom set y and keep x at 5.
			SceneRig.Near(new Vector3(100f - half, 6f, 7f), left.position);
			SceneRig.Near(new Vector3(100f + half, 6f, 7f), right.position);
			SceneRig.Near(new Vector3(5f, 250f, 7f), top.position);
			SceneRig.Near(new Vector3(5f, -150f, 7f), bottom.position);
			CameraAnchorManager.Instance.Dispose();
			SceneRig.Kill(cam.gameObject, left.gameObject, right.gameObject, top.gameObject, bottom.gameObject);
		}
	}
}
