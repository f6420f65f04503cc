// Stand-in for Unity's assets and Resources (UnityEngine): a TextAsset is read from a file shipped under the output's
// Resources/ folder; any other asset (sprite, clip, texture, prefab, missing text) is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!cache.TryGetValue((path, systemTypeInstance), out Object asset) || !asset)
			{
				cache[(path, systemTypeInstance)] = asset = Make(path, systemTypeInstance);
			}
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		static Object Make(string path, Type type)
		{
			string name = path.Split('/').Last();
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
			if (type == typeof(TextAsset) || type == typeof(Object) && file != null)
			{
				return new TextAsset(file == null ? new byte[0] : File.ReadAllBytes(file)) { name = name };
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, true) { placeholder = true };
				if (Host.Prefabs.TryGetValue(path, out Action<GameObject> content))
				{
					content(go);
				}
				return type == typeof(Object) || type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (type == typeof(Sprite))
			{
				return Sprite.Create(new Rect(0, 0, 100, 100), name);
			}
			if (type == typeof(Texture) || type == typeof(Texture2D))
			{
				return new Texture2D(100, 100) { name = name };
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
			{
				return null;
			}
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// A PNG gives its size from the IHDR header; anything else gives a blank 1x1 texture.
		internal static Texture2D FromBytes(byte[] data)
		{
			bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			return png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(1, 1);
		}

		static int BigEndian(byte[] d, int i)
		{
			return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
		}
	}

	public class Sprite : Object
	{
		Sprite()
		{
		}

		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(rect, texture != null ? texture.name : "");
		}

		internal static Sprite Create(Rect rect, string name)
		{
			return new Sprite { rect = rect, name = name };
		}
	}

	public class AudioClip : Object
	{
		AudioClip()
		{
		}

		// Seconds; a blank clip has none.
		public float length => 0f;
	}
}
