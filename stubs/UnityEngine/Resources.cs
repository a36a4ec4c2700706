// Stand-in for Unity's engine (UnityEngine core): Resources (assets handed in by tests, else .json/.txt files under the build output's Resources/) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Stand-in only: Load(path) returns this asset. A GameObject (prefab) is taken out of the scene: it gets
		/// no messages or frames and outlives scene loads; Instantiate gives live copies.</summary>
		public static void Register(string path, Object asset)
		{
			_assets[path] = asset;
			var go = asset as GameObject ?? (asset as Component)?.gameObject;
			if (go != null) Engine.MakeAsset(go);
		}

		internal static void Clear() => _assets.Clear();

		public static Object Load(string path) => Load<Object>(path);

		/// <summary>The registered asset (a prefab's component for component types), else a TextAsset from
		/// Resources/path.json or .txt, else null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (_assets.TryGetValue(path, out var asset))
				return asset as T ?? (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null);
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (var extension in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		/// <summary>Nothing to free here.</summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}
