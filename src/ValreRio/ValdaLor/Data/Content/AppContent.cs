/*
 * Global static slots that share the build number, the 2D UI camera and the UI, locale, audio and
 * interaction managers. Each field stays null until something assigns it.
 */
using Altetia.Audio;
using Altetia.Interaction;
using Altetia.Locale;
using Altetia.UI;

namespace ValreRio.ValdaLor.Data.Content{
	public static class AppContent {
		public static string BUILD_NUMBER;

		public static tk2dCamera CAMERA_2D_UI;		
		
		public static UIManager UI_MANAGER;

		public static LocaleManager LOCALE_MANAGER;

		public static AudioManager AUDIO_MANAGER;
		public static InteractionManager INTERACTION_MANAGER;
	}
}
