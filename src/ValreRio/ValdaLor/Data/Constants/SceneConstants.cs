/*
 * Names of the preloader, main and reset scenes.
 */
namespace ValreRio.ValdaLor.Data.Constants {
	public static class SceneConstants {

		public const string SCENE_PRELOADER		= "PreloaderScene";
		public const string SCENE_MAIN			= "MainScene";
		public const string SCENE_RESET			= "ResetScene";
	}
}
