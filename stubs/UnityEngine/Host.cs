// Stand-in for the Unity engine: the player loop, driven by the host program one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static float s_FixedTime;

		/// <summary>Scene builders run by Application.LoadLevel*(name); scenes are not written, so none by default.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		public static string PersistentDataPath { get; set; } = AppContext.BaseDirectory;

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetTouches(params Touch[] touches) { Input.Set(touches); }
		public static void TypeText(string text) { TouchScreenKeyboard.Type(text); }
		public static void SubmitText() { TouchScreenKeyboard.Submit(); }

		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.NextFrame();
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				if (b.m_Started || !b.m_Awoken || !Live(b)) continue;
				b.m_Started = true;
				if (Call(b, "Start") is IEnumerator routine) Coroutines.Start(b, routine, "Start");
			}
			// Runs every fixed step that fits since the last frame with no cap, unlike Unity,
			// which limits catch-up by Time.maximumDeltaTime.
			while (s_FixedTime + Time.fixedDeltaTime <= Time.time)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
			}
			Broadcast("Update");
			Coroutines.Resume();
			Broadcast("LateUpdate");
			EndOfFrame();
		}

		/// <summary>
		/// Only OnApplicationQuit is sent, whereas Unity goes on to send OnDisable and OnDestroy as
		/// it tears down the scene.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (Live(b)) Call(b, "OnApplicationQuit");
		}

		static void Broadcast(string method)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Started && Live(b)) Call(b, method);
		}

		internal static bool Live(MonoBehaviour b)
		{
			return !b.m_Destroyed && b.enabled && b.m_GameObject.activeInHierarchy;
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), method, args.Length);
			if (m == null) return null;
			try
			{
				return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
			}
			if (!b.m_EnableSent && Live(b))
			{
				b.m_EnableSent = true;
				Call(b, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour b)
		{
			Coroutines.Stop(b, null);
			if (!b.m_EnableSent) return;
			b.m_EnableSent = false;
			Call(b, "OnDisable");
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.m_Destroyed || !b.m_Awoken) return;
			if (b.enabled && b.m_GameObject.activeInHierarchy) Activate(b);
			else if (!b.enabled && b.m_EnableSent)
			{
				b.m_EnableSent = false;
				Call(b, "OnDisable");
			}
		}

		internal static void ActiveChanged(GameObject root, bool active)
		{
			Propagate(root, active, true);
		}

		static void Propagate(GameObject go, bool active, bool isRoot)
		{
			if (!isRoot && !go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
				if (active) { if (go.activeInHierarchy) Activate(b); }
				else Deactivate(b);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Propagate(child.gameObject, active, false);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void EndOfFrame()
		{
			for (int i = 0; i < s_Destroys.Count; i++)
			{
				if (s_Destroys[i].Value > Time.time) continue;
				Object obj = s_Destroys[i].Key;
				s_Destroys.RemoveAt(i--);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			// A Transform given on its own is left as it is, without the error Unity logs for
			// destroying a transform.
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>(go.Subtree());
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						Destroying(c);
				foreach (GameObject g in all)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					GameObject.s_All.Remove(g);
				}
				go.transform.Detach();
			}
			else if (obj is Component c && !(c is Transform))
			{
				Destroying(c);
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
			}
			else if (!(obj is Transform)) obj.m_Destroyed = true;
		}

		static void Destroying(Component c)
		{
			if (!(c is MonoBehaviour b) || b.m_Destroyed) return;
			Deactivate(b);
			if (b.m_Awoken) Call(b, "OnDestroy");
			s_Behaviours.Remove(b);
		}
	}
}
