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
			string dir = Path.Combine(root, Path.GetDirectoryName(path)), name = Path.GetFileName(path);
			return Files(dir, type).Where(f => Path.GetFileNameWithoutExtension(f) == name).Select(Read).FirstOrDefault();
		}
		public static Object[] LoadAll(string path, Type type) { return Files(Path.Combine(root, path), type).Select(Read).ToArray(); }
		public static void UnloadAsset(Object asset) { }

		// Asset files in a folder (sorted by name) whose asset type fits.
		static IEnumerable<string> Files(string dir, Type type)
		{
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Where(f => type.IsAssignableFrom(AssetType(f)));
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
				// A material file holds the Resources path of its main texture.
				asset = new Material { mainTexture = Load(File.ReadAllText(file), typeof(Texture2D)) as Texture };
			}
			else asset = new Texture2D(1, 1);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public enum FilterMode { Bilinear }
	public enum TextureWrapMode { Clamp }

	public class Texture : Object
	{
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		internal Material Copy() { return (Material)MemberwiseClone(); }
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
		public void Play() { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}
}
