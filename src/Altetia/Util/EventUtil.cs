/*
 * Extension methods that raise an event only when its delegate is non-null. The non-generic
 * version passes EventArgs.Empty, and the generic one passes the given args.
 */
using System;

using Altetia.Events;

namespace Altetia.Util
{
	public static class EventUtil
	{
		public static void NotifyEvent(this EventHandler handler, object sender)
		{
			if(handler != null)
			{
				handler(sender, EventArgs.Empty);
			}
		}

		public static void NotifyEvent<T>(this System.EventHandler<T> handler, object sender, T args) where T : EventArgs
		{
			if(handler != null)
			{
				handler(sender, args);
			}
		}
	}
}
