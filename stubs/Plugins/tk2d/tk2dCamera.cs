// Stand-in for 2D Toolkit: the pixel-perfect UI camera and camera anchors (one world unit is one pixel).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera instance;

	public static tk2dCamera Instance { get { return instance; } }

	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }

	// The visible area in world units, centred on the camera.
	public Rect ScreenExtents { get { return Extents(ScreenCamera); } }

	public void Awake()
	{
		if (instance == null) instance = this;
		Camera cam = ScreenCamera;
		if (cam == null) cam = gameObject.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2f;
	}

	internal static Rect Extents(Camera cam)
	{
		float h = cam.orthographic ? cam.orthographicSize * 2f : Screen.height;
		float w = Screen.height > 0 ? h * Screen.width / Screen.height : Screen.width;
		Vector3 p = cam.transform.position;
		return new Rect(p.x - w / 2f, p.y - h / 2f, w, h);
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
	public Camera AnchorCamera;

	public void Start() { Place(); }

	public void LateUpdate() { Place(); }

	// Moves the object to the anchor's corner or edge of the camera's view, keeping its z.
	void Place()
	{
		Camera cam = AnchorCamera;
		if (cam == null && tk2dCamera.Instance != null) cam = tk2dCamera.Instance.ScreenCamera;
		if (cam == null) return;
		Rect r = tk2dCamera.Extents(cam);
		int i = (int)AnchorPoint;
		Vector3 p = transform.position;
		p.x = r.x + r.width * (i % 3) / 2f;
		p.y = r.y + r.height * (i / 3) / 2f;
		transform.position = p;
	}
}
