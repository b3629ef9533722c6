// Stand-in for the Unity renderers, particles, text, sound and animation: nothing drawn or heard, state kept.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Material() { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		Material _material;
		public Material material
		{
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = new Color(1, 1, 1, 1);
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// These three methods store nothing in this stub. Unity's LineRenderer keeps the points
		/// and widths it is given.
		/// </summary>
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public int fontSize = 13;
	}

	// Emission shows nothing; `renderer` (Component's shortcut) is the Renderer on the same object.
	public class ParticleSystem : Component
	{
		public Color startColor = new Color(1, 1, 1, 1);
		public bool enableEmission = true;

		public void Emit(int count) { }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Plays for clip length / pitch seconds of real time, whatever Time.timeScale is (1 s without a clip), forever when looping.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public float volume = 1;
		bool playing;
		float remaining;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			remaining = (clip != null ? clip.length : 1f) / Math.Max(Math.Abs(pitch), 0.01f);
		}

		public void Stop() { playing = false; }

		protected internal override void EngineFrame(float deltaTime)
		{
			if (!playing || loop) return;
			remaining -= Time.unscaledDeltaTime;
			if (remaining <= 0) playing = false;
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	[Serializable]
	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1;
		public float time;
		public WrapMode wrapMode;
		public bool enabled;    // playing
	}

	// Named clips with a length; the host defines them with AddClip.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

		public void AddClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
		{
			AnimationState state = this[name];
			if (state == null) { state = new AnimationState(); states.Add(state); }
			state.name = name;
			state.length = length;
			state.wrapMode = wrapMode;
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		// Stops the other clips; a clip that is not already playing starts from time 0.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState other in states)
			{
				if (other != state) { other.enabled = false; other.time = 0; }
			}
			if (!state.enabled) state.time = 0;
			state.enabled = true;
			return true;
		}

		protected internal override void EngineFrame(float deltaTime)
		{
			foreach (AnimationState state in states)
			{
				if (!state.enabled) continue;
				state.time += state.speed * deltaTime;
				if (state.wrapMode == WrapMode.Loop)
				{
					if (state.length > 0) state.time = ((state.time % state.length) + state.length) % state.length;
				}
				else if (state.time >= state.length && state.speed > 0 || state.time <= 0 && state.speed < 0)
				{
					state.enabled = false;
					state.time = 0;
				}
			}
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Play does nothing in this stub. Unity's Animator switches to the named state.
		/// </summary>
		public void Play(string stateName) { }
	}
}
