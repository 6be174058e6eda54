// Stand-in for the Unity engine: Resources (files under Resources/ beside the program) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		static readonly string[] s_TextKinds = { ".json", ".txt", ".xml", ".bytes" };
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			if (s_Loaded.TryGetValue(path, out asset) && asset) return asset;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file;
			foreach (string kind in s_TextKinds)
				if ((file = Locate(folder, path + kind)) != null)
					asset = new TextAsset(File.ReadAllBytes(file));
			if (asset == null && (file = Locate(folder, path + ".prefab")) != null) asset = Prefab.Load(file);
			if (asset == null) return null;
			asset.name = Path.GetFileName(path);
			s_Loaded[path] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// Finishes at once and unloads nothing here; Unity frees unused assets over the following
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		// Unity's resource paths ignore case, so each part of the path is matched without it.
		static string Locate(string folder, string relative)
		{
			string at = folder;
			foreach (string part in relative.Split('/', '\\'))
			{
				if (part.Length == 0) continue;
				string next = Path.Combine(at, part);
				if (!File.Exists(next) && !Directory.Exists(next))
				{
					next = null;
					if (Directory.Exists(at))
						foreach (string entry in Directory.EnumerateFileSystemEntries(at))
							if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase)) { next = entry; break; }
					if (next == null) return null;
				}
				at = next;
			}
			return File.Exists(at) ? at : null;
		}
	}
}
