// Stand-in for UnityEngine.Resources (Unity engine): assets under EngineLoop.ResourcesFolder (Resources/ beside the
// built assemblies) as JSON files, Resources/<path>.json (AssetLoader.cs reads them). Each path is loaded once and
// cached until EngineLoop.Reset; paths match case-insensitively, as Unity's do. A missing path gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		private static Dictionary<string, string> s_Index;

		public static Object Load(string path) => LoadAsset(path);

		public static Object Load(string path, Type systemTypeInstance) => As(LoadAsset(path), systemTypeInstance);

		public static T Load<T>(string path) where T : Object => (T)As(LoadAsset(path), typeof(T));

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest();
			// The asset is loaded at once, so the request already holds it when returned, while
			// Unity loads in the background over later frames.
			request.m_Asset = As(LoadAsset(path), type);
			return request;
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string key = Key(path);
			var found = new List<Object>();
			var keys = new List<string>();
			foreach (string k in Index.Keys)
				if (key.Length == 0 || k == key || k.StartsWith(key + "/", StringComparison.Ordinal))
					keys.Add(k);
			keys.Sort(StringComparer.Ordinal);
			foreach (string k in keys)
			{
				Object asset = As(LoadAsset(k), systemTypeInstance);
				if (asset != null)
					found.Add(asset);
			}
			return found.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			var typed = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				typed[i] = (T)all[i];
			return typed;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var list = new List<T>();
			foreach (Object o in EngineLoop.FindLive(typeof(T), true))
				list.Add((T)o);
			return list.ToArray();
		}

		public static Object[] FindObjectsOfTypeAll(Type type) => new List<Object>(EngineLoop.FindLive(type, true)).ToArray();

		/// <summary>
		/// Nothing is unloaded in this stub, while Unity frees the assets that are no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		/// <summary>The asset as the requested type: a prefab gives its root GameObject or the root's component.</summary>
		private static Object As(Object asset, Type type)
		{
			if (asset == null || type == null || type.IsInstanceOfType(asset))
				return asset;
			if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
				return go.GetComponent(type);
			return null;
		}

		private static string Key(string path)
		{
			string key = (path ?? "").Replace('\\', '/').Trim().Trim('/');
			if (key.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
				key = key.Substring(0, key.Length - 5);
			return key.ToLowerInvariant();
		}

		private static Dictionary<string, string> Index
		{
			get
			{
				if (s_Index != null)
					return s_Index;
				s_Index = new Dictionary<string, string>();
				string root = EngineLoop.ResourcesFolder;
				if (Directory.Exists(root))
					foreach (string file in Directory.EnumerateFiles(root, "*.json", SearchOption.AllDirectories))
						s_Index[Key(Path.GetRelativePath(root, file))] = file;
				return s_Index;
			}
		}

		internal static Object LoadAsset(string path)
		{
			string key = Key(path);
			if (s_Cache.TryGetValue(key, out Object cached))
				return cached;
			string file = Path.Combine(EngineLoop.ResourcesFolder, (path ?? "").Trim().Trim('/') + ".json");
			if (!File.Exists(file) && !Index.TryGetValue(key, out file))
				return null;
			string name = Path.GetFileNameWithoutExtension(file);
			return AssetLoader.Load(file, name, asset => s_Cache[key] = asset);
		}

		internal static void ClearCache()
		{
			s_Cache.Clear();
			s_Index = null;
		}
	}
}
