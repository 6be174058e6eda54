using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Altetia.Util;

namespace ValreRio.ValdaLor.Utils
{
	/// <summary>
	/// Analytics: events and timed events are written to the log with their parameters; a timed
	/// event reports its duration when it ends.
	/// </summary>
	public class TrackingManager
	{
		private static TrackingManager sz_Instance;

		private Dictionary<string, float> m_TimedEventStarts = new Dictionary<string, float>();

		public static TrackingManager Instance
		{
			get
			{
				if (sz_Instance == null)
				{
					sz_Instance = new TrackingManager();
				}
				return sz_Instance;
			}
		}

		public void Init()
		{
			Log.ITrace("[Tracking] Session started");
		}

		public void TrackEvent(string _name, Dictionary<string, string> _parameters = null)
		{
			Log.ITrace("[Tracking] Event " + _name + FormatParameters(_parameters));
		}

		/// <summary>
		/// Starting a timed event that is already running starts its clock again.
		/// </summary>
		public void TrackTimedEvent(string _name, Dictionary<string, string> _parameters = null)
		{
			m_TimedEventStarts[_name] = Time.realtimeSinceStartup;
			Log.ITrace("[Tracking] Timed event " + _name + " started" + FormatParameters(_parameters));
		}

		/// <summary>
		/// Ending a timed event that is not running does nothing.
		/// </summary>
		public void EndTimedEvent(string _name)
		{
			float start;
			if (m_TimedEventStarts.TryGetValue(_name, out start))
			{
				m_TimedEventStarts.Remove(_name);
				Log.ITrace("[Tracking] Timed event " + _name + " ended after " + (Time.realtimeSinceStartup - start).ToString("0.00", CultureInfo.InvariantCulture) + "s");
			}
		}

		private static string FormatParameters(Dictionary<string, string> _parameters)
		{
			return _parameters == null ? "" : " {" + string.Join(", ", _parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}
}
