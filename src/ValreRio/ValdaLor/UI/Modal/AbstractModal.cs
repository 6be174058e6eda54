/*
 * Provides the shared show and hide animation for modals. PlayIn stretches a dim overlay over the
 * screen and fades it in, then drops the window in from one screen height above after a 0.5 s
 * delay. PlayInComplete fires from that window tween, and only then are subclass listeners
 * attached. PlayOut removes them first, so input is live only while the window is fully shown.
 * Subclasses hook input through the virtual AddListeners and RemoveListeners.
 */
using UnityEngine;


using Altetia.UI;
using Altetia.UIControl;
using Altetia.UIControl.Button;
using Altetia.Util;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;

namespace ValreRio.ValdaLor.UI.Modal
{
	public class AbstractModal : AbstractUI
	{
		//elements
		[SerializeField] private tk2dSprite wndSprite;
		[SerializeField] protected tk2dSlicedSprite overlay;
		
		public override void Init ()
		{
			base.Init ();
		}
		
		public override void PlayIn ()
		{
			if (overlay != null) {
				
				// Sizes the overlay from the current screen extents, scaled by the asset
				// multiplier, so it covers the whole view.
				overlay.dimensions = new Vector2(
					tk2dCamera.Instance.ScreenExtents.width * 110f * AssetUtil.ASSET_MULTIPLIER, 
					tk2dCamera.Instance.ScreenExtents.height * 110f * AssetUtil.ASSET_MULTIPLIER);
				
				// HOTween.From starts at the given value and ends at the current one, so this
				// fades the overlay in from alpha 0 over 1 s.
				HOTween.From(overlay, 1, new TweenParms().Prop ("color", new Color (overlay.color.r, overlay.color.g, overlay.color.b, 0)));
			}
			if (wndSprite != null) {
				// The window starts one screen height above its resting position and eases back
				// down, with EaseOutBack overshooting slightly.
				Vector3 endPos = wndSprite.transform.position;
				endPos.y += tk2dCamera.Instance.ScreenExtents.height;
				HOTween.From (wndSprite.transform, 1.5f, 
					new TweenParms().Prop ("position", new PlugVector3(endPos)).Ease (EaseType.EaseOutBack).OnComplete (PlayInComplete).Delay (0.5f));
			}
		}
		
		public override void PlayInComplete ()
		{
			base.PlayInComplete ();
			
			AddListeners ();
		}
		
		public override void PlayOut ()
		{
			RemoveListeners ();
			
			if (overlay != null) {
				HOTween.To (overlay, 1, new TweenParms ().Prop ("color", new Color (overlay.color.r, overlay.color.g, overlay.color.b, 0)));
			}
			
			if (wndSprite != null) {
				Vector3 endPos = wndSprite.transform.position;
				// The reverse move: one screen height down with EaseInBack, calling
				// PlayOutComplete when done. The overlay fades to alpha 0 meanwhile.
				endPos.y -= tk2dCamera.Instance.ScreenExtents.height;
				HOTween.To (wndSprite.transform, 1.5f, 
							new TweenParms ().Prop ("position", new PlugVector3 (endPos)).Ease(EaseType.EaseInBack).OnComplete (PlayOutComplete));
			}
		}
		
		public override void PlayOutComplete ()
		{
			base.PlayOutComplete ();
		}
		
		protected virtual void AddListeners ()
		{
			Debug.Log ("AbstractModal::AddListeners()");
		}
		
		protected virtual void RemoveListeners ()
		{
			Debug.Log ("AbstractModal::RemoveListeners()");
		}
		
		protected override void DisposeManaged ()
		{
			base.DisposeManaged ();

			RemoveListeners ();
			
			// Tweens are killed before their targets are destroyed.
			HOTween.Kill(overlay);
			if (wndSprite != null)
				HOTween.Kill(wndSprite.transform);
				
			GameObject.Destroy (wndSprite);
			GameObject.Destroy (overlay);

			wndSprite = null;
			overlay = null;
		}
	}
}
