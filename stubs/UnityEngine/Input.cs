// Stand-in for the Unity engine: Input (touches set by the host; the mouse follows the first touch).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static Touch[] s_Set, s_Touches = new Touch[0];
		static bool s_Held, s_Down, s_Up;
		static Vector3 s_Mouse;

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Vector3 mousePosition { get { return s_Mouse; } }
		/// <summary>
		/// Only button 0 ever reads as pressed, and only through the first touch; Unity also reads
		/// a real mouse and buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }

		internal static void Set(Touch[] touches) { s_Set = touches ?? new Touch[0]; }

		internal static void NextFrame()
		{
			if (s_Set != null)
			{
				s_Touches = s_Set;
				s_Set = null;
			}
			else
			{
				// Touches held over from the last frame: ended ones go, the rest stand still.
				List<Touch> kept = new List<Touch>();
				foreach (Touch t in s_Touches)
				{
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
					Touch s = t;
					s.phase = TouchPhase.Stationary;
					s.deltaPosition = Vector2.zero;
					kept.Add(s);
				}
				s_Touches = kept.ToArray();
			}
			bool was = s_Held;
			bool has = s_Touches.Length > 0;
			TouchPhase phase = has ? s_Touches[0].phase : TouchPhase.Ended;
			s_Held = has && phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
			s_Down = (has && phase == TouchPhase.Began) || (s_Held && !was);
			s_Up = (has && !s_Held) || (was && !s_Held);
			if (has) s_Mouse = s_Touches[0].position;
		}
	}
}
