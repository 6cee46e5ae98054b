// Stand-in for the Unity engine (not rebuilt): Resources read from the copied Resources folder, and textures, materials, meshes, renderers, audio and particles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
			return Files(dir, type).Where(f => Path.GetFileNameWithoutExtension(f) == name).Select(Read).FirstOrDefault();
		}
		public static Object[] LoadAll(string path, Type type) { return Files(Path.Combine(root, path), type).Select(Read).ToArray(); }
		public static void UnloadAsset(Object asset) { }

		// Asset files in a folder (sorted by name) whose asset type fits.
		static IEnumerable<string> Files(string dir, Type type)
		{
			if (!Directory.Exists(dir)) return new string[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Where(f => AssetType(f) != null && type.IsAssignableFrom(AssetType(f)));
		}

		static Type AssetType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".xml": return typeof(TextAsset);
				case ".mat": return typeof(Material);
				case ".mesh": return typeof(Mesh);
				case ".png": return typeof(Texture2D);
				default: return null;
			}
		}

		static Object Read(string file)
		{
			Object asset;
			Type type = AssetType(file);
			if (type == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file));
			else if (type == typeof(Mesh)) asset = new Mesh();
			else if (type == typeof(Material))
			{
				// A material file holds the Resources path of its main texture, or nothing.
				string texture = File.ReadAllText(file).Trim();
				asset = new Material { mainTexture = texture.Length > 0 ? Load(texture, typeof(Texture2D)) as Texture : null };
			}
			else asset = ReadPng(file);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		// Only the size is read from the PNG header; the pixels are not needed.
		static Texture2D ReadPng(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(1, 1);
			return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void SetPixel(int x, int y, Color color) { Pixels()[Index(x, y)] = color; }
		public Color GetPixel(int x, int y) { return Pixels()[Index(x, y)]; }
		public void Apply() { }

		// Pixels are kept only once used (textures from files are blank placeholders).
		Color[] Pixels() { return pixels ?? (pixels = new Color[Math.Max(1, width * height)]); }
		int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		internal Material Copy() { return (Material)ShallowCopy(); }
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material shared;
		bool own;

		// Like Unity, the first read gives this renderer its own copy of a material it shares (e.g. with the prefab it was copied from).
		public Material material
		{
			get
			{
				if (!own) shared = shared == null ? new Material() : shared.Copy();
				own = true;
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}
}
