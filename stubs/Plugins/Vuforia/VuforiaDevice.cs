// Stand-in for the Vuforia AR device: a blank camera frame, and what the host says the camera sees of each target.
using System.Collections.Generic;
using UnityEngine;

public static class VuforiaDevice
{
	public const int FrameWidth = 640;
	public const int FrameHeight = 480;

	private static Texture2D s_Frame;
	private static readonly Dictionary<string, TrackableBehaviour.Status> s_Status = new Dictionary<string, TrackableBehaviour.Status>();
	private static readonly Dictionary<string, Rect> s_Markers = new Dictionary<string, Rect>();

	public static Texture2D Frame
	{
		get
		{
			if (s_Frame == null) s_Frame = new Texture2D(FrameWidth, FrameHeight);
			return s_Frame;
		}
	}

	// Where the target's marker lies in the frame, in pixels; a centred half-size rect until the host moves it.
	public static Rect MarkerRect(string trackableName)
	{
		Rect rect;
		return s_Markers.TryGetValue(trackableName ?? "", out rect) ? rect : new Rect(FrameWidth / 4, FrameHeight / 4, FrameWidth / 2, FrameHeight / 2);
	}

	public static bool TryGetStatus(string trackableName, out TrackableBehaviour.Status status)
	{
		return s_Status.TryGetValue(trackableName ?? "", out status);
	}

	// The camera now sees the target with this status; not fully in view moves its marker across the frame's right edge.
	// Live targets of that name change at once (returns whether there were any); others catch up when they next update.
	public static bool SetTarget(string trackableName, TrackableBehaviour.Status status, bool fullyInView)
	{
		Rect rect = MarkerRect(null);
		if (!fullyInView) rect.x = FrameWidth - rect.width / 2;
		s_Markers[trackableName] = rect;
		s_Status[trackableName] = status;
		bool found = false;
		foreach (TrackableBehaviour target in Object.FindObjectsOfType<TrackableBehaviour>())
		{
			if (target.TrackableName != trackableName) continue;
			found = true;
			target.SetStatus(status);
		}
		return found;
	}
}
