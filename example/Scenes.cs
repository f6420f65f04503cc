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
			// What the scene file sets beyond the placeholders (what starts hidden, components beside the script).
			public Action<Component> Setup;
		}

		public static readonly Dictionary<string, Entry[]> Table = new Dictionary<string, Entry[]>
		{
			{ "Login", new[] { new Entry { Script = typeof(Syrevia.Login.GameLoginController) } } },
			{
				// The helpers come first: the GameManager looks them up by tag as it wakes.
				"Syrevia TLMN", new[]
				{
					new Entry { Script = typeof(Syrevia.ChatManager), Tag = "ChatManager", Setup = c => ((Syrevia.ChatManager)c)._panelContent.SetActive(false) },
					new Entry { Script = typeof(Syrevia.GetUserInfoInGame), Tag = "UserInfoInGame" },
					new Entry { Script = typeof(Syrevia.CaptureScreen), Tag = "CaptureDialog", Setup = c => ((Syrevia.CaptureScreen)c).captureDialog.SetActive(false) },
					new Entry { Script = typeof(SettingDialog), Tag = "SettingControl", Setup = c => ((SettingDialog)c).settingDialogObject.SetActive(false) },
					new Entry { Script = typeof(Canvas), Tag = "MessageManager" },
					new Entry { Script = typeof(Syrevia.TLMN.ButtonManager) },
					new Entry { Script = typeof(Syrevia.TLMN.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 4) }, Setup = TlmnTable }
				}
			}
		};

		// Empty seats, the play buttons, the card backs and marks start hidden; the table plays its sounds on its own object.
		private static void TlmnTable(Component c)
		{
			Syrevia.TLMN.GameManager table = (Syrevia.TLMN.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			foreach (GameObject hidden in new[] { table._btnReady, table._btnDanhBai, table._btnBoChon, table._btnBoLuot, table.demLaDialog })
			{
				hidden.SetActive(false);
			}
			foreach (Syrevia.TLMN.Player seat in table._players)
			{
				seat.cardBack.SetActive(false);
				seat.imgReady.SetActive(false);
				seat.gameObject.SetActive(false);
			}
		}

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
					entry.Setup?.Invoke(component);
				});
			}
		}
	}
}
