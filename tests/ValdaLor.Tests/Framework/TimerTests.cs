/*
 * Checks UpdateUtil's delayed calls and CoroutineUtil's routines against frames stepped by
 * FrameworkRig. Frame delays count stepped frames, and second delays follow the time each step
 * advances. An id returned by CallLaterFrames cancels only its own pending call. A call scheduled
 * from inside a callback waits for a later frame.
 */
using System.Collections;
using System.Collections.Generic;
using Altetia.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class TimerTests
	{
		[Fact]
		public void CallsFireAfterTheirFramesOrSecondsUnlessCancelled()
		{
			var fired = new List<string>();
			UpdateUtil.CallLaterFrames(2, () => fired.Add("frames"));
			// Both callbacks use the same list, so the assertions below also fix their order:
			// frames fires at the second step and seconds at the third.
			UpdateUtil.CallLaterSeconds(0.25f, () => fired.Add("seconds"));
			UpdateUtil.CancelCall(UpdateUtil.CallLaterFrames(1, () => fired.Add("cancelled")));
			FrameworkRig.Step();
			Assert.Empty(fired);
			FrameworkRig.Step();
			Assert.Equal(new[] { "frames" }, fired);
			FrameworkRig.Step();
			Assert.Equal(new[] { "frames", "seconds" }, fired);
		}

		[Fact]
		public void OldIdsCancelNothingAndCallsMadeInACallbackWaitTheirTurn()
		{
			var fired = new List<int>();
			uint first = UpdateUtil.CallLaterFrames(1, () => fired.Add(1));
			FrameworkRig.Step();
			// The pooled call may be reused under a new id; the spent id must not reach it.
			UpdateUtil.CallLaterFrames(1, () => fired.Add(2));
			UpdateUtil.CancelCall(first);
			// Cancelling the spent id and the id 0 must leave the newly scheduled call untouched.
			UpdateUtil.CancelCall(0);
			FrameworkRig.Step();
			Assert.Equal(new[] { 1, 2 }, fired);
			UpdateUtil.CallLaterFrames(1, () => UpdateUtil.CallLaterFrames(1, () => fired.Add(3)));
			FrameworkRig.Step();
			// The inner call made during this step does not fire in the same step.
			Assert.Equal(2, fired.Count);
			FrameworkRig.Step();
			Assert.Equal(new[] { 1, 2, 3 }, fired);
		}

		[Fact]
		public void CoroutineHostRunsRoutinesOverFramesAndStopsThem()
		{
			var steps = new List<string>();
			IEnumerator Routine(string name)
			{
				steps.Add(name + " 0");
				yield return null;
				steps.Add(name + " 1");
				yield return new WaitForSeconds(0.5f);
				steps.Add(name + " 2");
			}
			CoroutineUtil.StartCoroutineFunction(Routine("a"));
			// A started routine runs up to its first yield immediately, before any step.
			Assert.Equal(new[] { "a 0" }, steps);
			FrameworkRig.Step();
			Assert.Equal(new[] { "a 0", "a 1" }, steps);
			FrameworkRig.Step(3);
			// The 0.5-second wait is not over after three more steps, and it is over after six.
			Assert.Equal(2, steps.Count);
			FrameworkRig.Step(3);
			Assert.Equal("a 2", steps[2]);
			CoroutineUtil.StartCoroutineFunction(Routine("b"));
			// Stopping before any step leaves only "b 0", which ran when the routine started.
			CoroutineUtil.StopAllCoroutineFunctions();
			FrameworkRig.Step(2);
			Assert.Equal("b 0", steps[3]);
			Assert.Equal(4, steps.Count);
		}
	}
}
