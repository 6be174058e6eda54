namespace Altetia.Data.Constants{
	public static class KLoggingGroups {

		// app startup group
		//		- includes logs for boot order, application start/stop, etc
		public const int GROUP_DEFAULT				= -100;
		/// <summary>
		/// Groups count up from -100 in steps of one. A new group should take -92 so values stay
		/// distinct.
		/// </summary>
		public const int GROUP_APP_STARTUP			= -99;
		public const int GROUP_ASSET_MANAGER		= -98;
		public const int GROUP_LIFE_CYCLE			= -97;
		public const int GROUP_INTERACTION_MANAGER	= -96;
		public const int GROUP_WEB_SERVICES			= -95;
		public const int GROUP_SERIALIZATION		= -94;		
		public const int GROUP_DISPLAY				= -93;

	}
}
