/*
 * Static hub of frame events and delayed calls. Whoever calls PreUpdate, Update, LateUpdate or
 * FixedUpdate raises the matching event with a null sender. Delayed calls are pooled LaterCall
 * objects, registered under increasing IDs in sz_ActiveCalls until they are returned to the pool.
 */
using System;
using System.Collections.Generic;

using Altetia.Events;

namespace Altetia.Util
{
	public static class UpdateUtil
	{
		public static int CALL_POOL_SIZE = 10;
		public static event System.EventHandler<UpdateEventArgs> OnPreUpdate;
		public static event System.EventHandler<UpdateEventArgs> OnUpdate;
		public static event System.EventHandler<UpdateEventArgs> OnLateUpdate;
		public static event System.EventHandler<UpdateEventArgs> OnFixedUpdate;

		/// <summary>
		/// Starts at 1, so 0 is not issued until the counter wraps.
		/// </summary>
		static uint sz_CallID = 1;
		static Stack<LaterCall> sz_CallPool = new Stack<LaterCall> ();
		static Dictionary<uint, LaterCall> sz_ActiveCalls = new Dictionary<uint, LaterCall> ();

		public static void PreUpdate()
		{
			EventUtil.NotifyEvent<UpdateEventArgs>(OnPreUpdate, null, new UpdateEventArgs ());
		}

		public static void Update()
		{
			EventUtil.NotifyEvent<UpdateEventArgs>(OnUpdate, null, new UpdateEventArgs ());
		}

		public static void LateUpdate()
		{
			EventUtil.NotifyEvent<UpdateEventArgs>(OnLateUpdate, null, new UpdateEventArgs ());
		}

		public static void FixedUpdate()
		{
			EventUtil.NotifyEvent<UpdateEventArgs>(OnFixedUpdate, null, new UpdateEventArgs ());
		}

		static void CreateLaterCallFrames(uint _callID, int _frames, Action _callback)
		{
			// When fewer than CALL_POOL_SIZE calls are pooled, a full batch is added, so a pool of
			// 3 grows to 13.
			if(sz_CallPool.Count < CALL_POOL_SIZE)
			{
				for(int i = 0; i < CALL_POOL_SIZE; i ++)
				{
					sz_CallPool.Push(new LaterCall ());
				}
			}
			LaterCall call = sz_CallPool.Pop ();
			// The call is registered as active before it is configured, under the ID that
			// CallLater returns.
			sz_ActiveCalls.Add (_callID, call);
			call.SetFrames (_callID, _callback, _frames);
		}

		static void CreateLaterCallSeconds(uint _callID, float _seconds, Action _callback)
		{
			if(sz_CallPool.Count < CALL_POOL_SIZE)
			{
				for(int i = 0; i < CALL_POOL_SIZE; i ++)
				{
					sz_CallPool.Push(new LaterCall ());
				}
			}
			LaterCall call = sz_CallPool.Pop ();
			sz_ActiveCalls.Add (_callID, call);
			call.SetSeconds (_callID, _callback, _seconds);
		}

		public static uint CallLaterFrames(int _frames, Action _callback)
		{
			uint id = sz_CallID;
			++sz_CallID;
			CreateLaterCallFrames (id, _frames, _callback);
			return id;
		}

		public static uint CallLaterSeconds(float _seconds, Action _callback)
		{
			uint id = sz_CallID;
			++sz_CallID;
			CreateLaterCallSeconds (id, _seconds, _callback);
			return id;
		}

		/// <summary>
		/// An unknown or already returned ID is ignored.
		/// </summary>
		public static void CancelCall(uint _callID)
		{
			if(sz_ActiveCalls.ContainsKey (_callID))
			{
				LaterCall call = sz_ActiveCalls[_callID];
				ReturnLaterCall(call);
			}
		}

		internal static void ReturnLaterCall(LaterCall _call)
		{
			// The active-call check keeps a call from being pushed onto the pool twice.
			if(sz_ActiveCalls.ContainsKey (_call.CallID))
			{
				sz_ActiveCalls.Remove (_call.CallID);
				_call.Clean ();
				sz_CallPool.Push (_call);	
			}
		}
	}
}
