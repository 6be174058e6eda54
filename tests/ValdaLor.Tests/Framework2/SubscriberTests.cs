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
			Subscriber.Instance.Subscribe("fw2.job", a);
			Subscriber.Instance.Subscribe("fw2.job", b);
			Subscriber.Instance.Subscribe("fw2.other", () => calls.Add("other"));
			Subscriber.Instance.Issue("fw2.job");
			Assert.Equal(new[] { "a", "b" }, calls);
			Subscriber.Instance.Unsubscribe("fw2.job", a);
			Subscriber.Instance.Unsubscribe("fw2.job", b);
		}

		[Fact]
		public void DuplicatesUnsubscribingAndCallbacksAddedDuringIssue()
		{
			int n = 0, late = 0;
			System.Action count = () => n++, lateOne = () => late++;
			System.Action addLate = () => Subscriber.Instance.Subscribe("fw2.dup", lateOne);
			Subscriber.Instance.Issue("fw2.unknown");
			Subscriber.Instance.Unsubscribe("fw2.unknown", count);
			Subscriber.Instance.Subscribe("fw2.dup", count);
			Subscriber.Instance.Subscribe("fw2.dup", count);
			Subscriber.Instance.Issue("fw2.dup");
			Assert.Equal(2, n);
			Subscriber.Instance.Unsubscribe("fw2.dup", count);
			Subscriber.Instance.Issue("fw2.dup");
			Assert.Equal(3, n);
			Subscriber.Instance.Unsubscribe("fw2.dup", count);
			Subscriber.Instance.Issue("fw2.dup");
			Assert.Equal(3, n);
			// The emptied key is gone; a new subscription starts it again. One added during Issue waits for the next.
			Subscriber.Instance.Subscribe("fw2.dup", addLate);
			Subscriber.Instance.Issue("fw2.dup");
			Assert.Equal(0, late);
			Subscriber.Instance.Unsubscribe("fw2.dup", addLate);
			Subscriber.Instance.Issue("fw2.dup");
			Assert.Equal(1, late);
			Subscriber.Instance.Unsubscribe("fw2.dup", lateOne);
			// A callback that unsubscribes itself skips none after it.
			System.Action once = null;
			once = () => Subscriber.Instance.Unsubscribe("fw2.dup", once);
			Subscriber.Instance.Subscribe("fw2.dup", once);
			Subscriber.Instance.Subscribe("fw2.dup", count);
			Subscriber.Instance.Issue("fw2.dup");
			Assert.Equal(4, n);
			Subscriber.Instance.Unsubscribe("fw2.dup", count);
		}
	}
}
