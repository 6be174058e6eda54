/*
 * Leveled, grouped logging to the Unity console that also appends each emitted line to an
 * in-memory dump. State is set up lazily on first use: level INFO, the default group enabled, and
 * a BEGIN header stamped with the time. A message prints only if its level is at least the current
 * verbosity and its group is enabled. Groups never seen before are enabled on first use.
 */
using System;
using System.Collections.Generic;
using Altetia.Data.Constants;

namespace Altetia.Util
{
	using UnityEngine;

	public static class Log
	{
		public enum LoggingLevel
		{
			VERBOSE,
			DEBUG,
			INFO,
			WARN,
			ERROR,
			SUPPRESS
		}
		
		/// <summary>
		/// Group ID mapped to whether its messages are emitted.
		/// </summary>
		static Dictionary<int, bool> sz_LoggingGroups;
		static LoggingLevel sz_LoggingLevel;
		/// <summary>
		/// Grows with every emitted line and is never trimmed.
		/// </summary>
		static string sz_LogDump;
		static string sz_CurrentLog;
		static bool sz_IsInitialized = false;
		
		static void Init()
		{
			if(!sz_IsInitialized)
			{
				sz_LoggingGroups = new Dictionary<int, bool>();
				sz_LoggingGroups[KLoggingGroups.GROUP_DEFAULT] = true;
				sz_LoggingLevel = LoggingLevel.INFO;
				DateTime timeStamp = DateTime.Now;
				sz_LogDump = "[BEGIN LOG DUMP : " + timeStamp.ToLongDateString() + " " + timeStamp.ToLongTimeString() + "]\n";
				
				sz_IsInitialized = true;
			}
		}
		
		public static void ToggleGroup(int _groupID, bool _isEnabled)
		{
			Init ();
			sz_LoggingGroups[_groupID] = _isEnabled;
		}
		
		public static void SetVerbosity(LoggingLevel _level)
		{
			Init ();
			sz_LoggingLevel = _level;
		}
		
		/// <summary>
		/// Appends the END stamp to a returned copy only. Before any logging call the stored dump
		/// is null, and only the END line comes back.
		/// </summary>
		public static string GetLogDump()
		{
			DateTime timeStamp = DateTime.Now;
			return sz_LogDump + "[END LOG DUMP : " + timeStamp.ToLongDateString() + " " + timeStamp.ToLongTimeString() + "]\n";
		}
		
		static void EnsureGroupExists(int groupID)
		{
			Init ();
			if(!sz_LoggingGroups.ContainsKey(groupID))
			{
				//turn on logging for group ids that aren't known yet
				ToggleGroup(groupID, true);
			}
		}
		
		public static void VTrace(string message, int groupID = KLoggingGroups.GROUP_DEFAULT)
		{
			EnsureGroupExists(groupID);
			
			// Emits when the verbosity is at or below the message level. At WARN, only WTrace and
			// ETrace print, and SUPPRESS silences all five.
			if(sz_LoggingLevel <= LoggingLevel.VERBOSE && sz_LoggingGroups[groupID])
			{
				sz_CurrentLog = "[VERBOSE] - " + message;
				Debug.Log (sz_CurrentLog);
				sz_LogDump += sz_CurrentLog + "\n";
			}
		}
		
		public static void DTrace(string message, int groupID = KLoggingGroups.GROUP_DEFAULT)
		{
			EnsureGroupExists(groupID);
			
			if(sz_LoggingLevel <= LoggingLevel.DEBUG && sz_LoggingGroups[groupID])
			{
				sz_CurrentLog = "[DEBUG] - " + message;
				Debug.Log(sz_CurrentLog);
				sz_LogDump += sz_CurrentLog + "\n";
			}
		}
		
		public static void ITrace(string message, int groupID = KLoggingGroups.GROUP_DEFAULT)
		{
			EnsureGroupExists(groupID);
			
			if(sz_LoggingLevel <= LoggingLevel.INFO && sz_LoggingGroups[groupID])
			{
				sz_CurrentLog = "[INFO] - " + message;
				Debug.Log(sz_CurrentLog);
				sz_LogDump += sz_CurrentLog + "\n";
			}
		}
		
		public static void WTrace(string message, int groupID = KLoggingGroups.GROUP_DEFAULT)
		{
			EnsureGroupExists(groupID);
			
			if(sz_LoggingLevel <= LoggingLevel.WARN && sz_LoggingGroups[groupID])
			{
				sz_CurrentLog = "[WARNING] - " + message;
				Debug.LogWarning(sz_CurrentLog);
				sz_LogDump += sz_CurrentLog + "\n";
			}
		}
		
		public static void ETrace(string message, int groupID = KLoggingGroups.GROUP_DEFAULT)
		{
			EnsureGroupExists(groupID);
			
			if(sz_LoggingLevel <= LoggingLevel.ERROR && sz_LoggingGroups[groupID])
			{
				sz_CurrentLog = "[ERROR] - " + message;
				Debug.LogError(sz_CurrentLog);
				sz_LogDump += sz_CurrentLog + "\n";
			}
		}
	}
}
