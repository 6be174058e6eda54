/*
 * Two-state switch that moves ThumbButton to the world position of OnStateTransform or
 * OffStateTransform. It moves only when IsOn actually changes, so the thumb is not placed until
 * the first change away from the initial false.
 */
using UnityEngine;
using Altetia.UIControl.ToggleSwitch;

namespace Altetia.UIControl.ToggleSwitch
{
	public class KToggleSwitch : AbstractUIControl
	{
		[SerializeField] public Transform OnStateTransform;
		[SerializeField] public Transform OffStateTransform;
		[SerializeField] public tk2dTextMesh OnLbl;
		[SerializeField] public tk2dTextMesh OffLbl;
		[SerializeField] public Transform ThumbButton;

		bool m_IsOn;

		public bool IsOn
		{
			get { return m_IsOn; }
			set
			{
				if(value != m_IsOn)
				{
					m_IsOn = value;

					UpdateState();
				}
			}
		}

		void UpdateState()
		{
			if(m_IsOn)
			{
				ThumbButton.position = OnStateTransform.position;
			}
			else
			{
				ThumbButton.position = OffStateTransform.position;
			}
		}
	}
}
