/*
 * Exercises the game list scene and the lobby it leads to by logging in as a player would and then
 * scripting the server's replies. Screens builds on Client with shared steps: OpenGames logs in
 * and answers the game list request, JoinGranted seats the current session at a table, and the
 * click helpers press a button and then advance play. Each test pushes replies with Server.Push
 * and calls Run so the client handles them before asserting. Assertions read the controllers found
 * in the scene, the requests recorded with LastRequest or RequestsOf, and the scene names kept in
 * Loaded.
 */
using System.Linq;
using Scripts.Lobby;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.StandIn;
using Syrevia;
using Syrevia.Game;
using Syrevia.Login;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The game list and the lobby, reached from the Login scene as a player reaches them.</summary>
	public abstract class Screens : Client
	{
		/// <summary>The scenes loaded so far, in order.</summary>
		protected readonly System.Collections.Generic.List<string> Loaded = new System.Collections.Generic.List<string>();

		protected Screens()
		{
			// Subscribed in the constructor so every scene load in a test, including the first
			// login, is appended; a test can take Loaded.Count before an action and read the next
			// entry to see which scene followed.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Loaded.Add(scene.name);
		}

		/// <summary>
		/// Expression-bodied, so Find runs on every read and the controller always comes from the
		/// scene loaded at that moment.
		/// </summary>
		protected static King7GamesController Games => Find<King7GamesController>();
		protected static King7LobbyController Lobby => Find<King7LobbyController>();

		/// <summary>Ends the review gate: the player has played enough games.</summary>
		protected static void ReviewFinished()
		{
			// Writes 10 under the TLMN player preference; tests that need the game list past its
			// review behaviour call this before logging in.
			PlayerPrefs.SetInt("TLMN", 10);
		}

		/// <summary>Logs in and answers GET_GAME_TYPES with the given zones, each served on 127.0.0.1.</summary>
		protected void OpenGames(string setting, params string[] zones)
		{
			LoginToGames();
			SFSObject reply = Obj("status", true);
			reply.PutUtfStringArray("gameTypeID", zones);
			reply.PutUtfStringArray("gameTypeName", zones.Select(z => "Game " + z).ToArray());
			reply.PutUtfStringArray("gameTypeIcon", zones.Select(z => "").ToArray());
			reply.PutUtfStringArray("gameServerId", zones.Select(z => "srv-" + z).ToArray());
			reply.PutUtfStringArray("gameHost", zones.Select(z => "127.0.0.1").ToArray());
			reply.PutIntArray("gamePort", zones.Select(z => 9933).ToArray());
			// A null setting leaves the key out of the reply; otherwise it is a JSON array with
			// one object per zone, matched by position.
			if (setting != null)
			{
				reply.PutUtfString("setting", setting);
			}
			Server.Push("GET_GAME_TYPES", reply);
			// Runs the client so the list is built before the caller asserts on it.
			Run();
		}

		/// <summary>A table join the server grants: it seats the player in the table's room, then answers.</summary>
		protected void JoinGranted()
		{
			// The session joins a room carrying currencyCode KMK before the success reply is
			// pushed, so the client handles the reply with the player already seated.
			Server.JoinRoom(Server.Current, Server.CreateRoom("Bàn", "tables", 4, null, new SFSRoomVariable("currencyCode", "KMK")));
			Server.Push("USER_JOIN_ROOM", Obj("status", true));
			Run();
		}

		protected static void ClickTile(string zone)
		{
			// First throws if no tile has that name; tiles are named by zone id. The one second of
			// play afterwards lets work started by the click finish.
			Games.gameObj.First(t => t.name == zone).GetComponent<Button>().onClick.Invoke();
			Run(1f);
		}

		protected static void ClickModal(bool ok = true)
		{
			// ok picks the OK button, otherwise Cancel.
			ModalPanel panel = Find<ModalPanel>();
			(ok ? panel.okButton : panel.cancelButton).onClick.Invoke();
			Run();
		}

		protected static string Label(Button button)
		{
			// The true argument lets the label be found even when its Text child is inactive.
			return button.GetComponentInChildren<Text>(true).text;
		}
	}

	public class GameListTests : Screens
	{
		[Fact]
		public void GameListShowsThePlayerAndTheGamesLastPlayedFirst()
		{
			// Chan is set as the last joined zone before the list arrives, and the asserted order
			// starts with it.
			GameUserData.setLastJoinZone("Chan");
			OpenGames(null, "TLMN", "Chan", "Lieng");
			Assert.Equal(new[] { "Chan", "Lieng", "TLMN" }, Games.gameObj.Select(t => t.name));
			// No dialog shows before the player opens one.
			King7NapTien napTien = Find<King7NapTien>();
			GameObject[] dialogs = { napTien.PanelHolder, napTien.PanelNapTheHolder, Games.king7DoiThuong.goMainPanel, Games.king7DoiThuong.goMobileCardPanel,
				Games.king7FreeCash.giftCodePanel, Games.king7FreeCash.LoginDailyPanel, Games.king7FreeCash.fbInvitePanel };
			Assert.DoesNotContain(dialogs, dialog => dialog.activeSelf);
			Assert.Equal("Player One - 42", Games.txtPlayerName.text);
			Assert.Equal(new[] { "5,000", "100", "VIP 1" }, new[] { Label(Games.btnNapTienK), Label(Games.btnNapTienS), Games.txtVipName.text });
			// Reads the fill of the first child of each of the five star slots; 1, 1, 0.5, 0, 0 is
			// two and a half stars.
			float[] stars = Enumerable.Range(0, 5).Select(i => Games.StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount).ToArray();
			Assert.Equal(new[] { 1f, 1f, 0.5f, 0f, 0f }, stars);
			// The unread count is asked for through GET_EMAIL_LIST, but the answer arrives under
			// GET_COUNT_EMAIL_UNREAD.
			Assert.Equal("countunread", Server.LastRequest("GET_EMAIL_LIST").Params.GetUtfString("emailAction"));
			Server.Push("GET_COUNT_EMAIL_UNREAD", Obj("status", true, "countEmailUnread", 3));
			Run();
			Assert.True(Games.imgEmailUnread.gameObject.activeSelf);
			Assert.Equal("3", Games.txtEmailUnread.text);
		}

		[Fact]
		public void SettingsHideOrDisableGamesDuringReview()
		{
			// No ReviewFinished here. The first zone gets no flags, Chan is disabled with a
			// message, and Lieng is hidden, so only TLMN and Chan are listed, Chan with the
			// inactive icon. Clicking Chan shows its message and the session stays in the Syrevia
			// zone.
			OpenGames("[{}, {\"review_disable\": true, \"message\": \"Sắp ra mắt\", \"title\": \"Thông báo\"}, {\"review_not_visible\": true}]", "TLMN", "Chan", "Lieng");
			Assert.Equal(new[] { "TLMN", "Chan" }, Games.gameObj.Select(t => t.name));
			Assert.Equal("icon_inactive", Games.gameObj[1].GetComponent<GameEntity>().imgMaskIcon.sprite.name);
			ClickTile("Chan");
			Assert.Equal("Sắp ra mắt", Modal);
			Assert.Equal("Syrevia", Server.Current.Zone);
		}

		[Fact]
		public void NewsPanelShowsUnreadNewsAndHidesOneForToday()
		{
			ReviewFinished();
			LoginToGames();
			// The news request asks for priority 1; the reply lists two items shown one after
			// another.
			Assert.Equal(1, Server.LastRequest("GET_THONG_BAO").Params.GetInt("newsPriority"));
			SFSObject news = Obj("status", true, "newsPriority", 1);
			news.PutIntArray("arrNewsId", new[] { 1, 2 });
			news.PutUtfStringArray("arrNewsTitle", new[] { "Tin 1", "Tin 2" });
			news.PutUtfStringArray("arrNewsDes", new[] { "Nội dung 1", "Nội dung 2" });
			news.PutUtfStringArray("arrNewsDate", new[] { "01/01", "02/01" });
			Server.Push("GET_THONG_BAO", news);
			Run();
			Assert.True(Games.panelThongBao.activeSelf);
			Assert.Equal("Tin 1", Games.txtThongBaoTitle.text);
			// Hiding the first item moves the panel on to "Tin 2" and records news id 1 as hidden.
			Games.HideThongBaoPanel();
			Run();
			Assert.Equal("Tin 2", Games.txtThongBaoTitle.text);
			Assert.True(GameUserData.IsHideNew(1));
			Games.CloseThongBaoPanel();
			Run();
			Assert.False(Games.panelThongBao.activeSelf);
		}

		[Fact]
		public void PushedMessagesReachTheTickerAndTheMessageBox()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			Server.Push("SYREVIA_MESSAGE", Obj("status", true, "title", "Bảo trì", "message", "Máy chủ bảo trì lúc 0h"));
			Run();
			Assert.Equal("Máy chủ bảo trì lúc 0h", Modal);
			// The cash variable is set before the push, so the header reads the new value: 7000.0
			// is shown as "7,000".
			Server.SetUserVariables(Server.Current, new SFSUserVariable("UserCash", 7000.0));
			Server.Push("PLAYER_CHANGE_CASH", Obj("status", true, "userMessageAffect", "Bạn được cộng 2,000 Xu"));
			Run();
			Assert.Equal("Bạn được cộng 2,000 Xu", Modal);
			Assert.Equal("7,000", Label(Games.btnNapTienK));
			Server.Push("SYREVIA_NOTIFICATION", Obj("status", true, "message", "Player Two vừa thắng lớn"));
			Text ticker = Games.TextRunNotification.txtContent;
			// The ticker does not show the text at once, so frames are stepped one at a time, up
			// to 500, until it does.
			for (int frame = 0; frame < 500 && ticker.text != "Player Two vừa thắng lớn"; frame++)
			{
				Host.RunFrames(1);
			}
			Assert.Equal("Player Two vừa thắng lớn", ticker.text);
		}

		[Fact]
		public void WithoutTheGameListAfterThirtySecondsThePlayerGoesBackToLogin()
		{
			LoginToGames();
			// No game list reply is ever pushed: at 29 seconds no dialog is up, and by 31 seconds
			// the connection message shows.
			Run(29f);
			const string lost = "Không thể kết nối tới server. Bạn vui lòng kiểm tra lại thiết bị.";
			Assert.Null(Modal);
			Run(2f);
			Assert.Equal(lost, Modal);
			// Counted before the click, so Loaded[loaded] is the first scene loaded after OK.
			int loaded = Loaded.Count;
			ClickModal();
			// The Login scene then logs in again by itself.
			Assert.Equal("Login", Loaded[loaded]);
		}

		[Fact]
		public void ChosenGameLogsIntoItsZoneOnItsHostAndOpensTheLobby()
		{
			OpenGames(null, "TLMN", "Chan");
			ClickTile("Chan");
			Session game = Server.Current;
			// The session has moved to the chosen zone on the host from the list, and the user
			// info request goes out on that new session.
			Assert.Equal(new[] { "Chan", "127.0.0.1" }, new[] { game.Zone, game.Host });
			Assert.Same(game, Server.LastRequest("GET_USER_INFO").Session);
			Assert.Equal("Syrevia Lobby", ActiveScene);
			// The name comes from "Game Chan" in the list reply, shown in upper case.
			Assert.Equal("GAME CHAN", Lobby.txtGameName.text);
		}

		[Fact]
		public void TaiXiuIsCheckedThenJoinsItsTable()
		{
			OpenGames(null, "TLMN", "TaiXiu");
			ClickTile("TaiXiu");
			// The check request carries this fixed room name. A refusal shows its message and
			// leaves every tile clickable, so the player can try again.
			Assert.Equal("05U0BA1X", Server.LastRequest("CHECK_JOIN_TAI_XIU").Params.GetUtfString("taiXiuRoomName"));
			Server.Push("CHECK_JOIN_TAI_XIU", Obj("status", false, "message", "Tài xỉu đang tạm dừng"));
			Run();
			Assert.Equal("Tài xỉu đang tạm dừng", Modal);
			Assert.True(Games.gameObj.All(t => t.GetComponent<Button>().interactable));
			ClickTile("TaiXiu");
			Server.Push("CHECK_JOIN_TAI_XIU", Obj("status", true));
			Run(1f);
			ExtensionCall join = Server.LastRequest("USER_JOIN_ROOM");
			// On success the join goes to the TaiXiu zone with roomid -1 and currency KMK.
			Assert.Equal(new object[] { "TaiXiu", -1, "KMK" }, new object[] { join.Session.Zone, join.Params.GetInt("roomid"), join.Params.GetUtfString("currencyCode") });
			JoinGranted();
			Assert.Equal("Syrevia TaiXiu", ActiveScene);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void GameLoginFailureOffersReload(bool hostReachable)
		{
			OpenGames(null, "TLMN");
			// Every later login is refused. With the host removed the connection fails instead,
			// and both cases give the same dialog and a return to Login.
			Server.LoginHandler = info => new LoginReply { Error = "Sai mật khẩu" };
			if (!hostReachable)
			{
				Server.Hosts.Remove("127.0.0.1");
			}
			ClickTile("TLMN");
			Assert.Equal("Lỗi đăng nhập game", Find<ModalPanel>().title.text);
			ClickModal();
			Run();
			Assert.Equal("Login", ActiveScene);
		}

		[Fact]
		public void LogoutAsksFirst()
		{
			OpenGames(null, "TLMN");
			// Cancel keeps the game list. OK goes to Login and turns automatic login off.
			Games.QuitGame();
			Assert.Equal("Bạn có muốn thoát đăng nhập?", Modal);
			ClickModal(false);
			Assert.Equal("Syrevia Games", ActiveScene);
			Games.QuitGame();
			ClickModal();
			Run();
			Assert.Equal("Login", ActiveScene);
			Assert.False(GameUserData.isAutoLogin());
		}

		[Fact]
		public void InboxShowsTheUnreadCountAndRecountsWhenClosed()
		{
			OpenGames(null, "TLMN");
			// Two counts are pushed before one Run; the last one, 0, decides, so the badge is
			// hidden.
			Server.Push("GET_COUNT_EMAIL_UNREAD", Obj("status", true, "countEmailUnread", 3));
			Server.Push("GET_COUNT_EMAIL_UNREAD", Obj("status", true, "countEmailUnread", 0));
			Run();
			Assert.False(Games.imgEmailUnread.gameObject.activeSelf);
			Games.btnInbox_Click();
			King7HopThu inbox = Find<King7HopThu>();
			Assert.True(inbox.PanelHolder.activeSelf);
			Assert.Equal("0", inbox.txtEmailUnread.text);
			int asked = Server.RequestsOf("GET_EMAIL_LIST").Count;
			inbox.Close();
			Run();
			// Closing the inbox sends exactly one more GET_EMAIL_LIST.
			Assert.Equal(asked + 1, Server.RequestsOf("GET_EMAIL_LIST").Count);
		}

		[Fact]
		public void FriendRequestsShowOnTheBadgeUntilAnswered()
		{
			// The friend list starts empty, so the one pending request shows as "1" on the badge.
			Server.Respond("GET_FRIENDS", req => Obj("status", true, "friends", new SFSArray()));
			OpenGames(null, "TLMN");
			Server.Push("FRIEND_REQUEST_NOTIFY", Obj("status", true, "userId", "7", "username", "p2", "displayName", "Player Two", "star", 1f, "avatar", "2", "state", 1));
			Run();
			Assert.Equal("1", Games.txtFriendRequests.text);
			Assert.True(Games.imgFriendRequests.gameObject.activeSelf);
			// The relationship update makes user 7 a friend and clears the badge; the state change
			// then marks that single friend offline.
			Server.Push("USER_RELATIONSHIP_UPDATE", Obj("status", true, "userId", "7", "action", UserFriends.RELATION_TYPE_FRIEND));
			Server.Push("PLAYER_CHANGE_STATE", Obj("status", true, "userId", "7", "state", UserFriends.USER_STATE_OFFLINE));
			Run();
			Assert.False(Games.imgFriendRequests.gameObject.activeSelf);
			Assert.Equal(UserFriends.USER_STATE_OFFLINE, UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_FRIEND).Single().state);
			Games.btnFriends_Click();
			Assert.True(Find<King7Friends>().PanelHolder.activeSelf);
		}

		[Fact]
		public void InvitationsAreBlockedDuringReviewAndCanBeDeclined()
		{
			// Before SetBlockInvite is called the invite shows nothing; after it, the same invite
			// shows its msg. Declining sends no join request.
			OpenGames(null, "TLMN");
			ISFSObject invite = Obj("status", true, "msg", "Player Two mời bạn chơi", "zone_name", "TLMN", "gameName", "Tiến lên", "roomID", 7, "password", "");
			Server.Push("FRIEND_REQUEST_INVITE_GAME", invite);
			Run();
			Assert.Null(Modal);
			GameUserData.SetBlockInvite();
			Server.Push("FRIEND_REQUEST_INVITE_GAME", invite);
			Run();
			Assert.Equal("Player Two mời bạn chơi", Modal);
			ClickModal(false);
			Assert.Null(Modal);
			Assert.Empty(Server.RequestsOf("USER_JOIN_ROOM"));
		}

		[Fact]
		public void InvitationToAHostNotInTheGameListIsIgnored()
		{
			OpenGames(null, "TLMN");
			GameUserData.SetBlockInvite();
			Server.SendInvitation(Server.Current, Obj("msg", "Player Two mời bạn chơi", "zone_name", "Chan", "gameName", "Chắn", "roomID", 3, "password", "", "host", "::1"));
			Run();
			Assert.Null(Modal);
		}

		[Fact]
		public void AcceptedInvitationLogsIntoItsZoneAndJoinsTheTable()
		{
			OpenGames(null, "TLMN");
			// A Facebook player.
			GameUserData.setLoginType("facebook");
			GameUserData.setSocialID("fb-9");
			GameUserData.SetBlockInvite();
			// Wraps the current login handler to capture the LoginInfo of the next login while
			// still answering through the old handler.
			LoginInfo login = null;
			System.Func<LoginInfo, LoginReply> accept = Server.LoginHandler;
			Server.LoginHandler = info => accept(login = info);
			Server.SendInvitation(Server.Current, Obj("msg", "Player Two mời bạn chơi", "zone_name", "TLMN", "gameName", "Tiến lên", "roomID", 7, "password", "pw", "host", "127.0.0.1"));
			Run();
			ClickModal();
			Run(1f);
			// Accepting logs into the invite's zone and sends the Facebook social id, then joins
			// room 7 with the invite's password.
			Assert.Equal(new[] { "TLMN", "fb-9" }, new[] { login.Zone, login.Params.GetUtfString("socialID") });
			ExtensionCall join = Server.LastRequest("USER_JOIN_ROOM");
			Assert.Equal(new object[] { "TLMN", 7, "pw" }, new object[] { join.Session.Zone, join.Params.GetInt("roomid"), join.Params.GetUtfString("password") });
			JoinGranted();
			Assert.Equal("Syrevia TLMN", ActiveScene);
			Assert.Equal("Tiến lên", GameUserData.getEnterGame());
		}

		[Fact]
		public void NewMemberActivatesTheirPhone()
		{
			// Logs out and back in as another account whose user info has an empty mobile, which
			// makes the client ask for the NEW_MEMBER config.
			ReviewFinished();
			LoginToGames();
			Games.QuitGame();
			ClickModal();
			// Another account, without a mobile number.
			Server.Respond("GET_USER_INFO", req => Obj("status", true, "mobile", ""));
			GameLoginController login = Find<GameLoginController>();
			login.inputUserName.text = "player2";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1f);
			Assert.Equal("NEW_MEMBER", Server.LastRequest("GET_CONFIG").Params.GetUtfString("configGroupKey"));
			SFSObject config = Obj("status", true, "configGroupKey", "NEW_MEMBER");
			config.PutUtfStringArray("arrConfigKey", new[] { "NM_MESSAGE" });
			config.PutUtfStringArray("arrConfigValue", new[] { "Kích hoạt nhận 1000 KRAO" });
			Server.Push("GET_CONFIG", config);
			Run();
			Assert.True(Games.btnNewMember.gameObject.activeSelf);
			// The config value says KRAO, and the shown text expects Xu in its place.
			Assert.Equal("Kích hoạt nhận 1000 Xu", Games.txtPhoneContent.text);
			Games.ShowDialogPhone();
			// A blank entry is refused with a message; "123456" is then sent as giftCode under
			// ACITVE_MOBILE.
			Games.txtPhone.text = " ";
			Games.SubmitPhone();
			Assert.Equal("Chưa nhập mã đăng ký", Modal);
			Games.txtPhone.text = "123456";
			Games.SubmitPhone();
			Assert.Equal("123456", Server.LastRequest("ACITVE_MOBILE").Params.GetUtfString("giftCode"));
			Server.Push("ACITVE_MOBILE", Obj("status", true, "message", "Kích hoạt thành công"));
			Run();
			Assert.Equal("Kích hoạt thành công", Modal);
			// Success hides both the button and the phone dialog and clears the new member flag.
			Assert.False(Games.btnNewMember.gameObject.activeSelf || Games.panelDialogPhone.activeSelf);
			Assert.False(GameUserData.IsNewMember());
		}

		[Fact]
		public void HeaderButtonsOpenSettingsTopUpAndProfile()
		{
			ReviewFinished();
			OpenGames(null, "TLMN");
			Games.btnSetting_Click();
			Assert.True(Find<SettingDialog>().settingDialogObject.activeSelf);
			// With a message set for this top-up, btnNapTien_Click(2) shows that message. After
			// Cancel the top-up panel title is "NẠP XU".
			GameUserData.SetActiveNapSiling("Nạp Siling đang tạm dừng");
			Games.btnNapTien_Click(2);
			Assert.Equal("Nạp Siling đang tạm dừng", Modal);
			ClickModal(false);
			Assert.Equal("NẠP XU", Find<King7NapTien>().txtTitle.text);
			Games.profile_Click();
			Run();
			Assert.Equal("Syrevia ThongTin", ActiveScene);
		}
	}
}
