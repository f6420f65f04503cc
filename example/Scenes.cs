using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// What each scene holds, in place of the engine's scene files: its scripts, their tags and the
	/// lengths of their seat arrays. Placeholders stand in for the rest of the scene's content.
	/// </summary>
	public static class Scenes
	{
		public class Entry
		{
			public Type Script;
			public string Tag;
			public (string Field, int Length)[] Arrays = Array.Empty<(string, int)>();
		}

		public static readonly Dictionary<string, Entry[]> Table = new Dictionary<string, Entry[]>
		{
			{ "Login", new[] { new Entry { Script = typeof(Syrevia.Login.GameLoginController) } } }
		};

		/// <summary>Builds each scene from the table when the engine loads it.</summary>
		public static void Register()
		{
			SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
		}

		private static void Build(string sceneName)
		{
			if (!Table.TryGetValue(sceneName, out Entry[] entries))
			{
				return;
			}
			foreach (Entry entry in entries)
			{
				GameObject go = Host.CreateSceneObject(entry.Script.Name, entry.Tag);
				Host.AddSceneComponent(go, entry.Script, component =>
				{
					foreach ((string field, int length) in entry.Arrays)
					{
						Host.FillArray(component, field, length);
					}
				});
			}
		}
	}
}
