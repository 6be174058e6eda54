/*
 * Gives the assigned button a press effect: pressing tweens it to 95% scale on X and Y, and
 * releasing tweens it back to full size. Both tweens take 0.3 seconds with a quadratic ease-out.
 */
using UnityEngine;
using ValreRio.ValdaLor.Game;
using Altetia.UIControl.Button;
using Altetia.Interaction;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;

namespace ValreRio.ValdaLor.Controls
{
	public class ScaleButtonTween : MonoBehaviour 
	{
		[SerializeField]
		private KSimpleButton targetBtn;
		
		void Awake()
		{
			this.targetBtn.OnDown 	+= OnDown;
			this.targetBtn.OnUp 	+= OnUp;
		}
		
		/// <summary>
		/// Unsubscribing here stops the button's events from calling into this component after it
		/// is destroyed.
		/// </summary>
		void OnDestroy()
		{
			this.targetBtn.OnDown 	-= OnDown;
			this.targetBtn.OnUp 	-= OnUp;
		}
		
		private void OnDown(object pSender, InteractionEventArgs pArgs)
		{			
			HOTween.To(targetBtn.gameObject.transform, 
					   0.3f,
					   new TweenParms().
					   	Prop("localScale",new PlugVector3(new Vector3(0.95f,0.95f,1.0f))).
				   		Ease(EaseType.EaseOutQuad));
		}
		
		private void OnUp(object pSender, InteractionEventArgs pArgs)
		{
			HOTween.To(targetBtn.gameObject.transform, 
					   0.3f,
					   new TweenParms().
					   	Prop("localScale",new PlugVector3(new Vector3(1.0f,1.0f,1.0f))).
				   		Ease(EaseType.EaseOutQuad));
		}
	}
}
