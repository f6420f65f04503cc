// Stand-in for Unity's built-in components (UnityEngine): Camera, Canvas, Animator, AudioSource, Renderer,
// SpriteRenderer. They keep the values set on them; nothing is rendered, animated or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera cam = GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
				return cam ?? Host.CreateSceneObject("Main Camera", "MainCamera").AddComponent<Camera>();
			}
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		// Stand-in only: every Play/Set* call in order, e.g. "Play(Idle)", "SetTrigger(win)", "SetFloat(speed,1)".
		public List<string> Calls { get; } = new List<string>();

		public float speed { get; set; } = 1f;

		public void Play(string stateName)
		{
			Calls.Add("Play(" + stateName + ")");
		}

		public void SetTrigger(string name)
		{
			Calls.Add("SetTrigger(" + name + ")");
		}

		public void SetBool(string name, bool value)
		{
			Set(name, value);
		}

		public void SetInteger(string name, int value)
		{
			Set(name, value);
		}

		public void SetFloat(string name, float value)
		{
			Set(name, value);
		}

		void Set(string name, object value)
		{
			parameters[name] = value;
			Calls.Add("Set" + (value is bool ? "Bool" : value is int ? "Integer" : "Float") + "(" + name + "," + value + ")");
		}

		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		// Stand-in only: the names of the clips played with PlayOneShot, in order.
		public List<string> Played { get; } = new List<string>();

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			Played.Add(clip.name);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }

		// No art is drawn: a renderer covers a one-unit square around its object, scaled with it.
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}
}

// The audio mixer's namespace, which scripts import without using: the mixer asset only, nothing mixes.
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}
