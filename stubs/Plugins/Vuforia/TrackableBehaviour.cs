// Stand-in for Vuforia: a tracked target and its event handlers; VuforiaDevice says what the camera sees.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

	public string TrackableName;

	private readonly List<ITrackableEventHandler> m_Handlers = new List<ITrackableEventHandler>();

	public Status CurrentStatus { get; private set; }

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		if (!m_Handlers.Contains(handler)) m_Handlers.Add(handler);
	}

	// A target switched on after the device was told about its marker catches up on its first frame.
	protected void Update()
	{
		Status seen;
		if (VuforiaDevice.TryGetStatus(TrackableName, out seen)) SetStatus(seen);
	}

	internal void SetStatus(Status status)
	{
		Status previous = CurrentStatus;
		if (previous == status) return;
		CurrentStatus = status;
		foreach (ITrackableEventHandler handler in m_Handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
	}
}
