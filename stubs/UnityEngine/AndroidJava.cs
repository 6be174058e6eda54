// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, answering the maker's Java helper from this machine.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private const string ACTIVITY = "com.unity3d.player.UnityPlayerActivity";
		protected readonly string m_ClassName;

		internal AndroidJavaObject(string className) { m_ClassName = className; }

		/// <summary>
		/// Call throws NotSupportedException for every method in this stub, unlike Unity, which
		/// invokes the Java method through JNI.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) { throw Unknown(methodName); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (m_ClassName == "com.altetia.utils.AltetiaUtils")
			{
				CultureInfo culture = CultureInfo.CurrentCulture;
				switch (methodName)
				{
					case "getLanguageCode":
						return (T)(object)(culture.Name.Length == 0 ? "" : culture.TwoLetterISOLanguageName);
					case "getRegionCode":
						try { return (T)(object)(culture.Name.Length == 0 ? "" : new RegionInfo(culture.Name).TwoLetterISORegionName); }
						catch (ArgumentException) { return (T)(object)""; }
					case "getBuildNumber":
						if (args.Length == 1 && args[0] is AndroidJavaObject && ((AndroidJavaObject)args[0]).m_ClassName == ACTIVITY)
						{
							Assembly entry = Assembly.GetEntryAssembly();
							Version v = entry != null ? entry.GetName().Version : null;
							return (T)(object)(v != null ? v.ToString() : "");
						}
						break;
				}
			}
			throw Unknown(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject(ACTIVITY);
			throw Unknown(fieldName);
		}

		private Exception Unknown(string member) { return new NotSupportedException("AndroidJava: " + m_ClassName + "." + member + " is not available on this machine"); }

		/// <summary>
		/// Dispose does nothing here, while in Unity it releases the JNI reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
