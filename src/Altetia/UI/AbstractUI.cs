/*
 * Base for screens shown on a UILayer, which drives them through the events raised here. By
 * default PlayIn and PlayOut raise their start and complete events back to back; subclasses
 * override them to animate and call the Dispatch methods when done. Disposal raises OnDisposing
 * before dropping every subscriber and the data.
 */
using UnityEngine;
using System;
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;

namespace Altetia.UI
{
	public abstract class AbstractUI : KMonoBehaviour
	{
		protected object m_Data;
		/// <summary>
		/// When true, UILayer builds the next screen once this one raises OnAllowNextUIPlayInStart,
		/// and disposes this one only when its own play-out completes.
		/// </summary>
		public bool ShouldWaitForNextUIToLoad { get; set; }

		private string m_DefaultLayer;
		public string DefaultLayer { get { return m_DefaultLayer; } private set { m_DefaultLayer = value; } }

		private string m_CurrentLayer;
		public string CurrentLayer { get { return m_CurrentLayer; } internal set { m_CurrentLayer = value; } }

		public event EventHandler<UIEventArgs> OnPlayInStart;
		public event EventHandler<UIEventArgs> OnPlayInComplete;
		public event EventHandler<UIEventArgs> OnPlayOutStart;
		/// <summary>
		/// Only subclasses raise this, through DispatchAllowNextUIPlayInStart; the default PlayOut
		/// does not.
		/// </summary>
		public event EventHandler<UIEventArgs> OnAllowNextUIPlayInStart;
		public event EventHandler<UIEventArgs> OnPlayOutComplete;
		public event EventHandler<UIEventArgs> OnStart;
		public event EventHandler<UIEventArgs> OnRequestClear;
		internal event EventHandler<UIEventArgs> OnDisposing;

		protected AbstractUI()
        {

        }

		public override void Start() 
		{
			base.Start();
			// UILayer waits for OnStart before disposing the old screen and calling PlayIn, so
			// overrides must keep the base call.
			DispatchOnStart();
		}

		public virtual void InitData(object _data)
		{
			m_Data = _data;
		}

		internal void InitDefaultLayer()
		{
			UILayerAttribute layerAttr = (UILayerAttribute)(Attribute.GetCustomAttribute(GetType(), typeof(UILayerAttribute)));
			if (layerAttr == null)
			{
				// Because the attribute is Inherited, a base class may supply it for its
				// subclasses.
				throw new Exception("Class " + this + " does not have a UILayerAttribute set.");
			}

			DefaultLayer = layerAttr.LayerName;
		}

		public virtual void PlayIn()
		{
			DispatchPlayInStart();
			PlayInComplete();
		}

		public virtual void PlayInComplete()
		{
			DispatchPlayInComplete();
		}

		public virtual void Init()
		{

		}
		
		public virtual void PlayOut()
		{
			DispatchPlayOutStart();
			PlayOutComplete();
		}

		public virtual void PlayOutComplete()
		{
			DispatchPlayOutComplete();
		}

		public void ClearSelf()
		{
			// The layer showing this screen answers with Show(null), playing it out and leaving
			// the layer empty.
			EventUtil.NotifyEvent(OnRequestClear, this, new UIEventArgs(this));
		}

		protected void DispatchPlayInStart()
		{
			EventUtil.NotifyEvent(OnPlayInStart, this, new UIEventArgs(this));
		}

		protected void DispatchPlayInComplete()
		{
			EventUtil.NotifyEvent(OnPlayInComplete, this, new UIEventArgs(this));
		}

		protected void DispatchPlayOutStart()
		{
			EventUtil.NotifyEvent(OnPlayOutStart, this, new UIEventArgs(this));
		}

		protected void DispatchAllowNextUIPlayInStart()
		{
			EventUtil.NotifyEvent(OnAllowNextUIPlayInStart, this, new UIEventArgs(this));
		}

		protected void DispatchPlayOutComplete()
		{
			EventUtil.NotifyEvent(OnPlayOutComplete, this, new UIEventArgs(this));
		}

		protected void DispatchOnStart()
		{
			EventUtil.NotifyEvent(OnStart, this, new UIEventArgs(this));
		}

		protected override void DisposeManaged()
		{
			// Raised first, while every other subscriber is still attached.
			EventUtil.NotifyEvent(OnDisposing, this, new UIEventArgs(this));
			OnDisposing = null;		
			
			// Let go of all our objects to help GC
			m_Data = null;
			OnPlayInStart = null;
			OnPlayInComplete = null;
			OnPlayOutStart = null;
			OnAllowNextUIPlayInStart = null;
			OnPlayOutComplete = null;
			OnStart = null;
			OnRequestClear = null;
			
			base.DisposeManaged();
		}
		
		protected override void DisposeUnmanaged()
		{
			base.DisposeUnmanaged();
		}
	}
}
