using System;
using System.Collections.Generic;
using System.Linq;
using Syrevia;
using Syrevia.Game;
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

		// The game list's and the lobby's inbox and top-up dialogs (three purchase buttons), closed.
		private static readonly Entry Inbox = new Entry { Script = typeof(King7HopThu), Tag = "InboxDialog", Content = c => Hide(((King7HopThu)c).PanelHolder) };
		private static readonly Entry TopUp = new Entry { Script = typeof(King7NapTien), Tag = "NapTienDialog", Arrays = new[] { ("btnPurchases", 3) }, Content = c => Hide(((King7NapTien)c).PanelHolder, ((King7NapTien)c).PanelNapTheHolder) };
		// The tables' helpers, found by tag: chat, player info, capture, settings, messages, invitations (closed).
		private static readonly Entry Chat = new Entry { Script = typeof(Syrevia.ChatManager), Tag = "ChatManager", Content = c => ((Syrevia.ChatManager)c)._panelContent.SetActive(false) };
		private static readonly Entry UserInfo = new Entry { Script = typeof(Syrevia.GetUserInfoInGame), Tag = "UserInfoInGame" };
		private static readonly Entry Capture = new Entry { Script = typeof(Syrevia.CaptureScreen), Tag = "CaptureDialog", Content = c => ((Syrevia.CaptureScreen)c).captureDialog.SetActive(false) };
		private static readonly Entry Settings = new Entry { Script = typeof(SettingDialog), Tag = "SettingControl", Content = c => Closed((SettingDialog)c) };
		private static readonly Entry Messages = new Entry { Script = typeof(Canvas), Tag = "MessageManager" };
		private static readonly Entry Invite = new Entry { Script = typeof(Syrevia.InviteManager), Tag = "InviteManager", Content = c => ((Syrevia.InviteManager)c).panelInvite.SetActive(false) };

		public static readonly Dictionary<string, Entry[]> Table = new Dictionary<string, Entry[]>
		{
			{ "Login", new[] { new Entry { Script = typeof(Syrevia.Login.GameLoginController) } } },
			// The dialogs come first: the screen's script looks them up as it wakes.
			{
				"Syrevia Games", new[]
				{
					Inbox,
					new Entry { Script = typeof(King7Friends), Tag = "FriendsDialog", Content = c => Hide(((King7Friends)c).PanelHolder) },
					TopUp,
					Settings,
					new Entry { Script = typeof(King7XepHang), Tag = "XepHangDialog", Content = c => Tabs((King7XepHang)c) },
					new Entry { Script = typeof(King7GamesController), Content = GameList }
				}
			},
			{
				"Syrevia Lobby", new[]
				{
					Inbox,
					TopUp,
					Settings,
					new Entry { Script = typeof(King7LobbyController), Content = Lobby }
				}
			},
			{
				// The helpers come first: the GameManager looks them up by tag as it wakes.
				"Syrevia TLMN", new[]
				{
					Chat, UserInfo, Capture, Settings, Messages,
					new Entry { Script = typeof(Syrevia.TLMN.ButtonManager) },
					new Entry { Script = typeof(Syrevia.TLMN.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 4) }, Content = TlmnTable }
				}
			},
			{
				// As the TLMN table, with the deck the cards are dealt from.
				"Syrevia Lieng", new[]
				{
					Chat, UserInfo, Capture, Settings, Messages,
					new Entry { Script = typeof(Image), Tag = "Stilt" },
					new Entry { Script = typeof(Syrevia.Lieng.ButtonManager) },
					new Entry { Script = typeof(Syrevia.Lieng.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 4) }, Content = LiengTable }
				}
			},
			{
				"Syrevia SamLoc", new[]
				{
					Chat, UserInfo, Capture, Settings, Messages,
					new Entry { Script = typeof(Syrevia.SamLoc.ButtonManager) },
					new Entry { Script = typeof(Syrevia.SamLoc.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 4) }, Content = SamTable }
				}
			},
			{
				// The helpers the buttons find by tag at each click, and the table.
				"Syrevia BaCay", new[]
				{
					Chat, Capture, Settings,
					new Entry { Script = typeof(Syrevia.BaCay.ButtonManager) },
					new Entry { Script = typeof(Syrevia.BaCay.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 8) }, Content = BaCayTable }
				}
			},
			{
				// The buttons find the table as they wake, so they come after it.
				"Syrevia XocDiaNew", new[]
				{
					Chat, Capture, Settings, Invite,
					new Entry { Script = typeof(Syrevia.XocDiaNew.GameManager), Tag = "GameManager", Arrays = new[] { ("_players", 8), ("_btnMucCuoc", 5), ("_btnKieuCuoc", 6), ("_imgKetQua", 4) }, Content = XocDiaTable },
					new Entry { Script = typeof(Syrevia.XocDiaNew.ButtonManager) }
				}
			},
			{ "Syrevia CoTuong", ChessTable(typeof(Syrevia.CoTuong.ButtonManager), typeof(Syrevia.CoTuong.GameManager), CoTuongTable) },
			{ "Syrevia CoUp", ChessTable(typeof(Syrevia.CoUp.ButtonManager), typeof(Syrevia.CoUp.GameManager), CoUpTable) },
			{
				"Syrevia Chan", new[]
				{
					Chat, UserInfo, Invite, Capture, Settings, Messages,
					new Entry { Script = typeof(Syrevia.Register.XuongU_Manager), Tag = "XuongUManager" },
					new Entry { Script = typeof(Syrevia.Chan.ResultDialog), Tag = "ResultDialog", Content = c => ((Syrevia.Chan.ResultDialog)c).panel.SetActive(false) },
					new Entry { Script = typeof(Syrevia.Chan.ButtonManager) },
					new Entry { Script = typeof(Syrevia.Chan.GameManager), Tag = "GameManager", Arrays = new[] { ("ListPlayers", 4) }, Content = ChanTable }
				}
			}
		};

		// Three cards a seat; empty seats, the action buttons, the raise panel and the seat labels start hidden.
		private static void LiengTable(Component c)
		{
			Syrevia.Lieng.GameManager table = (Syrevia.Lieng.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			Hide(table._btnReady.gameObject, table._btnLat3La.gameObject, table._btnTo.gameObject, table._btnTheo.gameObject, table._btnUpBo.gameObject,
				table.betPanel.gameObject, table.gameInfoTable);
			ThreeCardSeats(table._players);
		}

		// Three cards a seat; only the player's own seat (slot 0) opens a card by a drag. The seat's marks, labels and the seat start hidden.
		private static void ThreeCardSeats(Syrevia.Lieng.Player[] seats)
		{
			foreach (Syrevia.Lieng.Player seat in seats)
			{
				Host.FillArray(seat, "cardsArray", 3);
				foreach (Syrevia.BaCay.Card card in seat.cardsArray)
				{
					card._canFlip = seat == seats[0];
				}
				Hide(seat.imgReady, seat.imgAction.gameObject, seat.txtScore.gameObject, seat.TotalBet, seat.gameObject);
			}
		}

		// The deck (tag "Stilt") holds the card drawn for the banker; three cards a seat, one stake table row a seat.
		// Empty seats and their labels, the phases' buttons, the deck's card, the stake picker and the stake table start hidden.
		private static void BaCayTable(Component c)
		{
			Syrevia.BaCay.GameManager table = (Syrevia.BaCay.GameManager)c;
			table.stilt.tag = "Stilt";
			Host.FillArray(table.BetInfoManager, "Rows", table._players.Length);
			Hide(table._btnReady.gameObject, table._btnVaoGa.gameObject, table._btnDatCuoc.gameObject, table._btnNguaBai.gameObject, table._btnUpBo.gameObject,
				table.stilt.transform.GetChild(1).gameObject, table.betPanel.gameObject, table.BetInfoManager.PanelContent);
			ThreeCardSeats(table._players);
		}

		// Five stake levels, six sides, four coins of the result; empty seats, the other levels' highlights, the buttons of each phase, the coins and
		// the stake picker start hidden; the table plays its sounds on its own object.
		private static void XocDiaTable(Component c)
		{
			Syrevia.XocDiaNew.GameManager table = (Syrevia.XocDiaNew.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			Hide(table.betPanel.gameObject, table.btnDatLai.gameObject, table.btnDatX2.gameObject, table.btnLamCai.gameObject, table.btnHuyLamCai.gameObject,
				table.btnBanChan.gameObject, table.btnBanLe.gameObject, table.btnThuaChan.gameObject, table.btnThuaLe.gameObject, table.btnMoBat.gameObject,
				table.btnCanCua.gameObject, table.btnMuaChan.gameObject, table.btnMuaLe.gameObject, table.btnThemChan.gameObject, table.btnThemLe.gameObject);
			foreach (Component part in table._btnMucCuoc.Concat<Component>(table._btnKieuCuoc).Concat(table._imgKetQua).Concat(table._players))
			{
				part.gameObject.SetActive(false);
			}
			foreach (BasePlayer seat in table._players)
			{
				seat.imgReady.SetActive(false);
			}
			// Only the chosen stake level (the first, until a press) shows its highlight.
			foreach (Button level in table._btnMucCuoc.Skip(1))
			{
				level.GetComponent<Image>().enabled = false;
			}
		}

		// Empty seats, the play buttons, dialogs, the card backs and marks start hidden; the table plays its sounds on its own object.
		private static void TlmnTable(Component c)
		{
			Syrevia.TLMN.GameManager table = (Syrevia.TLMN.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			Hide(table._btnReady, table._btnDanhBai, table._btnBoChon, table._btnBoLuot, table.demLaDialog, table.modalPanel.modalPanelObject);
			foreach (Syrevia.TLMN.Player seat in table._players)
			{
				Hide(seat.cardBack, seat.imgReady, seat.gameObject);
			}
		}

		// As the TLMN table, with the Sâm declaration buttons hidden too.
		private static void SamTable(Component c)
		{
			Syrevia.SamLoc.GameManager table = (Syrevia.SamLoc.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			Hide(table._btnReady, table._btnSam, table._btnKhongSam, table._btnDanhBai, table._btnBoChon, table._btnBoLuot, table.modalPanel.modalPanelObject);
			foreach (Syrevia.SamLoc.Player seat in table._players)
			{
				Hide(seat.cardBack, seat.imgReady, seat.gameObject);
			}
		}

		/// <summary>A chess table: the helpers first, as the GameManager looks them up by tag as it wakes; two seats.</summary>
		private static Entry[] ChessTable(Type buttons, Type game, Action<Component> content)
		{
			return new[]
			{
				Chat, UserInfo, Capture, Settings, Messages,
				new Entry { Script = buttons },
				new Entry { Script = game, Tag = "GameManager", Arrays = new[] { ("_players", 2) }, Content = content }
			};
		}

		// Empty seats, turn marks, the ready, draw and resign buttons and the message box start hidden;
		// the board, 440 by 484 with its layer of cells, lies in a table of 1280 by 720.
		private static void CoTuongTable(Component c)
		{
			Syrevia.CoTuong.GameManager table = (Syrevia.CoTuong.GameManager)c;
			Board(table.transform, table._board, table._boardCanMove);
			Hide(table._btnReady, table._xinHoaButtonHolder, table._xinThuaButtonHolder, table.modalPanel.modalPanelObject);
			foreach (Syrevia.CoTuong.Player seat in table._players)
			{
				Hide(seat.turnActive, seat.imgReady, seat.gameObject);
			}
		}

		private static void Board(Transform table, GameObject board, GameObject cells)
		{
			((RectTransform)table).sizeDelta = new Vector2(1280, 720);
			((RectTransform)board.transform).sizeDelta = ((RectTransform)cells.transform).sizeDelta = new Vector2(440, 484);
		}

		private static void CoUpTable(Component c)
		{
			Syrevia.CoUp.GameManager table = (Syrevia.CoUp.GameManager)c;
			Board(table.transform, table._board, table._boardCanMove);
			Hide(table._btnReady, table._btnXinHoa.gameObject, table._btnXinThua.gameObject, table.modalPanel.modalPanelObject);
			foreach (Syrevia.CoUp.Player seat in table._players)
			{
				Hide(seat.turnActive, seat.imgReady, seat.gameObject);
			}
		}

		// Each seat lays its taken pairs and its thrown cards at two places; the play buttons, the
		// winner's and the pot's parts start hidden; the table plays its sounds on its own object.
		private static void ChanTable(Component c)
		{
			Syrevia.Chan.GameManager table = (Syrevia.Chan.GameManager)c;
			table.gameObject.AddComponent<AudioSource>();
			Hide(table._btnReady, table._btnBocBai, table._btnAnBai, table._btnDanhBai, table._btnDuoi, table._btnChiu, table._btnBoChiu, table._btnU,
				table._btnBoU, table._btnXuongTuDong, table._btnXemNoc, table.ChooseResultDialog, table._txtCardRemain.gameObject, table._txtGa.gameObject,
				table._imgGa.gameObject);
			foreach (Syrevia.Chan.Player seat in table.ListPlayers)
			{
				Host.FillArray(seat, "CardHolderBackground", 2);
			}
		}

		/// <summary>What the prefabs hold where the scripts rely on it, by Resources path.</summary>
		public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>
		{
			{ "Prefaps/hud/HUDCanvas", HudCanvas },
			{ "Prefaps/ModalPanel", prefab => prefab.GetComponent<ModalPanel>().modalPanelObject.SetActive(false) }
		};

		private static void Hide(params GameObject[] parts)
		{
			foreach (GameObject part in parts)
			{
				part.SetActive(false);
			}
		}

		/// <summary>
		/// The game list's panels, badges and the panels of its rewards and free-cash dialogs start hidden; its Xu
		/// balance label is the one the server's cash updates animate.
		/// </summary>
		private static void GameList(Component c)
		{
			King7GamesController games = (King7GamesController)c;
			Hide(games.panelThongBao, games.panelDialogPhone, games.btnNewMember.gameObject, games.imgEmailUnread.gameObject, games.imgFriendRequests.gameObject);
			Hide(games.king7DoiThuong.goMainPanel, games.king7DoiThuong.goMobileCardPanel);
			Hide(games.king7FreeCash.giftCodePanel, games.king7FreeCash.LoginDailyPanel, games.king7FreeCash.fbInvitePanel);
			games.btnNapTienK.GetComponentInChildren<Text>().gameObject.tag = "TextUserCash";
		}

		/// <summary>
		/// The lobby's panels start hidden. A table row holds one hidden table picture per table size, 2 to 9
		/// players, each with a seat image per player.
		/// </summary>
		private static void Lobby(Component c)
		{
			King7LobbyController lobby = (King7LobbyController)c;
			Hide(lobby.createTablePanel, lobby.passwordHintPanel, lobby.searchRoomPanel, lobby.leaderboardDialog, lobby.imgEmailUnread.gameObject);
			RoomEntity row = lobby.gameRoomEntity.GetComponent<RoomEntity>();
			Host.FillArray(row, "imgTableType", 8);
			for (int i = 0; i < 8; i++)
			{
				for (int seat = 0; seat < i + 2; seat++)
				{
					new GameObject("seat" + seat).AddComponent<Image>().transform.SetParent(row.imgTableType[i].transform);
				}
				Hide(row.imgTableType[i].gameObject);
			}
		}

		/// <summary>The settings dialog and its feedback dialog start closed.</summary>
		private static void Closed(SettingDialog dialog)
		{
			dialog.settingDialogObject.SetActive(false);
			dialog.gopYDialog.gameObject.SetActive(false);
		}

		/// <summary>Each leaderboard tab button holds its background image and its highlight image.</summary>
		private static void Tabs(King7XepHang board)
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
		/// their managers (Tài Xỉu: seven stake buttons and the cancel button, three dice, ten marks in the
		/// history strip and twenty in the list, hidden; poker: three stake buttons, five reels and cards, three
		/// cards a reel), and the world chat.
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
			MiniTaiXiuController taiXiu = hud.TaixiuMini.GetComponent<MiniTaiXiuController>();
			Host.FillArray(taiXiu, "ListBtnCuoc", 8);
			Host.FillArray(taiXiu, "ScoreAnimation", 3);
			Host.FillArray(taiXiu, "ListHistory", 10);
			Host.FillArray(taiXiu, "listLichSuShow", 20);
			Hide(Array.ConvertAll(taiXiu.ListHistory, mark => mark.gameObject));
			Hide(taiXiu.listLichSuShow.ConvertAll(mark => mark.gameObject).ToArray());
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
			MiniGameParts(hud, taiXiu, poker);
			// The world chat panel the menu opens starts hidden; the popup manager beside it fills the panel's list.
			ChatPanel chat = hud.ChatPanel.GetComponent<ChatPanel>();
			chat.ChatPopupManager = hud.chatPopup.gameObject;
			chat.listMessagePanel = hud.chatPopup.listMessagePanel;
			hud.ChatPanel.SetActive(false);
		}

		/// <summary>
		/// What the mini game panels hold beyond placeholders: the menu they show again on closing, the
		/// Tài and Xỉu marks, the guide, statistics and top-winner panels (hidden), a top-winner row of
		/// four texts (time, name, amount, result), and the poker reels: three cards one card height (186)
		/// apart, the resting card in the middle, ten cards turned a spin, each reel starting a little
		/// after the one before.
		/// </summary>
		private static void MiniGameParts(HUDCanvas hud, MiniTaiXiuController taiXiu, MiniPokerCardManager poker)
		{
			hud.obj3CayMini.GetComponent<Mini3CayCardManager>().HUDManager = taiXiu.HUDManager = poker.HUDManager = hud.gameObject;
			taiXiu.taiImage = Sprite.Create(new Texture2D(1, 1) { name = "tai" }, new Rect(0, 0, 1, 1), Vector2.zero);
			taiXiu.xiuImage = Sprite.Create(new Texture2D(1, 1) { name = "xiu" }, new Rect(0, 0, 1, 1), Vector2.zero);
			Hide(taiXiu.Guide, taiXiu.ThongKeTaiXiu, taiXiu.ThanhTich, poker.ThanhTich, poker.HuongDan);
			foreach (GameObject row in new[] { taiXiu.XepHangUser, poker.XepHangUser })
			{
				for (int i = 0; i < 4; i++)
				{
					new GameObject("text" + i).AddComponent<Text>().transform.SetParent(row.transform, false);
				}
			}
			for (int i = 0; i < poker.CardAniQuay.Length; i++)
			{
				Mini3CayCardAnimation reel = poker.CardAniQuay[i];
				reel.speedCard = 1860f;
				reel.timeToLoop = 10;
				reel.delayTime = 0.1f * i;
				for (int card = 0; card < 3; card++)
				{
					reel.transform.GetChild(card).localPosition = new Vector3(0f, 186f * (card - 2), 0f);
				}
			}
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
