/*
 * Checks MusicPlayer over an AudioManager and the library SceneRig loads. PlayTrack with a
 * positive fade starts at volume 0, raises it over the frames, and tells
 * OnActiveMusicFadeInComplete once at full volume. A negative fade starts at full volume and tells
 * at once.
 */
using Altetia.Audio;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class MusicPlayerTests
	{
		[Fact]
		public void TrackFadesInThenTellsListeners()
		{
			SceneRig.LoadLibrary();
			AudioManager audio = AudioManager.Create();
			MusicPlayer player = new MusicPlayer(audio, 3);
			int told = 0;
			player.OnActiveMusicFadeInComplete += (s, e) => told++;
			AudioElement track = player.PlayTrack("TestTrack", 1f);
			Assert.Equal(0f, track.Volume);
			FrameworkRig.Step(5);
			// Five frames of 0.1 s are half of the 1 s fade, so the volume is near 0.5; the eleven
			// frames in all pass the full second.
			Assert.InRange(track.Volume, 0.4f, 0.6f);
			Assert.Equal(0, told);
			FrameworkRig.Step(6);
			Assert.Equal(1f, track.Volume);
			Assert.Equal(1, told);
			player.Dispose();
			SceneRig.Kill(audio.gameObject);
		}

		[Fact]
		public void NoFadeTellsAtOnceAndANewTrackStopsTheOldWithItsFade()
		{
			SceneRig.LoadLibrary();
			AudioManager audio = AudioManager.Create();
			MusicPlayer player = new MusicPlayer(audio, 3);
			int told = 0;
			player.OnActiveMusicFadeInComplete += (s, e) => told++;
			AudioElement first = player.PlayTrack("TestTrack", 1f);
			// The library's track is silent (no clip file); give its source a clip so playing shows.
			AudioSource source = audio.GetComponentInChildren<AudioSource>();
			source.clip = AudioClip.Create("test", 44100, 1, 44100, false);
			Assert.True(source.isPlaying);
			FrameworkRig.Step(5);
			AudioElement second = player.PlayTrack("TestTrack", -1f);
			// Playing the second track stops the first one's source.
			Assert.False(source.isPlaying);
			Assert.NotSame(first, second);
			Assert.Equal(1f, second.Volume);
			// The first fade had only run 0.5 s, so this single call came from the no-fade track.
			Assert.Equal(1, told);
			FrameworkRig.Step(11);
			// The stopped first track's fade never tells, even after its second would have passed.
			Assert.Equal(1, told);
			player.Dispose();
			SceneRig.Kill(audio.gameObject);
		}
	}
}
