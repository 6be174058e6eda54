/*
 * Holds one screen at a time on a GameObject placed at a fixed depth, swapping screens through
 * their play-in and play-out events. Show stores the incoming screen as pending and plays the
 * active one out; when the active screen asks to wait, it becomes PreviousUI and plays out while
 * the pending one is built. ConstructActiveUI parents and enables the pending screen, and its
 * OnStart promotes it to ActiveUI and plays it in. Show(null) clears the layer.
 */
using UnityEngine;
using System;
using Altetia.Core;
using Altetia.Util;
using Altetia.Events;

namespace Altetia.UI
{
	public class UILayer : KMonoBehaviour
	{		
		protected string m_Id;
		protected float m_ZValue;
		protected Camera m_Camera;
		
		protected AbstractUI m_ActiveUI;
		protected AbstractUI m_PreviousUI;
		protected AbstractUI m_PendingUI;
		protected bool m_activePlayOutComplete;
		/// <summary>
		/// Set by Show when the active screen waits for the next; the old screen is then disposed
		/// at the end of its own play-out, not when the new one starts.
		/// </summary>
		protected bool m_shouldWaitForPendingUIToLoad;
		/// <summary>
		/// Show refuses a screen of this type unless forced; cleared when the active screen is
		/// disposed.
		/// </summary>
		private Type m_ActiveType;
		private Type m_PendingType;

		public static UILayer Create(string id, float zValue, Camera camera)
		{
			GameObject go = new GameObject();
			go.name = "[UI Layer] - " + id;
			
			UILayer layer = go.AddComponent<UILayer>();
			layer.m_Id = id;
			layer.m_ZValue = zValue;
			layer.m_Camera = camera;

			// Fields are set first because Init reads m_ZValue to move the layer to that depth.
			layer.Init();

			return layer;
		}
		
		public AbstractUI PendingUI { get { return m_PendingUI; } private set { m_PendingUI = value; } }
		public AbstractUI ActiveUI { get { return m_ActiveUI; } private set { m_ActiveUI = value; } }
		public AbstractUI PreviousUI { get { return m_PreviousUI; } private set { m_PreviousUI = value; } }
		
		protected void Init()
		{
			Vector3 localPos = CachedTransform.localPosition;
			localPos.z = m_ZValue;
			CachedTransform.localPosition = localPos;
		}
		
		public void Show(AbstractUI _pendingUI, bool forceShow = false)
		{
			m_PendingType = _pendingUI == null ? null : _pendingUI.GetType();
			// Types are compared even for null: on an empty layer, Show(null) returns here unless
			// forced. A second screen of the active type is destroyed without being shown.
			if (!forceShow && m_ActiveType == m_PendingType)
			{
				Debug.LogWarning("Can't show Pending Type " + m_PendingType + " because m_ActiveType is the same and forceShow is false");
				if (_pendingUI != null)
				{
					GameObject.Destroy(_pendingUI.gameObject);
				}
				return;
			} 

			m_PendingUI = _pendingUI;

			m_shouldWaitForPendingUIToLoad = false;

			if (m_PendingUI != null)
			{
				m_PendingUI.CurrentLayer = m_Id;
				Debug.LogWarning("SHOWING " + _pendingUI + " on layer " + m_Id);
			}
			else
			{
				m_activePlayOutComplete = true;
				Debug.LogWarning("CLEARING LAYER " + m_Id);
			}

			if (m_ActiveUI != null)
			{
				if (m_ActiveUI.ShouldWaitForNextUIToLoad)
				{
					m_shouldWaitForPendingUIToLoad = true;
					CheckPendingStatus();
				}
				else
				{
					m_activePlayOutComplete = false;

					// Attached before PlayOut because the default PlayOut completes synchronously
					// and the event would otherwise be missed.
					m_ActiveUI.OnPlayOutComplete += HandleOnActivePlayOutComplete;				
					m_ActiveUI.PlayOut();
				}
			}
			else
			{
				m_activePlayOutComplete = true;
				CheckPendingStatus();
			}
			
		}

		protected void HandleOnActivePlayOutComplete(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnPlayOutComplete -= HandleOnActivePlayOutComplete;

			m_activePlayOutComplete = true;			
			
			CheckPendingStatus();
		}

		protected void HandleOnPreviousPlayOutComplete(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnPlayOutComplete -= HandleOnPreviousPlayOutComplete;
			
			DestroyPreviousUI();
		}

		protected void HandleOnAllowNextUIPlayInStart(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnAllowNextUIPlayInStart -= HandleOnAllowNextUIPlayInStart;

			ConstructActiveUI();
		}
		
		protected void CheckPendingStatus()
		{
			if (m_shouldWaitForPendingUIToLoad)
			{
				// m_ActiveUI still points to the old screen until the pending one starts; both
				// handlers are attached before PlayOut so events raised during it are not missed.
				m_PreviousUI = m_ActiveUI; // Shift CurrentUI to previous
				m_PreviousUI.OnPlayOutComplete += HandleOnPreviousPlayOutComplete;
				m_PreviousUI.OnAllowNextUIPlayInStart += HandleOnAllowNextUIPlayInStart;
				m_PreviousUI.PlayOut();												
			}			
			else if (m_activePlayOutComplete)
			{
				ConstructActiveUI();
			}			
		}

		protected void ConstructActiveUI()
		{			
			if (m_PendingUI != null)
			{
				CameraUtil.AssignCameraAnchors(m_PendingUI, m_Camera);
				
				m_PendingUI.transform.parent = CachedTransform;

				m_PendingUI.OnPlayInComplete += HandleOnActivePlayInComplete;

				// Clip pending UI to the front of the heap
				Vector3 newPos = m_PendingUI.transform.localPosition;
				newPos.z = 0f;
				m_PendingUI.transform.localPosition = newPos;

				// Enabling lets Unity run the screen's Start, whose OnStart continues the swap;
				// hooking OnStart after SetActive relies on Start running later, not inside
				// SetActive.
				m_PendingUI.gameObject.SetActive(true);

				m_PendingUI.OnStart += HandleOnPendingUIStart;
			}
			else
			{
				DestroyActiveUI();				
				m_PendingUI = null;
			}
		}

		private void HandleOnPendingUIStart(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnStart -= HandleOnPendingUIStart;

			// On the waiting path the old screen is left to HandleOnPreviousPlayOutComplete
			// instead.
			if (!m_shouldWaitForPendingUIToLoad)
			{
				DestroyActiveUI();
			}

			m_ActiveUI = m_PendingUI;
			m_ActiveType = m_PendingType;

			m_ActiveUI.OnRequestClear += HandleActiveUIOnRequestClear;
			m_ActiveUI.OnDisposing += HandleActiveUIOnDisposing;
			m_ActiveUI.PlayIn();
		}

		private void DestroyActiveUI()
		{
			if (m_ActiveUI != null)
			{
				m_ActiveUI.Dispose();
				m_ActiveUI = null;
				m_ActiveType = null;
			}			
		}
		
		private void DestroyPreviousUI()
		{
			if (m_PreviousUI != null)
			{
				m_PreviousUI.Dispose();
				m_PreviousUI = null;				
			}			
		}
		
		protected void HandleOnActivePlayInComplete(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnPlayInComplete -= HandleOnActivePlayInComplete;

			_e.UIElement.Init();
		}
		
		protected void HandleActiveUIOnRequestClear(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnRequestClear -= HandleActiveUIOnRequestClear;
			// With a null pending screen, Show plays this screen out and ConstructActiveUI then
			// disposes it.
			Show(null);
		}

		protected void HandleActiveUIOnDisposing(object _sender, UIEventArgs _e)
		{
			_e.UIElement.OnDisposing -= HandleActiveUIOnDisposing;
			
			// Compared by type, not instance; clearing lets that type be shown again without
			// forceShow.
			if (_e.UIElement.GetType() == m_ActiveType)
			{
				m_ActiveType = null;
			}
		}
		
		protected override void DisposeManaged()
		{
			if (m_ActiveUI != null)
			{
				m_ActiveUI.Dispose();
				m_ActiveUI = null;
				m_ActiveType = null;
			}			
			if (m_PreviousUI != null)
			{
				m_PreviousUI.Dispose();
				m_PreviousUI = null;
			}
			if (m_PendingUI != null)
			{
				m_PendingUI.Dispose();
				m_PendingUI = null;
			}
			
			// Let go of all our objects to help GC
			m_Camera = null;
			
			base.DisposeManaged();
		}
		
		protected override void DisposeUnmanaged()
		{
			base.DisposeUnmanaged();
		}
	}
}
