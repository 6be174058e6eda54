/*
 * Plays one music track at a time in a fixed audio group of the given AudioManager, and can fade
 * its volume in from silence with a HOTween tween. PlayTrack stops the current track before it
 * starts the next one. OnActiveMusicFadeInComplete is raised when the fade tween completes or,
 * when there is no fade, straight away inside PlayTrack. Disposing the player stops whatever track
 * is still active.
 */
using Holoville.HOTween;
using Altetia.Core;
using Altetia.Util;
using System;
using UnityEngine;

namespace Altetia.Audio
{
    public class MusicPlayer : KAbstractDisposable
    {
        private AudioElement m_ActiveTrack;
        private AudioManager m_AudioManager;
        private int          m_AudioGroup;

        public event EventHandler OnActiveMusicFadeInComplete;

        public MusicPlayer(AudioManager _audioManager, int _group)
        {
            m_AudioManager = _audioManager;
            m_AudioGroup   = _group;
        }

        public AudioElement PlayTrack(string _key, float _fadeInTime = 0.0f, EaseType _ease = EaseType.Linear)
        {
            // Only one track is active at a time, so the previous one is stopped, with its fade,
            // before a new one starts.
            if (m_ActiveTrack != null)
            {
                HOTween.Kill(m_ActiveTrack);
                m_ActiveTrack.Stop();
            }

            m_ActiveTrack = m_AudioManager.Play(_key, m_AudioGroup, -1, 0.0f, null);

            if (_fadeInTime > 0.0f)
            {
                m_ActiveTrack.Volume = 0.0f;
                // HOTween looks up the target member by the name "Volume", so renaming
                // AudioElement's Volume property breaks the fade without a compile error. Example:
                // with _fadeInTime 2 and Linear easing, Volume goes from 0 to 0.5 at one second
                // and reaches 1 at two.
                HOTween.To(m_ActiveTrack, _fadeInTime, new TweenParms()
                    .Prop("Volume", 1.0f)
                    .Ease(_ease)
                    .OnComplete(OnActiveMusicFadeIn));
            }
            else
            {
                // With no fade the event fires before PlayTrack returns, so listeners must be
                // attached before the call.
                EventUtil.NotifyEvent(OnActiveMusicFadeInComplete, this);
            }

            return m_ActiveTrack;
        }

        private void OnActiveMusicFadeIn()
        {
            EventUtil.NotifyEvent(OnActiveMusicFadeInComplete, this);
        }

        protected override void DisposeManaged()
        {
            // The looping track and its fade stop with the player.
            if (m_ActiveTrack != null)
            {
                HOTween.Kill(m_ActiveTrack);
                m_ActiveTrack.Stop();
            }

            base.DisposeManaged();
        }
    }
}
