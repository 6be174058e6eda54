using UnityEngine;

namespace Altetia.Plugins.Locale
{
	/// <summary>
	/// Android-only wrappers around static methods of the native helper class.
	/// </summary>
	public static class LocalePlugin
	{
		/// <summary>
		/// Returns whatever the native helper returns, which may be null.
		/// </summary>
		public static string GetLanguageCode()
		{
			//instantiate the java native class
			AndroidJavaClass jclass = new AndroidJavaClass("com.altetia.utils.AltetiaUtils");
			
			//Invoke static java method
			string str = jclass.CallStatic<string>("getLanguageCode");     
			
			//dispose vars
			jclass.Dispose();
			
			return str;
		}        
		
		public static string GetRegionCode()
		{
			//instantiate the java native class
			AndroidJavaClass jclass = new AndroidJavaClass("com.altetia.utils.AltetiaUtils");
			
			//Invoke static java method
			string str = jclass.CallStatic<string>("getRegionCode");     
			
			//dispose vars
			jclass.Dispose();
			
			return str;
		}
	}
}
