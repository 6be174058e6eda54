/*
 * Editor-only assertions: Conditional("UNITY_EDITOR") removes calls, and the evaluation of their
 * arguments, from builds without that symbol. The first overload logs an error, and the second
 * throws the given exception.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public static class DebugUtil
{
	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool condition, string message = "Assertion failure!")
	{
		if(!condition)
		{
			UnityEngine.Debug.LogError(message);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool _condition, Exception _ex)
	{
		if(!_condition)
		{
			throw _ex;
		}
	}
}
