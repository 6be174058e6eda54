/*
 * Tracking event names for the parents swipe (loaded, success, timeout), each string equal to its
 * constant's name.
 */
namespace ValreRio.ValdaLor.Utils
{
	public static class TrackingConstants
	{
		public const string UI_PARENTS_SWIPE_LOADED		= "UI_PARENTS_SWIPE_LOADED";
		public const string UI_PARENTS_SWIPE_SUCCESS	= "UI_PARENTS_SWIPE_SUCCESS";
		public const string UI_PARENTS_SWIPE_TIMEOUT	= "UI_PARENTS_SWIPE_TIMEOUT";
	}
}
