/*
 * Runs a callback once, either after a number of update ticks or after a number of seconds. It
 * does this by subscribing a countdown handler to UpdateUtil.OnUpdate and unsubscribing it when
 * the count expires. After the callback fires, the instance hands itself back through
 * UpdateUtil.ReturnLaterCall, unless Clean ran during that tick. m_IsClean is reset on every tick,
 * so only a Clean from inside the callback suppresses the return. Calling Clean earlier cancels a
 * pending call.
 */
using System;
using UnityEngine;
using Altetia.Events;

namespace Altetia.Util
{
	internal class LaterCall
	{
		// private data
		private uint m_CallID;
		private Action m_Callback;
		private int m_Frames;
		private float m_Seconds;
		private bool m_IsClean;

		// constructor
		public LaterCall()
		{
		}

		// public properties
		public uint CallID { get { return m_CallID; } }

		// public methods
		public void SetFrames(uint _callID, Action _callback, int _frames)
		{
			m_CallID = _callID;
			m_Callback = _callback;
			m_Frames = _frames;
			UpdateUtil.OnUpdate += HandleUpdateFrames;
		}

		public void SetSeconds(uint _callID, Action _callback, float _seconds)
		{
			m_CallID = _callID;
			m_Callback = _callback;
			m_Seconds = _seconds;
			UpdateUtil.OnUpdate += HandleUpdateSeconds;
		}

		// event handlers
		void HandleUpdateFrames(object _sender, UpdateEventArgs _args)
		{
			m_Frames--;
			m_IsClean = false;
			// A count of 0 or 1 fires on the first update after SetFrames; a count of 3 fires on
			// the third.
			if (m_Frames <= 0)
			{
				UpdateUtil.OnUpdate -= HandleUpdateFrames;
				if (m_Callback != null)
				{
					m_Callback();
				}
				if (!m_IsClean)
				{
					UpdateUtil.ReturnLaterCall(this);
				}
			}
		}

		private void HandleUpdateSeconds(object _sender, UpdateEventArgs _args)
		{
			m_Seconds -= Time.deltaTime;
			m_IsClean = false;
			// The call fires on the first update where the summed deltaTime reaches the requested
			// seconds.
			if (m_Seconds <= 0)
			{
				UpdateUtil.OnUpdate -= HandleUpdateSeconds;
				if (m_Callback != null)
				{
					m_Callback();
				}
				if (!m_IsClean)
				{
					UpdateUtil.ReturnLaterCall(this);
				}
			}
		}
		
		public void Clean()
		{
			UpdateUtil.OnUpdate -= HandleUpdateFrames;
			UpdateUtil.OnUpdate -= HandleUpdateSeconds;
			m_Callback = null;
			m_IsClean = true;
		}
	}
}
