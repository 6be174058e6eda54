using UnityEngine;
using Altetia.Interaction;

namespace Altetia.UIControl
{
	/// <summary>
	/// An interactive control with an enabled flag and one visible state object at a time.
	/// </summary>
	public abstract class AbstractUIControl : InteractiveObject
	{
		private bool m_IsEnabled = true;
		private GameObject m_ShownState;

		public bool IsEnabled
		{
			get { return m_IsEnabled; }
			set
			{
				m_IsEnabled = value;
				RefreshState();
			}
		}

		protected virtual void RefreshState()
		{
		}

		/// <summary>
		/// Hides the state shown before, then shows this one.
		/// </summary>
		protected void ShowState(GameObject _state)
		{
			if (m_ShownState != _state)
			{
				HideState(m_ShownState);
			}
			m_ShownState = _state;

			if (_state != null)
			{
				_state.SetActive(true);
			}
		}

		protected void HideState(GameObject _state)
		{
			if (_state != null)
			{
				_state.SetActive(false);
			}
		}
	}
}
