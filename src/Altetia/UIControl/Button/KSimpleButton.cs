using UnityEngine;

namespace Altetia.UIControl.Button
{
	/// <summary>
	/// A button: presses arrive through the InteractiveObject events. A disabled button turns its
	/// collider off, so it takes no presses.
	/// </summary>
	public class KSimpleButton : AbstractUIControl
	{
		protected override void RefreshState()
		{
			base.RefreshState();

			Collider2D hitArea = GetComponent<Collider2D>();
			if (hitArea != null)
			{
				hitArea.enabled = IsEnabled;
			}
		}
	}
}
