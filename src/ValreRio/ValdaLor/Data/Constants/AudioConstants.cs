/*
 * Holds the loop sentinel, the negative ids of the audio groups, and the name of the main music
 * track.
 */
using UnityEngine;

namespace ValreRio.ValdaLor.Data.Constants{
	public static class AudioConstants {
		
		/// <summary>
		/// Minus one stands for endless looping.
		/// </summary>
		public const int INFINITE_LOOPS			= -1;
		
		public const int GROUP_VOICE			= -3;
		public const int GROUP_MUSIC			= -2;
		public const int GROUP_SFX				= -1;

		/** Track Names **/
		public const string MUSIC_MAIN			= "007Brief";		
	
	}
}	
