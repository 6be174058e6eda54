/*
 * Shows a logo over a backing sized to the screen on Android. The logo fades to transparent after
 * a delay, then the splash view is shown. Disposal kills the fade so its callback cannot run
 * afterward, then destroys both sprites.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using Altetia.Interaction;
using Altetia.UI;
using Altetia.Util;

using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.UI.Views
{
	[UILayer(UIConstants.LAYER_VIEW)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_COMMON_UI)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_SPLASH_UI)]
	public class AndroidSplashView : AbstractUI
	{		
		[SerializeField]
		private tk2dSprite logo;
		
		[SerializeField]
		private float switchToMenuTime;
		
		[SerializeField]
		protected tk2dSlicedSprite backing;
		
		#region Common
		public override void Init()
		{
			base.Init();
			
			// The backing size scales with the screen extents. For example, a height of 3 with a
			// multiplier of 1 gives 330.
			this.backing.dimensions = new Vector2(tk2dCamera.Instance.ScreenExtents.width * 110.0f * Altetia.Util.AssetUtil.ASSET_MULTIPLIER,
													tk2dCamera.Instance.ScreenExtents.height * 110.0f  * Altetia.Util.AssetUtil.ASSET_MULTIPLIER);
			
			// The fade starts only after switchToMenuTime seconds and lasts 0.5 seconds. With a
			// delay of 2, SplashView is shown about 2.5 seconds after Init.
			HOTween.To(this.logo, 0.5f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).OnComplete(delegate()
			{
				AppContent.UI_MANAGER.Show<SplashView>(UIFactory.Create<SplashView>("SplashView"), true);
				
			}).Delay(this.switchToMenuTime));
		}
		
		protected override void DisposeManaged ()
		{
			base.DisposeManaged ();
			
			// Killing the tween before destroying the logo keeps the delayed callback from showing
			// SplashView after this view is disposed.
			HOTween.Kill(this.logo);
			GameObject.Destroy(this.logo);
			GameObject.Destroy(this.backing);
			
			this.logo = null;
			this.backing = null;
		}
		#endregion Common
	}
}
