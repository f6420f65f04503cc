/*
 * Opens the leaderboard, settings, feedback, logout and world-chat screens from the game list and
 * checks both what they show and the requests they send. RanksAnswered installs a leaderboard
 * reply that echoes the asked type and game, so Asked lists every request as type|game and a test
 * can tell which tab or period a shown list came from. Lit reads a tab's highlight, RichRows the
 * richest-list rows and ChatRows the chat texts. Run moves the scene forward so replies and
 * animations settle.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Syrevia;
using Syrevia.ChatPopup;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Leaderboard, settings, feedback and world chat, reached as a player opens them.</summary>
	public class SocialTests : Screens
	{
		private static King7XepHang Board => Find<King7XepHang>();

		private static SettingDialog Settings => Find<SettingDialog>();

		/// <summary>The server answers GET_LEADER_BOARD with the given players, echoing the type and game asked for.</summary>
		private void RanksAnswered(params string[] names)
		{
			Server.Respond("GET_LEADER_BOARD", req =>
			{
				// Every name gets the same values, 7 wins of 20 games and 2.5 stars, plus 1,500 K
				// cash below, so row texts such as 1,500 and 7/20 are predictable.
				SFSObject reply = Obj("leaderboardType", req.GetUtfString("type"), "leaderboardGame", req.GetUtfString("game_type"), "leaderboardUserName", names,
					"leaderboardVipName", names.Select(n => "VIP 1").ToArray(), "leaderboardAvatar", names.Select(n => "1").ToArray(),
					"leaderboardTotalGame", names.Select(n => 20).ToArray(), "leaderboardWinGame", names.Select(n => 7).ToArray());
				reply.PutDoubleArray("leaderboardAmt_K", names.Select(n => 1500.0).ToArray());
				reply.PutDoubleArray("leaderboardAmt_S", names.Select(n => 0.0).ToArray());
				reply.PutDoubleArray("leaderboardStar", names.Select(n => 2.5).ToArray());
				return reply;
			});
		}

		/// <summary>
		/// A null game_type concatenates as empty, so the richest tab with no game is recorded as
		/// daigia|.
		/// </summary>
		private string[] Asked => Server.RequestsOf("GET_LEADER_BOARD").Select(r => r.Params.GetUtfString("type") + "|" + r.Params.GetUtfString("game_type")).ToArray();

		/// <summary>
		/// Alpha of the second Image under the tab: these assertions expect 1 for the lit tab and 0
		/// for the others.
		/// </summary>
		private static float Lit(Component tab) => tab.GetComponentsInChildren<Image>()[1].color.a;

		private static UserLeaderBoardEntity[] RichRows => Board.transformUserList.GetComponentsInChildren<UserLeaderBoardEntity>();

		[Fact]
		public void LeaderboardOpensOnTheRichestWithMedalsAndCloses()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			RanksAnswered("An", "Binh", "Chi", "Dung");
			Games.btnLeaderBoard_Click();
			Run(1f);
			// Opening asks only for the richest list, with no game.
			Assert.Equal(new[] { "daigia|" }, Asked);
			Assert.Equal(new[] { "An", "Binh", "Chi", "Dung" }, RichRows.Select(r => r.txtUserName.text));
			Assert.Equal(new[] { "ppup-xephang-1", "ppup-xephang-2", "ppup-xephang-3" }, RichRows.Take(3).Select(r => r.imgHuyChuong.sprite.name));
			Assert.False(RichRows[3].imgHuyChuong.gameObject.activeSelf);
			// Richest rows format K cash with separators and hide the star holder.
			Assert.Equal(("1,500", false), (RichRows[0].txtAmt_K.text, RichRows[0].starHolder.activeSelf));
			Assert.Equal(1f, Lit(Board.btnDaiGia));
			Board.Close_OnClick();
			Run(1f);
			// After the close animation, the panel's first child is scaled to zero.
			Assert.Equal(Vector3.zero, Board.PanelHolder.transform.GetChild(0).localScale);
		}

		[Fact]
		public void ALateReplyIsCachedWithoutReplacingTheTabShown()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			RanksAnswered("An", "Binh");
			Games.btnLeaderBoard_Click();
			Run(1f);
			// From here every reply carries a single name, so a list showing it came from a
			// request made after this line.
			RanksAnswered("Zed");
			Board.ChangeTab(2);
			// Tab 2 is asked and tab 1 is chosen again before the reply arrives; the reply must be
			// stored for tab 2 while tab 1 keeps its list.
			Board.ChangeTab(1);
			Run();
			Assert.Equal(new[] { "An", "Binh" }, RichRows.Select(r => r.txtUserName.text));
			// Back on tab 2, the stored late reply is shown.
			Board.ChangeTab(2);
			Run();
			Assert.Equal(new[] { "Zed" }, RichRows.Select(r => r.txtUserName.text));
		}

		// A game tab after a skipped Xóc Đĩa zone lights its own button; sub-tabs ask per period; re-opening shows the cached richest list.
		[Fact]
		public void GameTabsSkipXocDiaLightTheirOwnButtonAndResultsAreCached()
		{
			ReviewFinished();
			OpenGames(null, "TLMN", "XocDia", "SamLoc");
			RanksAnswered("An", "Binh");
			Games.btnLeaderBoard_Click();
			Run(1f);
			// The XocDia zone gets no game button, so game button 1 belongs to SamLoc.
			Assert.Equal(new[] { "GAME TLMN", "GAME SAMLOC" }, Board.lstButtonGameTypes.Select(Label));
			Board.ChangeTab(3);
			Run();
			// Tab 3 rows hide the cash holder.
			Assert.False(RichRows[0].cashHolder.activeSelf);
			// Pressed twice before the reply: both replies are taken, the list showing one.
			Board.lstButtonGameTypes[1].onClick.Invoke();
			Board.lstButtonGameTypes[1].onClick.Invoke();
			Run();
			// Game button 1 is lit, while game button 0 and the richest tab are dark.
			Assert.Equal(new[] { 0f, 1f, 0f }, Board.lstButtonGameTypes.Select(Lit).Append(Lit(Board.btnDaiGia)));
			Assert.Equal(new[] { "7/20", "7/20" }, Board.transformUserList.GetComponentsInChildren<UserLeaderBoardGameEntity>().Select(row => row.txtTotalGame.text));
			// Rank type 1 asks the same game for the week period.
			Board.lstRankType[1].GetComponent<Button>().onClick.Invoke();
			Run();
			Board.Close_OnClick();
			Games.btnLeaderBoard_Click();
			Run(1f);
			// Only one richest request in all: re-opening reused the cached list instead of asking
			// again.
			Assert.Equal(new[] { "daigia|", "topvip|", "day|SamLoc", "day|SamLoc", "week|SamLoc" }, Asked);
			Assert.Equal(new[] { "An", "Binh" }, RichRows.Select(r => r.txtUserName.text));
			// After re-opening, the richest tab is lit again and both game buttons are dark.
			Assert.Equal(new[] { 0f, 0f, 1f }, Board.lstButtonGameTypes.Select(Lit).Append(Lit(Board.btnDaiGia)));
		}

		[Fact]
		public void SettingsToggleAndKeepEachSwitchSoundReachesTheTableAndEmptyLinksSaySo()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			// A single music source placed in the static list lets the sound toggle's effect be
			// read as its volume.
			AudioSource music = new GameObject("music").AddComponent<AudioSource>();
			SettingDialog.audioSourceList = new List<AudioSource> { music };
			// With an empty fan page, the forum button shows a notice rather than opening a page.
			GameUserData.SetFanPage("");
			Games.btnSetting_Click();
			Settings.btnSound.onClick.Invoke();
			Settings.btnVibrate.onClick.Invoke();
			Settings.btnBlockInvite.onClick.Invoke();
			// One press each turns sound off, vibration off (0) and invite blocking on (1), the
			// last two stored in PlayerPrefs.
			Assert.Equal((0f, "setting_off", 0, 1), (music.volume, Settings.iconSound.sprite.name, PlayerPrefs.GetInt("syrevia_vibrate"), PlayerPrefs.GetInt("syrevia_blockinvite")));
			Settings.btnLuatChoi.onClick.Invoke();
			Assert.Equal("Đang cập nhật nội dung", Modal);
			Settings.btnDienDan.onClick.Invoke();
			Assert.Equal("Diễn đàn đang được nâng cấp. Mời bạn ghé thăm sau.", Modal);
			Settings.btnTroGiup.onClick.Invoke();
			Assert.Equal("http://cardgame.example/", Host.OpenedUrls.Last());
			// The settings button toggles, so a second press hides the dialog.
			Games.btnSetting_Click();
			Assert.False(Settings.settingDialogObject.activeSelf);
		}

		// After choosing a game the player is on that game's server; logging out reports offline for it.
		[Fact]
		public void LogoutFromTheLobbyConfirmsReportsOfflineForTheGameServerAndQuits()
		{
			OpenGames(null, "TLMN");
			// Choosing the tile moves the player to that game's lobby, and the offline report must
			// carry that game's server id.
			ClickTile("TLMN");
			Lobby.SettingClick();
			Lobby.settingDialog.btnLogout.onClick.Invoke();
			Assert.Equal("Bạn chắc chắn muốn thoát game ?", Modal);
			// Confirming sends state 0 for srv-TLMN, drops the connection and asks the app to
			// quit.
			ClickModal();
			ISFSObject offline = Server.LastRequest("PLAYER_CHANGE_STATE").Params;
			Assert.Equal((0, "srv-TLMN"), (offline.GetInt("state"), offline.GetUtfString("gameServerId")));
			Assert.False(Scripts.Network.ConnectionManager.Connection.IsConnected);
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void FeedbackNeedsTextThenIsSentClearedAndThanked()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			Games.btnSetting_Click();
			Settings.btnGopY.onClick.Invoke();
			GopYDialog feedback = Settings.gopYDialog;
			Assert.True(feedback.gameObject.activeSelf);
			// Empty text is rejected on the device, with no GUI_GOP_Y request.
			feedback.BtnSendClick();
			Assert.Equal("Bạn chưa nhập nội dung góp ý", Modal);
			Assert.Null(Server.LastRequest("GUI_GOP_Y"));
			feedback.txtNoiDung.text = "Thêm bàn Sâm";
			feedback.BtnSendClick();
			Run();
			Assert.Equal("Thêm bàn Sâm", Server.LastRequest("GUI_GOP_Y").Params.GetUtfString("noiDungGopY"));
			Assert.Equal(("", "Cám ơn bạn đã đóng góp ý kiến cho King 7.", false), (feedback.txtNoiDung.text, Modal, feedback.gameObject.activeSelf));
		}

		/// <summary>
		/// Texts of the chat rows in display order, including any colour markup.
		/// </summary>
		private static string[] ChatRows(ChatPopupManager chat)
		{
			return chat.listMessagePanel.GetComponentsInChildren<Syrevia.SmsItem>().Select(row => row.message.text).ToArray();
		}

		[Fact]
		public void WorldChatShowsTheColouredHistorySendsAndCloses()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			// Senders whose type has an entry in the colour table get name and text colours. Type
			// x has none and stays plain, and content containing braces is shown as typed.
			Server.Respond("CHAT_HISTORY", req => Obj("message_list", "[{\"Sender\":\"An\",\"Content\":\"Chào\",\"SenderType\":\"vip\"},{\"Sender\":\"Binh\",\"Content\":\"Hi\",\"SenderType\":\"x\"},{\"Sender\":\"Chi\",\"Content\":\":-{\",\"SenderType\":\"vip\"}]",
				"color", "[{\"type\":\"vip\",\"nameColor\":\"#ff0\",\"textColor\":\"#fff\"}]"));
			HUDCanvas hud = HUDCanvas.Instance;
			Assert.Empty(Server.RequestsOf("CHAT_HISTORY"));
			hud.open_chat_panel();
			Run();
			ChatPopupManager chat = hud.chatPopup;
			Assert.Single(Server.RequestsOf("CHAT_HISTORY"));
			string[] history = { "<color=#ff0>An:  </color><color=#fff>Chào</color>", "Binh: Hi", "<color=#ff0>Chi:  </color><color=#fff>:-{</color>" };
			Assert.Equal(history, ChatRows(chat));
			// Saved so the test can check that re-opening puts the list back where it was.
			float listY = chat.listMessagePanel.transform.localPosition.y;

			// Empty input sends nothing.
			chat.Send_OnClick();
			Assert.Null(Server.LastRequest("CHAT_SEND_MESS"));
			chat.txtMessage.text = "xin chào";
			chat.Send_OnClick();
			Assert.Equal(("xin chào", ""), (Server.LastRequest("CHAT_SEND_MESS").Params.GetUtfString("message"), chat.txtMessage.text));
			// The pushed message has an empty chatColor, yet it is coloured through its vip type
			// using the table loaded with the history.
			Server.Push("CHAT_SEND_MESS", Obj("userName", "Player One", "message", "xin chào", "userType", "vip", "chatColor", "{}"));
			Run();
			Assert.Equal("<color=#ff0>Player One:  </color><color=#fff>xin chào</color>", ChatRows(chat).Last());
			Server.Push("CHAT_SEND_MESS", Obj("userName", "Player One", "message", "{:-}", "userType", "vip", "chatColor", "{}"));
			Run();
			Assert.Equal("<color=#ff0>Player One:  </color><color=#fff>{:-}</color>", ChatRows(chat).Last());

			// Hiding tells the server with CHAT_DEACTIVED and scales the popup to zero.
			chat.Hide();
			Run();
			Assert.NotNull(Server.LastRequest("CHAT_DEACTIVED"));
			Assert.Equal(Vector3.zero, chat.transform.localScale);

			// Opened again: shown, with the history asked anew.
			hud.open_chat_panel();
			Run();
			Assert.Equal(2, Server.RequestsOf("CHAT_HISTORY").Count);
			Assert.Equal(Vector3.one, chat.transform.localScale);
			// The history is rebuilt rather than appended to, so it again equals the first three
			// rows, without the two sent messages.
			Assert.Equal(history, ChatRows(chat));
			Assert.Equal(listY, chat.listMessagePanel.transform.localPosition.y);
		}
	}
}
