// Stand-in for FingerGestures: gestures and the shared finger tracking over the engine's touches.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public class Finger
	{
		public int Index;
		public Vector2 StartPosition, Position, PreviousPosition;
	}
}

public class Gesture
{
	public Vector2 Position;
	public List<FingerGestures.Finger> Fingers = new List<FingerGestures.Finger>();
}

public class TapGesture : Gesture { }

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction;
	public Vector2 Move;
}

public class PinchGesture : Gesture
{
	public float Delta;
}

public class DragGesture : Gesture
{
	public Vector2 DeltaMove;
}

public delegate void GestureEventHandler<T>(T gesture) where T : Gesture;

// Polls Input each frame. A session lasts from the first finger down until the last one is up.
public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture
{
	public event GestureEventHandler<T> OnGesture;

	protected readonly List<FingerGestures.Finger> down = new List<FingerGestures.Finger>();
	protected readonly List<FingerGestures.Finger> session = new List<FingerGestures.Finger>();
	protected float sessionStart;

	public void Update()
	{
		List<FingerGestures.Finger> seen = new List<FingerGestures.Finger>();
		foreach (FingerGestures.Finger f in down) f.PreviousPosition = f.Position;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			bool ending = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
			FingerGestures.Finger f = down.Find(x => x.Index == t.fingerId);
			if (f == null)
			{
				if (ending) continue;
				if (down.Count == 0) { session.Clear(); sessionStart = Time.time; }
				f = new FingerGestures.Finger { Index = t.fingerId, StartPosition = t.position, PreviousPosition = t.position };
				down.Add(f);
				session.Add(f);
			}
			f.Position = t.position;
			if (!ending) seen.Add(f);
		}
		List<FingerGestures.Finger> lifted = down.FindAll(f => !seen.Contains(f));
		OnFrame(lifted);
		foreach (FingerGestures.Finger f in lifted) down.Remove(f);
		if (lifted.Count > 0 && down.Count == 0) OnSessionEnd(Time.time - sessionStart);
	}

	// Called every frame with the fingers still counted as down (the lifted ones among them).
	protected virtual void OnFrame(List<FingerGestures.Finger> lifted) { }

	protected virtual void OnSessionEnd(float duration) { }

	protected void Raise(T gesture, Vector2 position, List<FingerGestures.Finger> fingers)
	{
		gesture.Position = position;
		gesture.Fingers = new List<FingerGestures.Finger>(fingers);
		if (OnGesture != null) OnGesture(gesture);
	}
}
