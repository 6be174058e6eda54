/*
 * Shows a full-screen help overlay with sprites and text for the AR game, and a tap dismisses it.
 * Play-in fades every element in from transparent over one second and raises the showing-help
 * event. The tap handler is attached only after that fade ends. A tap or the destruction of the
 * active game removes both subscriptions and clears the modal. Play-out fades everything back to
 * transparent, and its completion raises the dismiss-help event. Disposal kills any running tweens
 * before destroying the sprites and text.
 */
using UnityEngine;

using Altetia.UI;
using Altetia.Interaction;
using Altetia.Events;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using ValreRio.ValdaLor.Utils;
using ValreRio.ValdaLor.Data;

namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer(Data.Content.UIConstants.LAYER_TUTORIAL)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_CAMERA_UI)]
	public class GameHelpARModal : AbstractUI
	{
		[SerializeField]
		protected tk2dSlicedSprite overlay;
		
		[SerializeField]
		private tk2dSprite[] sprites;
		
		[SerializeField]
		private tk2dTextMesh text;
		
		#region Common
		public override void Init()
		{
			base.Init();
			
			// Subscribed here rather than in PlayIn, so the modal closes itself if the active game
			// is destroyed even while it is still fading in.
			AppData.OnDestroyActiveGame += HandleOnDestroyActiveGame;
		}
		
		public override void PlayIn()
		{			
			// Raised before any tween starts, so listeners learn of the help screen at the start
			// of the fade rather than at its end.
			AppData.DispatchOnShowingARHelp();
			
			float dur = 1.0f;
			
			// Sizes the overlay from the camera's screen extents so it covers the screen. For
			// example, a width of 4 with a multiplier of 2 gives 4 × 110 × 2 = 880.
			overlay.dimensions = new Vector2(tk2dCamera.Instance.ScreenExtents.width * 110.0f * Altetia.Util.AssetUtil.ASSET_MULTIPLIER,
													tk2dCamera.Instance.ScreenExtents.height * 110.0f  * Altetia.Util.AssetUtil.ASSET_MULTIPLIER);
			
			// From animates from the given colour to the current one, so alpha rises from 0 to its
			// authored value while RGB stays unchanged.
			HOTween.From(overlay, dur, new TweenParms().Prop("color", new Color(overlay.color.r, overlay.color.g, overlay.color.b, 0.0f)));
			
			for (int i = 0; i < sprites.Length; ++i)
			{
				HOTween.From(sprites[i], dur, new TweenParms().Prop("color", new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, 0.0f)));
			}
			
			// Only this tween carries the completion callback. All tweens share the same duration,
			// so PlayInComplete runs once, when the whole fade is done.
			HOTween.From(text, dur, new TweenParms().Prop("color", new Color(text.color.r, text.color.g, text
			                                                                 .color.b, 0.0f)).OnComplete(PlayInComplete));
		}
		
		public override void PlayInComplete ()
		{
			base.PlayInComplete ();

			// Attaching the tap handler after the fade means taps made during play-in are ignored.
			GestureRecognizers.instance.TapRecognizer.OnGesture += HandleTapOnGesture;
		}

		private void HandleTapOnGesture (TapGesture gesture)
		{
			// Both handlers unsubscribe before ClearSelf, so a second tap or a later game-destroy
			// event cannot clear the modal again.
			GestureRecognizers.instance.TapRecognizer.OnGesture -= HandleTapOnGesture;
			AppData.OnDestroyActiveGame -= HandleOnDestroyActiveGame;
			
			ClearSelf();
		}

		private void HandleOnDestroyActiveGame ()
		{
			GestureRecognizers.instance.TapRecognizer.OnGesture -= HandleTapOnGesture;
			AppData.OnDestroyActiveGame -= HandleOnDestroyActiveGame;
			
			ClearSelf();
		}
		
		public override void PlayOut()
		{
			// Unsubscribed again here because play-out can start from a route other than the two
			// handlers.
			GestureRecognizers.instance.TapRecognizer.OnGesture -= HandleTapOnGesture;
			AppData.OnDestroyActiveGame -= HandleOnDestroyActiveGame;
			
			float dur = 1.0f;
			
			HOTween.To(overlay, dur, new TweenParms().Prop("color", new Color(overlay.color.r, overlay.color.g, overlay.color.b, 0.0f)));
			
			for (int i = 0; i < sprites.Length; ++i)
			{
				HOTween.To(sprites[i], dur, new TweenParms().Prop("color", new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, 0.0f)));
			}
			
			HOTween.To(text, dur, new TweenParms().Prop("color", new Color(text.color.r, text.color.g, text
			                                                                 .color.b, 0.0f)).OnComplete(PlayOutComplete));
		}

		public override void PlayOutComplete ()
		{
			base.PlayOutComplete ();
			
			AppData.DispatchOnDismissARHelp();
		}
		
		public void StopTween()
		{
			// Kills every tween on each element, which includes fades started by PlayIn or
			// PlayOut.
			HOTween.Kill(overlay);
			
			for (int i = 0; i < sprites.Length; ++i)
			{
				HOTween.Kill(sprites[i]);
			}
			
			HOTween.Kill(text);
		}
		
		protected override void DisposeManaged ()
		{
			// Tweens are stopped before the objects they animate are destroyed, and base disposal
			// runs last.
			this.StopTween();
			
			GestureRecognizers.instance.TapRecognizer.OnGesture -= HandleTapOnGesture;
			AppData.OnDestroyActiveGame -= HandleOnDestroyActiveGame;
			
			GameObject.Destroy(overlay);
			GameObject.Destroy(text);
			
			if (sprites != null)
			{
				for (int i = 0; i < sprites.Length; ++i)
				{
					GameObject.Destroy(sprites[i]);
					sprites[i] = null;
				}
				
				sprites = null;
			}
			
			overlay = null;
			text = null;
			
			base.DisposeManaged ();
		}
		
		
		#endregion Common
	}
}
