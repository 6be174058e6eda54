/*
 * Reads the build number on Android by passing Unity's current activity to a static Java helper,
 * then disposes all three Java references before returning the string.
 */
using UnityEngine;

namespace Altetia.Plugins.BuildNumber
{
	public static class BuildNumberPlugin
	{
		public static string GetBuildNumber()
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

			//instantiate the java native class
			AndroidJavaClass jclass = new AndroidJavaClass("com.altetia.utils.AltetiaUtils");
			
			//Invoke static java method
			string str = jclass.CallStatic<string>("getBuildNumber", activity);     
			
			//dispose vars
			jclass.Dispose();
			activity.Dispose();
			jc.Dispose();

			return str;
		}
	}
}
