// Stand-in for the Unity engine's assets and scene components: textures, sprites, materials,
// renderers, animator, camera (100 screen pixels a world unit around the screen centre), audio
// (each play or stop is a log line) and 2D box colliders. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Bilinear }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public bool packed => false;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight) =>
			new Sprite { texture = texture, textureRect = rect, name = texture.name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public void SetTexture(string name, Texture value) => m_Values[name] = value;
		public void SetFloat(string name, float value) => m_Values[name] = value;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		/// <summary>The state last played (the stand-in's own, for the host).</summary>
		[NonSerialized] public string state;
		public void Play(string stateName) => state = stateName;
	}

	public class Camera : Behaviour
	{
		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			new Vector3(transform.position.x + (p.x - Screen.width / 2f) / 100f, transform.position.y + (p.y - Screen.height / 2f) / 100f, 0);
		public Vector3 WorldToScreenPoint(Vector3 p) =>
			new Vector3((p.x - transform.position.x) * 100f + Screen.width / 2f, (p.y - transform.position.y) * 100f + Screen.height / 2f, 0);
	}

	public class AudioClip : Object { public float length; }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		string Clip => clip ? clip.name : name;
		public void Play()
		{
			isPlaying = true;
			Host.Log("audio: play " + Clip);
		}
		public void Stop()
		{
			if (!isPlaying) return;
			isPlaying = false;
			Host.Log("audio: stop " + Clip);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract bool OverlapPoint(Vector2 point);
	}

	/// <summary>A box of `size`, scaled by the transform's lossyScale, around the transform's
	/// position.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 s = transform.lossyScale, c = transform.position;
			return Math.Abs(point.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(size.y * s.y) / 2;
		}
	}

	/// <summary>Reached on Android only; a plain stand-in.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) => default;
	}
}
