// Stand-in for FingerGestures: the tap, swipe, pinch and drag recognisers.
using System.Collections.Generic;
using UnityEngine;

// Touches that begin and end within MaxDuration and MaxMove.
public class TapRecognizer : GestureRecognizer<TapGesture>
{
	public float MaxDuration = 0.25f, MaxMove = 10f;

	protected override void OnSessionEnd(float duration)
	{
		if (duration > MaxDuration) return;
		foreach (FingerGestures.Finger f in session)
			if (Vector2.Distance(f.StartPosition, f.Position) > MaxMove) return;
		Raise(new TapGesture(), session[0].StartPosition, session);
	}
}

// Touches that end after moving at least MinDistance, within MaxDuration, mainly along one axis.
public class SwipeRecognizer : GestureRecognizer<SwipeGesture>
{
	public float MinDistance = 50f, MaxDuration = 1f, MaxDeviation = 0.5f;

	protected override void OnSessionEnd(float duration)
	{
		FingerGestures.Finger f = session[0];
		Vector2 move = f.Position - f.StartPosition;
		float ax = Mathf.Abs(move.x), ay = Mathf.Abs(move.y);
		if (duration > MaxDuration || move.magnitude < MinDistance || Mathf.Min(ax, ay) > Mathf.Max(ax, ay) * MaxDeviation) return;
		SwipeGesture g = new SwipeGesture { Move = move };
		if (ax >= ay) g.Direction = move.x > 0f ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		else g.Direction = move.y > 0f ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		Raise(g, f.StartPosition, session);
	}
}

// Two fingers whose distance changes: raised each frame with the change.
public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
	protected override void OnFrame(List<FingerGestures.Finger> lifted)
	{
		if (down.Count != 2) return;
		FingerGestures.Finger a = down[0], b = down[1];
		float delta = Vector2.Distance(a.Position, b.Position) - Vector2.Distance(a.PreviousPosition, b.PreviousPosition);
		if (Mathf.Abs(delta) > 0.0001f) Raise(new PinchGesture { Delta = delta }, (a.Position + b.Position) * 0.5f, down);
	}
}

// One finger moving, once it has left MinDistance around its start: raised each frame it moves.
public class DragRecognizer : GestureRecognizer<DragGesture>
{
	public float MinDistance = 10f;
	bool dragging;

	protected override void OnFrame(List<FingerGestures.Finger> lifted)
	{
		if (down.Count != 1) { dragging = false; return; }
		FingerGestures.Finger f = down[0];
		if (!dragging) dragging = Vector2.Distance(f.StartPosition, f.Position) >= MinDistance;
		Vector2 delta = f.Position - f.PreviousPosition;
		if (dragging && delta != Vector2.zero) Raise(new DragGesture { DeltaMove = delta }, f.Position, down);
		if (lifted.Count > 0) dragging = false;
	}
}
