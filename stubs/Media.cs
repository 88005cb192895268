// Stand-in for the game engine's (UnityEngine) media: audio (plain, logs what it plays), legacy
// animation clips with a length, materials and renderers, textures, gradients, and the script
// attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip (string name) => this.name = name;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;

		public void Play () => Debug.Log ("[AUDIO] " + name + " plays " + (clip ? clip.name : "nothing") + " at volume " + volume);
	}

	public class AnimationState
	{
		public string name;
		public float time, length;
		internal bool loop, playing;
		internal AnimationState Copy () => (AnimationState)MemberwiseClone ();
	}

	/// <summary>Named clips with a length, looping or once; one plays at a time.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState> ();

		public void AddClip (string name, float length, bool loop) => states.Add (new AnimationState { name = name, length = length, loop = loop });
		public AnimationState this[string name] => states.Find (s => s.name == name);
		public bool isPlaying => states.Exists (s => s.playing);
		public bool IsPlaying (string name) => this[name]?.playing == true;
		public IEnumerator GetEnumerator () => states.GetEnumerator ();

		/// <summary>Plays the first clip.</summary>
		public bool Play () => states.Count > 0 && Play (states[0].name);

		/// <summary>Stops the others and goes on from the state's time; an unknown name plays nothing.</summary>
		public bool Play (string name)
		{
			var state = this[name];
			if (state == null)
				return false;
			foreach (var s in states)
				if (s != state)
					s.playing = false;
			return state.playing = true;
		}

		/// <summary>Stops and rewinds every clip.</summary>
		public void Stop () => states.ForEach (s => { s.playing = false; s.time = 0; });

		internal void Advance (float dt)
		{
			foreach (var s in states.FindAll (s => s.playing)) {
				s.time += dt;
				if (s.time >= s.length - 1e-4f) {
					if (s.loop) {
						s.time %= s.length;
					} else {
						s.playing = false;
						s.time = 0;
					}
				}
			}
		}

		internal override Component Copy ()
		{
			var copy = (Animation)base.Copy ();
			copy.states = states.ConvertAll (s => s.Copy ());
			return copy;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D> ();

		public Material (string name) => this.name = name;
		public Material (Material source) : this (source.name) => textures = new Dictionary<string, Texture2D> (source.textures);
		public void SetTexture (string name, Texture2D texture) => textures[name] = texture;
		public Texture2D GetTexture (string name) => textures.GetValueOrDefault (name);
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		Material own;

		/// <summary>The renderer's own copy of its material, named "&lt;name&gt; (Instance)", as the engine makes it.</summary>
		public Material material {
			get {
				if ((object)own != sharedMaterial)
					sharedMaterial = own = new Material (sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				return own;
			}
			set => sharedMaterial = value;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public enum TextureWrapMode
	{
		Repeat, Clamp
	}

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; }
		public int height { get; }
		public TextureWrapMode wrapMode;

		public Texture2D (int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixels (Color[] colors) => colors.CopyTo (pixels, 0);
		public Color GetPixel (int x, int y) => pixels[y * width + x];
		public void Apply () { }
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey (Color color, float time) { this.color = color; this.time = time; }
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey (Color.white, 0), new GradientColorKey (Color.white, 1) };

		/// <summary>Interpolates between the colour keys; before the first and after the last it holds.</summary>
		public Color Evaluate (float time)
		{
			var keys = colorKeys;
			for (int i = 0; i < keys.Length; i++)
				if (time <= keys[i].time)
					return i == 0 ? keys[0].color : Color.Lerp (keys[i - 1].color, keys[i].color, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].color;
		}
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	public class HideInInspector : Attribute
	{
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}
}
