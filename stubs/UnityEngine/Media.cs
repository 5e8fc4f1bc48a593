// Engine stand-in: renderer, sound, animation, camera, GUI and physics are not rebuilt. Their
// types keep the values they are given so that a test can read them; a collider is a sphere.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>Keeps the last clip played.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1f, pitch = 1f;
		public bool loop, mute;
		public AudioClip clip;
		public AudioClip lastPlayed;
		public int playCount;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// PlayOneShot leaves isPlaying as it is, and Play keeps it true until Stop whatever the
		/// clip's length. In Unity isPlaying follows the sound that is actually playing.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot) { lastPlayed = oneShot; playCount++; }
		public void Play() { lastPlayed = clip; playCount++; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Blank pixels of the given size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>
		/// Nothing is read or uploaded, so EncodeToPNG always writes an all-black 8-bit RGB image.
		/// Unity would copy the pixels from the screen.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>The width and height read from a PNG's header.</summary>
		internal static Texture2D FromPNG(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return new Texture2D(8, 8);
			return new Texture2D((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
		}

		static void BigEndian(byte[] into, int at, uint value)
		{
			into[at] = (byte)(value >> 24); into[at + 1] = (byte)(value >> 16); into[at + 2] = (byte)(value >> 8); into[at + 3] = (byte)value;
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] bytes = new byte[12 + data.Length];
			BigEndian(bytes, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) bytes[4 + i] = (byte)type[i];
			Array.Copy(data, 0, bytes, 8, data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(bytes, 8 + data.Length, crc ^ 0xffffffff);
			png.Write(bytes, 0, bytes.Length);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { }
		/// <summary>
		/// The copy keeps the source's name as it is. Unity appends " (Instance)" to a renderer's
		/// instanced material.
		/// </summary>
		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		[NonSerialized] bool instanced;
		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!instanced) { sharedMaterial = new Material(sharedMaterial); instanced = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	/// <summary>An orthographic view: screen pixels map linearly to world units around the camera.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public static Camera main
		{
			get
			{
				foreach (Component c in Host.SceneComponents(typeof(Camera), true)) if (c.tag == "MainCamera") return (Camera)c;
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x * PixelsPerUnit + Screen.width / 2f, d.y * PixelsPerUnit + Screen.height / 2f, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.position + new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit, (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	[Serializable]
	public class AnimationState
	{
		public string name = string.Empty;
		public AnimationClip clip;
		public bool enabled;
		public float weight, normalizedTime, time, speed = 1f;
	}

	/// <summary>Keeps its clips and the name of the last one played or faded to.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public List<AnimationState> states = new List<AnimationState>();
		public string playing = string.Empty;
		public int sampleCount;

		public void AddClip(AnimationClip newClip, string newName)
		{
			states.Add(new AnimationState { name = newName, clip = newClip });
			if (clip == null) clip = newClip;
		}
		public int GetClipCount() { return states.Count; }
		public AnimationState this[string stateName] { get { return states.Find(s => s.name == stateName); } }
		public bool isPlaying { get { return playing != string.Empty; } }
		public bool Play() { if (clip == null) return false; playing = clip.name; return true; }
		/// <summary>
		/// Returns true for any name, even one with no matching state. Unity returns false for an
		/// unknown state. Nothing here ever finishes, so isPlaying stays true.
		/// </summary>
		public bool Play(string stateName) { playing = stateName; return true; }
		public void CrossFade(string stateName, float fadeLength) { playing = stateName; }
		public void Sample() { sampleCount++; }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	/// <summary>Keeps the last text drawn.</summary>
	public static class GUI
	{
		public static string lastLabel;
		public static GUIStyle lastStyle;
		public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; lastStyle = style; }
	}

	/// <summary>A sphere of the given radius around its object, on its object's layer.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger = true;
		/// <summary>
		/// Unity's base Collider has no radius, and isTrigger starts false there.
		/// </summary>
		public float radius = 0.5f;
	}

	public static class Physics
	{
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			Vector3 axis = end - start;
			float lengthSquared = Vector3.Dot(axis, axis);
			foreach (Collider c in Host.ActiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 p = c.transform.position;
				float t = lengthSquared > 0f ? Mathf.Clamp01(Vector3.Dot(p - start, axis) / lengthSquared) : 0f;
				if (Vector3.Distance(p, start + axis * t) < radius + c.radius) return true;
			}
			return false;
		}
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
