// Stands in for Unity's UnityEngine components and assets: Camera, AudioSource, Animation, Renderer, Light, textures, GUISkin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first camera on any live object, whatever its tag, whereas Unity's Camera.main
		/// wants the MainCamera tag.
		/// </summary>
		public static Camera main => Engine.objects.Where(o => !o.destroyed).Select(o => (Camera)o.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null);
		/// <summary>
		/// Returns the point unchanged, while Unity projects it through the camera into pixels.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) => p;
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, p - transform.position);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool loop;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public class AnimationState : TrackedReference
	{
		public string name;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string lastPlayed;
		public AnimationState this[string clip]
		{
			get { if (!states.TryGetValue(clip, out var s)) states[clip] = s = new AnimationState { name = clip }; return s; }
		}
		public bool Play(string clip) { lastPlayed = clip; return true; }
		public void CrossFade(string clip) => Play(clip);
		public void CrossFadeQueued(string clip) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class Collider : Component { }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D(string name) { this.name = name; }
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
	}

	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className) { }
	}
}

namespace UnityEngine.SocialPlatforms { }
