// Stand-in for the Unity engine: Animation and AnimationClip (a clip plays for its length, nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		private readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		private AnimationClip m_Playing;
		private float m_StartTime;

		public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }

		public AnimationClip GetClip(string name)
		{
			AnimationClip c;
			if (m_Clips.TryGetValue(name, out c)) return c;
			return clip != null && clip.name == name ? clip : null;
		}

		public bool Play() { return clip != null && Start(clip); }

		public bool Play(string animation)
		{
			AnimationClip c = GetClip(animation);
			if (c == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			return Start(c);
		}

		private bool Start(AnimationClip c) { m_Playing = c; m_StartTime = Time.time; return true; }

		public void Stop() { m_Playing = null; }

		/// <summary>
		/// isPlaying turns false once the clip's length has passed, even for a looping clip, unlike
		/// Unity, where a looping state keeps playing.
		/// </summary>
		public bool isPlaying { get { return m_Playing != null && Time.time - m_StartTime < m_Playing.length; } }

		public bool IsPlaying(string name) { return isPlaying && GetClip(name) == m_Playing; }
	}
}
