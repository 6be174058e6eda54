/*
 * Shows the startup splash: stretches the backing to the screen, fades the logo in, holds, fades
 * it out and then opens the main menu.
 */
#region

using Altetia.UI;
using Altetia.Util;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Utils;

#endregion

namespace ValreRio.ValdaLor.UI.Views
{
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibrarySplashAssets")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	
	public class SplashView : AbstractUI
	{
		[SerializeField] tk2dSprite logo;
		[SerializeField] private float switchToMenuTime;
		[SerializeField] protected tk2dSlicedSprite backing;
		
		public override void Init()
		{
			base.Init();
			// Size is the screen extents scaled by 110 and the asset multiplier; a 10 by 6 extent
			// with multiplier 1 gives 1100 by 660.
			backing.dimensions = new Vector2((tk2dCamera.Instance.ScreenExtents.width * 110) * AssetUtil.ASSET_MULTIPLIER, (tk2dCamera.Instance.ScreenExtents.height * 110) * AssetUtil.ASSET_MULTIPLIER);
		
			// From animates from transparent to the logo's set colour over half a second; its
			// completion starts the fade-out, which waits switchToMenuTime seconds before running.
			HOTween.From(logo, 0.5f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).OnComplete (()=>
			{HOTween.To (logo, 0.5f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).OnComplete(
				()=>{                   
	                  AppContent.UI_MANAGER.Show (UIFactory.Create<MainView>("MainView"), true);
                      
                    AppContent.CAMERA_2D_UI.camera.clearFlags = CameraClearFlags.Depth;
				}).Delay(switchToMenuTime));
			}));
           
        }

		protected override void DisposeManaged()
		{
			base.DisposeManaged();
			
			// Logo tweens are killed before the logo is destroyed so their completion callbacks
			// cannot open the menu after disposal.
			HOTween.Kill(logo);
			
			UnityEngine.Object.Destroy(logo);

            UnityEngine.Object.Destroy(backing);

            logo = null;
            backing = null;
        }
		
	}
}
