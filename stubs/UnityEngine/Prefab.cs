// Stand-in for the Unity engine: prefabs, read from the JSON files under Resources (an inactive asset hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	static class Prefab
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		/// <summary>
		/// Unity reads prefabs from its own serialized assets, not JSON; here the hierarchy is
		/// rebuilt first, then fields are wired by child names, then the listed fields are set, so
		/// a listed field overrides a name-wired one.
		/// </summary>
		internal static GameObject Load(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				List<KeyValuePair<GameObject, JsonElement>> nodes = new List<KeyValuePair<GameObject, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, nodes);
				foreach (var node in nodes)
					foreach (Component c in node.Key.m_Components)
						WireByName(c);
				foreach (var node in nodes)
				{
					JsonElement fields;
					if (node.Value.TryGetProperty("fields", out fields))
						foreach (JsonProperty p in fields.EnumerateObject())
							SetField(node.Key, p.Name, p.Value, root);
				}
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<GameObject, JsonElement>> nodes)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			// The root is left inactive, so the whole asset hierarchy stays out of
			// FindObjectsOfType and the ray casts built on it, much as a prefab asset in Unity is
			// not part of the scene.
			if (parent == null) go.SetActive(false);
			else go.transform.SetParent(parent, false);
			nodes.Add(new KeyValuePair<GameObject, JsonElement>(go, e));
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement name in v.EnumerateArray())
				{
					Type type = FindType(name.GetString());
					if (type == null) Debug.LogError("Prefab " + go.name + ": no component type " + name.GetString());
					else go.AddComponent(type);
				}
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), go, null);
			if (e.TryGetProperty("layer", out v)) go.layer = v.ValueKind == JsonValueKind.Number ? v.GetInt32() : LayerMask.NameToLayer(v.GetString());
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("size", out v)) SetSize(go, (Vector3)Convert(v, typeof(Vector3), go, null), v.GetArrayLength() > 2);
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					Build(child, go.transform, nodes);
			if (parent != null && e.TryGetProperty("active", out v) && !v.GetBoolean()) go.SetActive(false);
			return go;
		}

		static void SetSize(GameObject go, Vector3 size, bool hasDepth)
		{
			foreach (Component c in go.m_Components)
			{
				if (c is BoxCollider2D b2) b2.size = new Vector2(size.x, size.y);
				else if (c is BoxCollider b3) b3.size = new Vector3(size.x, size.y, hasDepth ? size.z : b3.size.z);
				else if (c is Renderer r) r.localBounds = new Bounds(Vector3.zero, size);
			}
		}

		// The assemblies loaded beside this engine (a host may load the game more than once, each in its own context).
		static System.Runtime.Loader.AssemblyLoadContext Loaded { get { return System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly); } }

		static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			found = Search(name, new List<Assembly>(Loaded.Assemblies).ToArray());
			if (found == null)
			{
				// Assemblies load lazily: look in the ones the loaded assemblies reference, too.
				List<Assembly> more = new List<Assembly>();
				foreach (Assembly a in Loaded.Assemblies)
					foreach (AssemblyName r in a.GetReferencedAssemblies())
						try { more.Add(Loaded.LoadFromAssemblyName(r)); } catch (Exception) { }
				found = Search(name, more.ToArray());
			}
			if (found != null) s_Types[name] = found;
			return found;
		}

		static Type Search(string name, Assembly[] assemblies)
		{
			foreach (Assembly a in assemblies)
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
			}
			return null;
		}

		static bool Serialized(FieldInfo f)
		{
			return (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
		}

		/// <summary>
		/// Unity has no such step: each serialized Object-typed field whose name matches a
		/// descendant gets that object, its transform or its component of the field's type.
		/// </summary>
		static void WireByName(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!Serialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					GameObject target = Find(c.gameObject, f.Name, false);
					if (target == null) continue;
					object value = Pick(target, f.FieldType);
					if (value != null) f.SetValue(c, value);
				}
		}

		// The nearest descendant (breadth first, inactive ones too) with the name; the object itself if allowed.
		static GameObject Find(GameObject from, string name, bool includeSelf)
		{
			Queue<Transform> queue = new Queue<Transform>();
			if (includeSelf) queue.Enqueue(from.transform);
			else foreach (Transform c in from.transform.m_Children) queue.Enqueue(c);
			while (queue.Count > 0)
			{
				Transform t = queue.Dequeue();
				if (t.gameObject.name == name) return t.gameObject;
				foreach (Transform c in t.m_Children) queue.Enqueue(c);
			}
			return null;
		}

		static object Pick(GameObject go, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object)) return go;
			if (type == typeof(Transform)) return go.transform;
			return go.GetComponent(type);
		}

		static void SetField(GameObject go, string name, JsonElement value, GameObject root)
		{
			foreach (Component c in go.m_Components)
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					FieldInfo f = t.GetField(name, Fields);
					if (f != null) { f.SetValue(c, Convert(value, f.FieldType, go, root)); return; }
					PropertyInfo p = t.GetProperty(name, Fields);
					if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, go, root)); return; }
				}
			Debug.LogError("Prefab " + go.name + ": no component has a field " + name);
		}

		/// <summary>
		/// A string given for an Object field names an object, with any leading '#' dropped,
		/// searched from this object down and then from the root down; in Unity a reference would
		/// be stored in the asset instead.
		/// </summary>
		static object Convert(JsonElement v, Type type, GameObject go, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(type))
			{
				string name = v.GetString().TrimStart('#');
				GameObject target = Find(go, name, true) ?? (root != null ? Find(root, name, true) : null);
				if (target == null) Debug.LogError("Prefab " + go.name + ": no object named " + name);
				return target == null ? null : Pick(target, type);
			}
			if (type.IsArray)
			{
				Array a = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray()) a.SetValue(Convert(item, type.GetElementType(), go, root), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], go, root));
				return list;
			}
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
			{
				float[] n = new float[4] { 0f, 0f, 0f, 1f };
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray()) n[i++] = item.GetSingle();
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				return new Color(n[0], n[1], n[2], n[3]);
			}
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
			return JsonSerializer.Deserialize(v.GetRawText(), type);
		}
	}
}
