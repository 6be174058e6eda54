// Stand-in for the Unity engine: coroutines and the things they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal object m_Wait;
		internal float m_Until;
		internal int m_Frame;
	}

	static class Coroutines
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
			s_Running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in s_Running)
				if (co.m_Owner == (object)owner && (method == null || co.m_Method == method)) co.m_Done = true;
		}

		static void Step(Coroutine co)
		{
			co.m_Frame = Time.frameCount;
			try
			{
				if (!co.m_Routine.MoveNext()) { co.m_Done = true; return; }
			}
			catch (Exception e)
			{
				co.m_Done = true;
				Debug.LogException(e);
				return;
			}
			object wait = co.m_Routine.Current;
			if (wait is IEnumerator nested && !(wait is CustomYieldInstruction)) wait = Start(co.m_Owner, nested, null);
			if (wait is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
			co.m_Wait = wait;
		}

		static bool Waiting(Coroutine co)
		{
			object w = co.m_Wait;
			if (w is WaitForSeconds) return Time.time + 1e-4f < co.m_Until;
			if (w is Coroutine c) return !c.m_Done;
			if (w is AsyncOperation op) return !op.isDone;
			if (w is CustomYieldInstruction y) return y.keepWaiting;
			return false;
		}

		internal static void Resume()
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
				if (co.m_Frame == Time.frameCount || Waiting(co)) continue;
				Step(co);
			}
			s_Running.RemoveAll(co => co.m_Done);
		}
	}
}
