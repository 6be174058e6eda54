/*
 * Lets static code run Unity coroutines on one hidden host GameObject, created on first use and
 * kept across scene loads. Starting a coroutine returns null once KApplication.IS_QUITTING is set.
 * Stop calls have no such check, so they can create the host. Disposing the host clears the static
 * reference so that the next access builds a new one.
 */
using System.Collections;

namespace Altetia.Util
{
	using UnityEngine;

	using Altetia.Core;

	public class CoroutineUtil : KMonoBehaviour
	{
		static CoroutineUtil sz_instance;

		static CoroutineUtil GetInstance
		{
			get
			{
				if(sz_instance == null)
				{
					GameObject go = new GameObject("[Coroutine Util]");
					sz_instance = go.AddComponent<CoroutineUtil>();
					GameObject.DontDestroyOnLoad(go);
				}

				return sz_instance;
			}
		}

		public static Coroutine StartCoroutineFunction(string functionName)
		{
			if(KApplication.IS_QUITTING)
			{
				return null;
			}

			return GetInstance.StartCoroutine(functionName);
		}

		public static Coroutine StartCoroutineFunction(string functionName, object param)
		{
			if(KApplication.IS_QUITTING)
			{
				return null;
			}

			return GetInstance.StartCoroutine(functionName, param);
		}

		public static Coroutine StartCoroutineFunction(IEnumerator function)
		{
			if(KApplication.IS_QUITTING)
			{
				return null;
			}

			return GetInstance.StartCoroutine(function);
		}

		/// <summary>
		/// Unity's string overload only stops coroutines that were started by name.
		/// </summary>
		public static void StopCoroutineFunction(string functionName)
		{
			GetInstance.StopCoroutine (functionName);
		}

		public static void StopAllCoroutineFunctions()
		{
			GetInstance.StopAllCoroutines();
		}

		protected override void DisposeManaged ()
		{
			sz_instance = null;

			base.DisposeManaged ();
		}
	}
}
