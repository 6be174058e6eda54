/*
 * Holds the tag for the 2D UI camera and two UI layer names.
 */
using UnityEngine;

namespace ValreRio.ValdaLor.Data.Constants{
	public static class LayerTagConstants{

		public const string TAG_CAMERA_2D_UI	= "Camera2DUI";

		public const string LAYER_UI_DISPLAY	= "UIDisplay";
		public const string LAYER_UI_INPUT		= "UIInput";
	}
}
