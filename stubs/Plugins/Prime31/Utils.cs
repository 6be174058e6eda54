// Stand-in for Prime31's helpers: the object logger and the Android web view (prints the address).
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object value)
		{
			Debug.Log(JsonSerializer.Serialize(value, new JsonSerializerOptions { IncludeFields = true }));
		}
	}
}

public static class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		Debug.Log("[WebView] " + url);
	}
}
