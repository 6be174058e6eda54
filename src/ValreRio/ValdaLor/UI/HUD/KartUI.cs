/*
 * Overlays kart-game info on the upper HUD layer: a jewel sprite and two text meshes for time and
 * multiplier. Two write-only properties copy caller-supplied strings straight into the text
 * meshes, so all formatting is done by the caller. Disposal destroys the three references and
 * nulls them.
 */
using UnityEngine;

using Altetia.Events;
using Altetia.Interaction;
using Altetia.UI;
using Altetia.UIControl;
using Altetia.UIControl.Button;
using Altetia.Util;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;


using ValreRio.ValdaLor;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data.VO;

namespace ValreRio.ValdaLor.UI.HUD
{
	[UILayer("UPPER_HUD")]
	[UIRequiredLibrary("LibraryCameraUIAssets")]
	public class KartUI : AbstractUI
	{
		//display
		[SerializeField] private tk2dSprite jewels;
		[SerializeField] private tk2dTextMesh time;
		[SerializeField] private tk2dTextMesh multiplier;
		
		/// <summary>
		/// No formatting or null handling happens here; the value is assigned to the text mesh as
		/// given.
		/// </summary>
		public string SetTime {
			set {
				time.text = value;
			}
		}
		
		public string SetMultiplier {
			set {
				multiplier.text = value;
			}
		}
		
		protected override void DisposeManaged()
		{
			Debug.Log("KartUI::DisposeManaged()");
			
			base.DisposeManaged();
			
			GameObject.Destroy(jewels);
			GameObject.Destroy(time);
			GameObject.Destroy(multiplier);
			
			jewels = null;
			time = null;
			multiplier = null;
		}
	}
}
