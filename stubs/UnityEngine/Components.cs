// Stand-in for Unity's built-in components (UnityEngine): Camera, Canvas, Animator, AudioSource, Renderer,
// SpriteRenderer. They keep the values set on them; nothing is rendered, animated or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				return FindObjectOfType<Camera>() ?? Host.CreateSceneObject("Camera").AddComponent<Camera>();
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
		// Stand-in only: every Play/SetTrigger call in order, e.g. "Play(Idle)", "SetTrigger(win)".
		public List<string> Calls { get; } = new List<string>();

		public void Play(string stateName)
		{
			Calls.Add("Play(" + stateName + ")");
		}

		public void SetTrigger(string name)
		{
			Calls.Add("SetTrigger(" + name + ")");
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;

		// Stand-in only: the names of the clips played with PlayOneShot, in order.
		public List<string> Played { get; } = new List<string>();

		public void PlayOneShot(AudioClip clip)
		{
			Played.Add(clip.name);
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

// The audio mixer's namespace, which scripts import but call nothing in.
namespace UnityEngine.Audio
{
	internal static class NamespaceMarker
	{
	}
}
