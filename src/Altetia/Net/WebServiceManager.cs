/*
 * Runs web service calls one at a time through a first-in first-out queue. CallService attaches
 * the manager's own success and failure handlers plus any caller callbacks, then either queues the
 * service or, with _ignoreQueue, calls it at once. When any service ends, the manager clears
 * m_Current if it was that service and starts the next queued one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Altetia.Util;

namespace Altetia.Net
{
	public class WebServiceManager
	{
		private Queue<WebService> m_PendingServices;
		/// <summary>
		/// The queued service in flight, or null when idle; services called with _ignoreQueue are
		/// never stored here.
		/// </summary>
		private WebService m_Current;

		public WebServiceManager()
		{
			m_PendingServices = new Queue<WebService>();
		}

		public WebService CallService(WebService _service, System.Action<WebService> _onSuccess = null, System.Action<WebService> _onFailure = null, System.Action<float> _onProgress = null, bool _ignoreQueue = false)
		{	
			Log.VTrace("Calling Service " + _service);

			_service.OnSuccess += OnServiceSuccess;
			_service.OnFailure += OnServiceFailure;

			if (_onSuccess != null)
			{
				_service.OnSuccess += _onSuccess;
			}

			if (_onFailure != null)
			{
				_service.OnFailure += _onFailure;
			}

			if (_onProgress != null)
			{
				_service.OnProgress += _onProgress;
			}

			if (!_ignoreQueue)
			{
				Log.VTrace("Enqueuing Service");
				m_PendingServices.Enqueue(_service);
								
				CheckPendingQueue();
			}
			else
			{
				Log.VTrace("Ignoring Queue, Calling Immediately");
				// Bypasses the queue; its end only lets a queued service start if none is running.
				_service.Call();
			}

			return _service;
		}

		private void CheckPendingQueue()
		{
			if (m_Current == null && m_PendingServices.Count > 0)
			{
				// Set before Call, so a service that ends inside Call already matches m_Current
				// and frees the queue for the next one.
				m_Current = m_PendingServices.Dequeue();
				Log.VTrace("Calling Service from Queue");

				m_Current.Call();
			}
		}

		private void OnServiceSuccess(WebService _service)
		{
			Log.VTrace("Service Successful " + _service);

			_service.OnSuccess -= OnServiceSuccess;
			if (_service == m_Current) m_Current = null;

			CheckPendingQueue();
		}

		private void OnServiceFailure(WebService _service)
		{
			Log.VTrace("Service Failure " + _service);

			_service.OnFailure -= OnServiceFailure;
			if (_service == m_Current) m_Current = null;

			CheckPendingQueue();
		}
	}
}
