// Stand-in for Unity's engine: Resources (assets read from the Resources folder beside the program).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Load(path) looks for Resources/&lt;path&gt;.txt (a TextAsset), .view (a prefab, see ViewReader),
	/// .png/.jpg/.jpeg (a Texture2D of the image's size); none gives null. Each asset is read once.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			lock (s_Cache)
			{
				Object asset;
				if (s_Cache.TryGetValue(path, out asset))
					return asset;
				asset = Read(path);
				if (!ReferenceEquals(asset, null))
					s_Cache[path] = asset;
				return asset;
			}
		}

		public static T Load<T>(string path) where T : Object
		{
			return Convert(Load(path), typeof(T)) as T;
		}

		/// <summary>The asset as the given type: itself, a prefab's component of that type, or a prefab's AudioSource clip; else null.</summary>
		internal static object Convert(Object asset, Type type)
		{
			if (ReferenceEquals(asset, null))
				return null;
			if (type.IsInstanceOfType(asset))
				return asset;
			GameObject go = asset as GameObject;
			if (go == null)
				return null;
			if (type == typeof(AudioClip))
			{
				AudioSource source = (AudioSource)go.GetComponent(typeof(AudioSource));
				return source != null ? source.clip : null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return type.IsInstanceOfType(go.transform) ? go.transform : null;
			if (typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		static Object Read(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".txt"))
			{
				TextAsset text = new TextAsset();
				text.m_Text = File.ReadAllText(file + ".txt");
				text.name = name;
				return text;
			}
			if (File.Exists(file + ".view"))
				return ViewReader.Read(file + ".view");
			foreach (string ext in new string[] { ".png", ".jpg", ".jpeg" })
			{
				if (!File.Exists(file + ext))
					continue;
				int width, height;
				ImageSize(File.ReadAllBytes(file + ext), file + ext, out width, out height);
				Texture2D texture = new Texture2D(width, height);
				texture.name = name;
				return texture;
			}
			return null;
		}

		// Reads the size from a PNG's IHDR chunk or a JPEG's start-of-frame marker.
		static void ImageSize(byte[] b, string file, out int width, out int height)
		{
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return;
			}
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 8 < b.Length && b[i] == 0xFF)
				{
					int marker = b[i + 1];
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (b[i + 5] << 8) | b[i + 6];
						width = (b[i + 7] << 8) | b[i + 8];
						return;
					}
					if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
						i += 2;
					else
						i += 2 + ((b[i + 2] << 8) | b[i + 3]);
				}
			}
			throw new InvalidDataException(file + ": not a PNG or JPEG image with a readable size");
		}
	}
}
