/*
 * Plays one clip on its own AudioSource, either at once or after a delay scheduled with
 * UpdateUtil, and destroys the source's object on dispose. While a delayed start is pending, its
 * nonzero call id makes IsPlaying true, so AudioManager keeps the element instead of disposing it
 * as finished.
 */
using UnityEngine;
using Altetia.Core;
using Altetia.Util;

namespace Altetia.Audio
{
	/// <summary>
	/// One clip playing on its own AudioSource, started by AudioManager.Play.
	/// </summary>
	public class AudioElement : KAbstractDisposable
	{
		internal readonly AudioSource Source;
		internal readonly int Group;
		private uint m_DelayCallID;

		internal AudioElement(AudioSource _source, int _group, float _delay)
		{
			Source = _source;
			Group = _group;

			if (_delay > 0.0f)
			{
				m_DelayCallID = UpdateUtil.CallLaterSeconds(_delay, HandleOnDelayComplete);
			}
			else
			{
				Source.Play();
			}
		}

		public float Volume
		{
			get { return Source.volume; }
			set { Source.volume = value; }
		}

		internal bool IsPlaying
		{
			get { return m_DelayCallID != 0 || Source.isPlaying; }
		}

		public void Stop()
		{
			UpdateUtil.CancelCall(m_DelayCallID);
			// Clearing the id lets IsPlaying turn false once the source has stopped.
			m_DelayCallID = 0;
			Source.Stop();
		}

		private void HandleOnDelayComplete()
		{
			m_DelayCallID = 0;
			Source.Play();
		}

		protected override void DisposeManaged()
		{
			Stop();
			Object.Destroy(Source.gameObject);

			base.DisposeManaged();
		}
	}
}
