/*
 * App logging group ids; startup here is 0, not a negative value.
 */
namespace ValreRio.ValdaLor.Data.Constants{
	public static class LoggingConstants {
		public const int GROUP_APP_STARTUP			= 0;
	}
}
