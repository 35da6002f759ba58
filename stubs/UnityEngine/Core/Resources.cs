// Stand-in for UnityEngine.Resources, TextAsset and AssetBundle: assets by path from the host's prefab builders or from files under <app folder>/Resources; a blank placeholder for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };

		// A registered prefab (a template that never runs; Instantiate it), else a file, else an empty template
		// GameObject named after the path. The same object is returned for the same path.
		public static Object Load(string path)
		{
			Object asset;
			if (cache.TryGetValue(path, out asset) && asset != null) return asset;
			asset = Engine.BuildPrefab(path) ?? LoadFile(path);
			if (asset == null)
			{
				Engine.buildingAsset++;
				try { asset = new GameObject(path); }
				finally { Engine.buildingAsset--; }
			}
			cache[path] = asset;
			return asset;
		}

		static Object LoadFile(string path)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in textExtensions)
				if (File.Exists(basePath + ext))
				{
					TextAsset text = new TextAsset(File.ReadAllBytes(basePath + ext));
					text.name = Path.GetFileName(path);
					return text;
				}
			foreach (string ext in imageExtensions)
				if (File.Exists(basePath + ext))
				{
					int w, h;
					ImageSize(File.ReadAllBytes(basePath + ext), out w, out h);
					Texture2D texture = new Texture2D(w, h);
					texture.name = Path.GetFileName(path);
					return texture;
				}
			return null;
		}

		// width and height from a PNG header or a JPEG frame marker
		static void ImageSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return;
			}
			for (int i = 2; i + 9 < b.Length;)
			{
				if (b[i] != 0xFF) return;
				int marker = b[i + 1], length = (b[i + 2] << 8) | b[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (b[i + 5] << 8) | b[i + 6];
					w = (b[i + 7] << 8) | b[i + 8];
					return;
				}
				i += 2 + length;
			}
		}

		// all loaded objects of the type: scene objects, inactive ones too, and loaded templates
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindObjects(type, true); }

		// Nothing is held in memory that could be let go: the asset stays usable.
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	// No asset bundles are ever loaded here (WWW.assetBundle is null); Unload has nothing to free.
	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
