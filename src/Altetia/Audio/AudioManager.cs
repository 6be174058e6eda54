using UnityEngine;
using System.Collections.Generic;
using Altetia.Asset;
using Altetia.Core;

namespace Altetia.Audio
{
	/// <summary>
	/// Plays clips in numbered groups, each on its own AudioSource, and mutes groups. Group -1 in
	/// SetGroupIsMuted means every group; clips started later in a muted group start muted.
	/// </summary>
	public class AudioManager : KMonoBehaviour
	{
		private List<AudioElement> m_Elements = new List<AudioElement>();
		private HashSet<int> m_MutedGroups = new HashSet<int>();
		private bool m_IsAllMuted;

		public static AudioManager Create()
		{
			GameObject go = new GameObject();
			go.name = "[Audio Manager]";
			DontDestroyOnLoad(go);

			return go.AddComponent<AudioManager>();
		}

		/// <summary>
		/// Loops below 0 repeat without end, 0 plays once. The element's object sits under the
		/// parent, or under the manager when none is given.
		/// </summary>
		public AudioElement Play(AudioClip _clip, int _group, int _loops, float _delay = 0.0f, Transform _parent = null)
		{
			// Elements that have finished are let go first.
			m_Elements.RemoveAll(IsFinished);

			GameObject go = new GameObject();
			go.name = "[Audio Element] - " + _group;
			go.transform.parent = _parent == null ? CachedTransform : _parent;

			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = _clip;
			source.loop = _loops < 0;
			source.mute = IsMuted(_group);

			AudioElement element = new AudioElement(source, _group, _delay);
			m_Elements.Add(element);

			return element;
		}

		/// <summary>
		/// The key is an asset key of the AssetManager lookup.
		/// </summary>
		public AudioElement Play(string _key, int _group, int _loops, float _delay, Transform _parent)
		{
			return Play(AssetManager.Instance.GetManagedAsset<AudioClip>(_key), _group, _loops, _delay, _parent);
		}

		public void SetGroupIsMuted(int _group, bool _muted)
		{
			if (_group == -1)
			{
				m_IsAllMuted = _muted;
				m_MutedGroups.Clear();
			}
			else if (_muted)
			{
				m_MutedGroups.Add(_group);
			}
			else
			{
				m_MutedGroups.Remove(_group);
			}

			foreach (AudioElement element in m_Elements)
			{
				element.Source.mute = IsMuted(element.Group);
			}
		}

		private bool IsMuted(int _group)
		{
			return m_IsAllMuted || m_MutedGroups.Contains(_group);
		}

		private static bool IsFinished(AudioElement _element)
		{
			if (_element.IsPlaying)
			{
				return false;
			}
			_element.Dispose();
			return true;
		}
	}
}
