using System;
using System.Collections.Generic;
using Syrevia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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
			// What the scene's object held beyond its placeholders, set before Awake.
			public Action<Component> Content;
		}

		public static readonly Dictionary<string, Entry[]> Table = new Dictionary<string, Entry[]>
		{
			{ "Login", new[] { new Entry { Script = typeof(Syrevia.Login.GameLoginController) } } },
			{
				"Syrevia Games", new[]
				{
					new Entry { Script = typeof(SettingDialog), Tag = "SettingControl", Content = c => Closed((SettingDialog)c) },
					new Entry { Script = typeof(Syrevia.Game.King7XepHang), Tag = "XepHangDialog", Content = c => Tabs((Syrevia.Game.King7XepHang)c) }
				}
			},
			{
				// The helpers come first: the GameManager looks them up by tag as it wakes.
				"Syrevia TLMN", new[]
				{
					new Entry { Script = typeof(Syrevia.ChatManager), Tag = "ChatManager", Content = c => ((Syrevia.ChatManager)c)._panelContent.SetActive(false) },
					new Entry { Script = typeof(Syrevia.GetUserInfoInGame), Tag = "UserInfoInGame" },
					new Entry { Script = typeof(Syrevia.CaptureScreen), Tag = "CaptureDialog", Content = c => ((Syrevia.CaptureScreen)c).captureDialog.SetActive(false) },
					new Entry { Script = typeof(SettingDialog), Tag = "SettingControl", Content = c => ((SettingDialog)c).settingDialogObject.SetActive(false) },
					new Entry { Script = typeof(Canvas), Tag = "MessageManager" },
					new Entry { Script = typeof(Syrevia.TLMN.ButtonManager) },
					new Entry { Script = typeof(Syrevia.TLMN.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 4) }, Content = TlmnTable }
				}
			}
		};

		// Empty seats, the play buttons, dialogs, the card backs and marks start hidden; the table plays its sounds on its own object.
		private static void TlmnTable(Component c)
		{
			Syrevia.TLMN.GameManager table = (Syrevia.TLMN.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			foreach (GameObject hidden in new[] { table._btnReady, table._btnDanhBai, table._btnBoChon, table._btnBoLuot, table.demLaDialog, table.modalPanel.modalPanelObject })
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

		/// <summary>What the prefabs hold where the scripts rely on it, by Resources path.</summary>
		public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>
		{
			{ "Prefaps/hud/HUDCanvas", HudCanvas },
			{ "Prefaps/ModalPanel", prefab => prefab.GetComponent<ModalPanel>().modalPanelObject.SetActive(false) }
		};

		/// <summary>The settings dialog and its feedback dialog start closed.</summary>
		private static void Closed(SettingDialog dialog)
		{
			dialog.settingDialogObject.SetActive(false);
			dialog.gopYDialog.gameObject.SetActive(false);
		}

		/// <summary>Each leaderboard tab button holds its background image and its highlight image.</summary>
		private static void Tabs(Syrevia.Game.King7XepHang board)
		{
			foreach (GameObject tab in new[] { board.btnDaiGia.gameObject, board.btnThanTai.gameObject, board.btnDanhVong.gameObject, board.btnGameTypeEntity })
			{
				tab.AddComponent<Image>();
				new GameObject("highlight").AddComponent<Image>().transform.SetParent(tab.transform, false);
			}
		}

		/// <summary>Builds each scene from the table when the engine loads it.</summary>
		public static void Register()
		{
			SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
			foreach (KeyValuePair<string, Action<GameObject>> prefab in Prefabs)
			{
				Host.Prefabs[prefab.Key] = prefab.Value;
			}
		}

		/// <summary>
		/// The HUD: a canvas holding the floating menu and, beside it, the hidden mini game panels with
		/// their managers (Tài Xỉu: seven stake buttons, three dice; poker: three stake buttons, five reels
		/// and cards, three cards a reel), and the world chat.
		/// </summary>
		private static void HudCanvas(GameObject canvas)
		{
			HUDCanvas hud = canvas.transform.Find("Menu").GetComponent<HUDCanvas>();
			hud.MiniGameBackgroundPanel.SetParent(canvas.transform);
			foreach (GameObject panel in new[] { hud.obj3CayMini, hud.objPokerMini, hud.TaixiuMini })
			{
				panel.transform.SetParent(canvas.transform);
				panel.SetActive(false);
			}
			hud.obj3CayMini.GetComponent<Mini3CayCardManager>();
			MiniTaiXiuController taiXiu = hud.TaixiuMini.GetComponent<MiniTaiXiuController>();
			Host.FillArray(taiXiu, "ListBtnCuoc", 7);
			Host.FillArray(taiXiu, "ScoreAnimation", 3);
			MiniPokerCardManager poker = hud.objPokerMini.GetComponent<MiniPokerCardManager>();
			PokerPriceButton prices = hud.objPokerMini.transform.Find("Prices").GetComponent<PokerPriceButton>();
			Host.FillArray(prices, "ListButton", 3);
			Host.FillArray(prices, "ListPrice", 3);
			Host.FillArray(poker, "CardAniQuay", 5);
			Host.FillArray(poker, "cardNumber", 5);
			for (int i = 0; i < 5; i++)
			{
				poker.CardAniQuay[i].transform.GetChild(2);
				poker.cardNumber[i].transform.GetChild(2);
			}
			// The world chat panel the menu opens starts hidden; the popup manager beside it fills the panel's list.
			ChatPanel chat = hud.ChatPanel.GetComponent<ChatPanel>();
			chat.ChatPopupManager = hud.chatPopup.gameObject;
			chat.listMessagePanel = hud.chatPopup.listMessagePanel;
			hud.ChatPanel.SetActive(false);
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
					entry.Content?.Invoke(component);
				});
			}
		}
	}
}
