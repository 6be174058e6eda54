/*
 * Checks the shared Subscriber registry. Issue calls only the callbacks of its own key, in the
 * order they subscribed. A callback subscribed twice runs twice and needs two Unsubscribes, and
 * unknown keys are ignored. Subscribing or unsubscribing during Issue affects later Issues, not
 * the one running. Subscriber.Instance is shared across tests, so the tests remove most of what
 * they add.
 */
using System.Collections.Generic;
using Altetia.EventDispatch;
using Xunit;

namespace ValdaLor.Tests
{
	public class SubscriberTests
	{
		[Fact]
		public void IssueCallsTheKeysCallbacksInOrder()
		{
			List<string> calls = new List<string>();
			System.Action a = () => calls.Add("a"), b = () => calls.Add("b");
			Subscriber.Instance.Subscribe("test.key", a);
			Subscriber.Instance.Subscribe("test.key", b);
			Subscriber.Instance.Subscribe("test.other", () => calls.Add("other"));
			Subscriber.Instance.Issue("test.key");
			Assert.Equal(new[] { "a", "b" }, calls);
			Subscriber.Instance.Unsubscribe("test.key", a);
			Subscriber.Instance.Unsubscribe("test.key", b);
		}

		[Fact]
		public void DuplicatesUnsubscribingAndCallbacksAddedDuringIssue()
		{
			int n = 0, late = 0;
			System.Action count = () => n++, lateOne = () => late++;
			System.Action addLate = () => Subscriber.Instance.Subscribe("test.dup", lateOne);
			// Issuing or unsubscribing a key that has no subscribers must not throw.
			Subscriber.Instance.Issue("test.unknown");
			Subscriber.Instance.Unsubscribe("test.unknown", count);
			Subscriber.Instance.Subscribe("test.dup", count);
			Subscriber.Instance.Subscribe("test.dup", count);
			Subscriber.Instance.Issue("test.dup");
			Assert.Equal(2, n);
			Subscriber.Instance.Unsubscribe("test.dup", count);
			Subscriber.Instance.Issue("test.dup");
			// The doubly subscribed count made n 2. One Unsubscribe removes one copy, so this
			// Issue adds 1 and n is 3. The next Unsubscribe removes the last copy, so n stays 3.
			Assert.Equal(3, n);
			Subscriber.Instance.Unsubscribe("test.dup", count);
			Subscriber.Instance.Issue("test.dup");
			Assert.Equal(3, n);
			// The emptied key is gone; a new subscription starts it again. One added during Issue waits for the next.
			Subscriber.Instance.Subscribe("test.dup", addLate);
			Subscriber.Instance.Issue("test.dup");
			// addLate subscribes lateOne during this Issue, but lateOne is not called in it. It
			// runs once on the next Issue, after addLate has been removed.
			Assert.Equal(0, late);
			Subscriber.Instance.Unsubscribe("test.dup", addLate);
			Subscriber.Instance.Issue("test.dup");
			Assert.Equal(1, late);
			Subscriber.Instance.Unsubscribe("test.dup", lateOne);
			// A callback that unsubscribes itself skips none after it.
			System.Action once = null;
			// once removes itself in the middle of Issue, and count, subscribed after it, still
			// runs: n goes from 3 to 4.
			once = () => Subscriber.Instance.Unsubscribe("test.dup", once);
			Subscriber.Instance.Subscribe("test.dup", once);
			Subscriber.Instance.Subscribe("test.dup", count);
			Subscriber.Instance.Issue("test.dup");
			Assert.Equal(4, n);
			Subscriber.Instance.Unsubscribe("test.dup", count);
		}
	}
}
