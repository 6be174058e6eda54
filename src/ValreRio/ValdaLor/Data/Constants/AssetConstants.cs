/*
 * Holds the string names of the app's views, scenes, modals, HUDs, UI libraries and one jewel
 * asset, grouped by prefix. Being const, each value is compiled into the code that uses it, so
 * changing one means rebuilding those callers.
 */
using UnityEngine;

namespace ValreRio.ValdaLor.Data.Constants{
	public static class AssetConstants {

		/// <summary>
		/// View names; the splash screen has a separate Android variant.
		/// </summary>
		public const string VIEW_MAIN						= "MainView";
		public const string VIEW_DOWNLOAD					= "DownloadView";
		public const string VIEW_PARENT						= "ParentView";
		public const string VIEW_INSTRUCTIONS				= "InstructionsView";
		public const string VIEW_ANDROID_SPLASH				= "SplashViewAndroid";
		public const string VIEW_SPLASH						= "SplashView";

		/// <summary>
		/// Unlike the other names, this one is in upper case with underscores.
		/// </summary>
		public const string SCENE_RACE_GAME					= "RACE_GAME_SCENE";

		/// <summary>
		/// The three AR help modals are stored under keys that differ from their asset names.
		/// </summary>
		public const string MODAL_PARENTS_CLOUD				= "ParentsSwipeModal";
		public const string MODAL_OWN_BOOK					= "OwnBookModal";
		public const string MODAL_IAP						= "IAPModal";
		public const string MODAL_ENTER_CODE				= "EnterCodeModal";
		public const string MODAL_HELP_AR					= "HelpARModal";
		public const string MODAL_KATSUMA_AR				= "KatsumaHelpModal";
		public const string MODAL_KART_AR					= "KartHelpModal";
		public const string MODAL_BLINGO_AR					= "BlingoHelpModal";
		public const string MODAL_PLAY_AGAIN				= "PlayAgainModal";

		/// <summary>
		/// Despite the ERROR prefix, this entry names the success modal.
		/// </summary>
		public const string ERROR_SUCCESS					= "SuccessModal";
		public const string ERROR_FAIL						= "ErrorModal";

		public const string UI_DEFAULT						= "DefaultHUD";
		public const string UI_GAME							= "GameUI";
		public const string UI_KART							= "KartsUI";
		public const string LIBRARY_UI						= "LibraryUI";
		/// <summary>
		/// These names must match the asset names character for character, spelling included.
		/// </summary>
		public const string LIBRARY_BACKGROUND_UI			= "LibraryBackroundUIAssets";
		public const string LIBRARY_CAMERA_UI				= "LibraryCameraUIAssets";
		public const string LIBRARY_COMMON_UI				= "LibraryCommonUIAssets";
		public const string LIBRARY_MAINMENU_UI				= "LibraryMainMenuUIAssets";
		public const string LIBRARY_IAP_UI					= "LibraryIAPUIAssets";
		public const string LIBRARY_INSTRUCTION_UI			= "LibraryInstructionsUIAssets";
		public const string LIBRARY_SPLASH_UI				= "LibrarySplashAssets";
		public const string LIBRARY_DOWNLOAD_UI				= "LibraryDownloadUIAssets";
		
		/// <summary>
		/// Stands alone, outside the prefixed groups.
		/// </summary>
		public const string JEWEL							= "Jewel";


	}
}
