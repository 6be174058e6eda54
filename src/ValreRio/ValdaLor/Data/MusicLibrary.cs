/*
 * Holds the game's audio clips and plays them through the app's audio manager. It tracks one
 * looping music track and one looping sound effect, so a clip that is already playing is not
 * restarted. Awake stores the instance that other code reaches as MusicLibrary.instance, and the
 * playback methods work on that instance's state. One-shot and jewel sounds are skipped while
 * AppData.IS_MUTED is set. Jewel pickups step through jewelsAudio and return to the first clip
 * after a second without a pickup.
 */
using UnityEngine;
using Altetia.UI;
using Altetia.Asset;
using Altetia.Audio;
using Altetia.Util;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data.Constants;

namespace ValreRio.ValdaLor.Data
{
	public class MusicLibrary : MonoBehaviour
	{
		#region static
		public static MusicLibrary instance;
		
		public AudioClip music_BG;
		public AudioClip music_Blingo;
		public AudioClip music_Katsuma;
		public AudioClip music_Karts;
		public AudioClip uiBtnPressed;
		public AudioClip uiMusicToggleOn;
		public AudioClip uiMusicToggleOff;
		
		public AudioClip[] jewelsAudio;
		#endregion
		#region Private Variables
		int currentJewelAudio;
		AudioClip activeClip = null;
		AudioClip activeLoopedSFXClip = null;
		AudioElement element;
		AudioElement elementLoopedSFX;
		uint jewelSfxId;
		#endregion
		#region Unity Methods
		void Awake()
		{
			instance = this;
			currentJewelAudio = 0;
		}
		#endregion
		#region Public methods
		public void Play( AudioClip c )
		{
			// Requesting the clip already playing does nothing; a different clip first stops the
			// current one.
			if( c != null && c != instance.activeClip )
			{
				StopCurrent();
				instance.element = AppContent.AUDIO_MANAGER.Play( c, -1, AudioConstants.INFINITE_LOOPS );
				instance.activeClip = c;
			}
		}
		
		public void PlayLoopedSFX( AudioClip c )
		{
			if( AppData.IS_MUTED )
			{
				StopCurrentLoopedSFX();
				return;
			}
			
			// Same rule as Play, for the separate looped-effect slot.
			if( c != null && c != instance.activeLoopedSFXClip )
			{
				StopCurrentLoopedSFX();
				instance.elementLoopedSFX = AppContent.AUDIO_MANAGER.Play( c, 2, AudioConstants.INFINITE_LOOPS );
				instance.activeLoopedSFXClip = c;
			}
		}
		
		public void PlaySFX( AudioClip sfx )
		{
			if( AppData.IS_MUTED )
			{
				return;
			}
			
			AppContent.AUDIO_MANAGER.Play( sfx, 1, 0 );
		}
		
		public void PlayJewelSFX()
		{
			if( AppData.IS_MUTED )
			{
				return;
			}
			
			// Each pickup cancels and reschedules the reset, so the index returns to 0 only after
			// one quiet second.
			UpdateUtil.CancelCall(jewelSfxId);
			jewelSfxId = UpdateUtil.CallLaterSeconds(1, 	delegate
														{
															currentJewelAudio = 0;
														});
			
			
			// The index stops at the last clip; with three clips, rapid pickups play 0, 1, 2, 2,
			// 2.
			if(currentJewelAudio == jewelsAudio.Length)
			{
				currentJewelAudio = jewelsAudio.Length-1;
			}
			PlaySFX(jewelsAudio[currentJewelAudio++]);
		}
		
		public void StopCurrent()
		{
			if( instance.element != null )
			{
				instance.element.Stop();
			}
			// Cleared even when there is no element, so the next Play of the same clip starts it
			// again.
			instance.activeClip = null;
		}
		
		public void StopCurrentLoopedSFX()
		{
			if( instance.elementLoopedSFX != null )
			{
				instance.elementLoopedSFX.Stop();
			}
			instance.activeLoopedSFXClip = null;
		}
		#endregion
	}
}
