/*
 * Pairs each UI layer name with a depth value; the main manager key is separate. The depths fall
 * from 0 for views down to -50 for errors.
 */
namespace ValreRio.ValdaLor.Data.Content{
	public static class UIConstants {

		public const string UI_MANAGER_MAIN = "MAIN";

			//VIEW LAYER
			public const string LAYER_VIEW = "VIEW";
			/// <summary>
			/// The depth order is view 0, modal -10, upper modal -15, HUD -20, upper HUD -25,
			/// prompt -30, tutorial -40 and error -50.
			/// </summary>
			public const float DEPTH_VIEW = 0;

			//MODAL LAYER
			public const string LAYER_MODAL = "MODAL";
			public const float DEPTH_MODAL = -10;

			//UPPER_MODAL
			public const string LAYER_UPPER_MODAL = "UPPER_MODAL";
			public const float DEPTH_UPPER_MODAL = -15;

			//HUD LAYER
			public const string LAYER_HUD = "HUD";
			public const float DEPTH_HUD = -20;

			//UPPER_HUD LAYER
			public const string LAYER_UPPER_HUD = "UPPER_HUD";
			public const float DEPTH_UPPER_HUD = -25;

			//PROMPT LAYER
			public const string LAYER_PROMPT = "PROMPT";
			public const float DEPTH_PROMPT = -30;

			//TUTORIAL LAYER
			public const string LAYER_TUTORIAL = "TUTORIAL";
			public const float DEPTH_TUTORIAL = -40;

			//ERROR LAYER
			public const string LAYER_ERROR = "ERROR";
			public const float DEPTH_ERROR = -50;
	}
}
