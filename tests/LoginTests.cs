/*
 * Drives the Login scene against a scripted server. LoginHandler and Respond decide the replies,
 * and the logins list records every login attempt. Each test fills the fields or presses a button,
 * runs time, and then checks what was sent, what was stored in GameUserData, and which scene or
 * modal followed. The sign-in paths covered are saved-account auto-login, account, device,
 * Facebook, room rejoin and TaiXiu admin, along with the register, forgot-password and rules
 * dialogs.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Sfs2X.StandIn;
using Syrevia;
using Syrevia.Login;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class LoginTests : Client
	{
		/// <summary>
		/// Each login that the handler accepts is added here, so a test can count the logins and
		/// read their zone, user name and parameters.
		/// </summary>
		private readonly List<LoginInfo> logins = new List<LoginInfo>();

		private GameLoginController OpenLogin()
		{
			SceneManager.LoadScene("Login");
			Run();
			return Find<GameLoginController>();
		}

		/// <summary>The server accepts every login, answering with this LOGIN data.</summary>
		private void AcceptLogins(SFSObjectBuilder data)
		{
			// The builder runs once per login, so each login reply gets a fresh data object.
			Server.LoginHandler = info =>
			{
				logins.Add(info);
				return new LoginReply { Data = data(), Variables = PlayerVariables() };
			};
		}

		/// <summary>
		/// Builds the LOGIN reply data each time a login is accepted.
		/// </summary>
		private delegate Sfs2X.Entities.Data.ISFSObject SFSObjectBuilder();

		[Theory]
		[InlineData(0, "login")]
		[InlineData(2, "device")]
		public void OpeningLoginFillsTheRememberedAccountLogsInAgainAndShowsTheSettings(int lastLoginType, string sentType)
		{
			// The saved name, password and auto-login flag make opening the scene log in by
			// itself. The last login type decides the type that is sent: 0 sends "login" and 2
			// sends "device".
			GameUserData.setIsRememberUsername(true);
			GameUserData.setUserName("player1");
			GameUserData.setPassword("secret");
			GameUserData.setIsAutoLogin(true);
			GameUserData.setLastLoginType(lastLoginType);
			AcceptLogins(() => Obj("token", "tk"));
			SceneManager.LoadScene("Login");
			GameLoginController login = Find<GameLoginController>();
			Run();
			Assert.Equal("player1", login.inputUserName.text);
			Assert.Equal("secret", login.inputPassword.text);
			Assert.Equal(sentType, Assert.Single(logins).Params.GetUtfString("type"));
			Assert.Equal("18+", login.txtAge.text);
			Assert.Equal("v1.1 Hotline: 0900 000 000", login.txtHotLine.text);
		}

		[Fact]
		public void OpeningLoginWithoutAnAccountShowsTheLoginPanelAndTheTermsRequestsResult()
		{
			SceneManager.LoadScene("Login");
			GameLoginController login = Find<GameLoginController>();
			// The label is set before the run so the test can see that the terms request overwrote
			// it.
			login.txtDieuKhoan.text = "loading";
			Run();
			Assert.True(login.panelLogin.activeSelf);
			Assert.Empty(Server.Sessions);
			// The terms address cannot be reached from here: the label takes the request's empty text.
			Assert.Equal(string.Empty, login.txtDieuKhoan.text);
		}

		[Theory]
		[InlineData("  ", "secret", "Bạn chưa điền tên đăng nhập")]
		[InlineData("player1", "", "Bạn chưa nhập mật khẩu")]
		public void AnEmptyFieldIsReportedAndNothingIsSent(string user, string password, string message)
		{
			GameLoginController login = OpenLogin();
			// A name made only of spaces counts as empty. In each case a modal is shown and no
			// session is opened.
			login.inputUserName.text = user;
			login.inputPassword.text = password;
			login.LoginClickEvent();
			Run();
			Assert.Equal(message, Modal);
			Assert.Empty(Server.Sessions);
		}

		[Fact]
		public void AccountLoginSendsTheAccountStoresTheTokenAndOpensTheGameList()
		{
			AcceptLogins(() => Obj("token", "tk-1", "userID", "42", "loginDailyCount", 3));
			Server.Respond("GET_USER_INFO", req => Obj("status", true, "mobile", ""));
			GameLoginController login = OpenLogin();
			// The name is trimmed and lowercased before it is sent, so " Player1 " arrives as
			// player1.
			login.inputUserName.text = " Player1 ";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1f);

			LoginInfo info = Assert.Single(logins);
			Assert.Equal("player1", info.UserName);
			Assert.Equal(Config.SFS_DEFAULT_ZONE, info.Zone);
			Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", info.Params.GetUtfString("pass"));
			Assert.Equal("login", info.Params.GetUtfString("type"));
			Assert.Equal("CALVOTOR", info.Params.GetUtfString("partnerId"));
			// deviceInf is a JSON text, and client_build combines the partner id, the version and
			// the platform.
			Assert.Contains("\"client_build\":\"CALVOTOR_v1.1_1_Android\"", info.Params.GetUtfString("deviceInf"));
			var userInfo = Server.LastRequest("GET_USER_INFO").Params;
			// The token and userID from the LOGIN data are sent with GET_USER_INFO.
			Assert.Equal("tk-1", userInfo.GetUtfString("token"));
			Assert.Equal("42", userInfo.GetUtfString("UserID"));
			// loginDailyCount from the LOGIN data is stored as the bonus login count.
			Assert.Equal(3, GameUserData.GetBonusLoginCount());
			Assert.True(GameUserData.IsNewMember());
			Assert.Equal("Syrevia Games", ActiveScene);
		}

		[Fact]
		public void ALoginErrorShowsTheServersMessage()
		{
			// A rejected login shows the server's error text and leaves the login panel open.
			Server.LoginHandler = info => new LoginReply { Error = "Sai mật khẩu" };
			GameLoginController login = OpenLogin();
			login.inputUserName.text = "player1";
			login.inputPassword.text = "wrong";
			login.LoginClickEvent();
			Run();
			Assert.Equal("Sai mật khẩu", Modal);
			Assert.True(login.panelLogin.activeSelf);
		}

		[Fact]
		public void AFailedConnectionRetriesThenReportsAWeakNetwork()
		{
			// With no hosts, the client keeps retrying. No modal appears by 2 s, and the
			// weak-network modal appears within 23 s.
			Server.Hosts.Clear();
			GameLoginController login = OpenLogin();
			login.inputUserName.text = "player1";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(2f);
			Assert.Null(Modal);
			Run(21f);
			Assert.Equal("Tín hiệu mạng yếu. Bạn vui lòng kiểm tra lại thiết bị.", Modal);
			Assert.True(login.panelLogin.activeSelf);
		}

		[Fact]
		public void QuickPlayLogsInWithTheDevice()
		{
			AcceptLogins(() => Obj("token", "tk"));
			Server.Respond("GET_USER_INFO", req => Obj("status", true, "mobile", "0900"));
			// Quick play sends the device identifier as socialID and the lowercased identifier as
			// the user name, and records LOGIN_CHOI_NGAY as the last login type.
			OpenLogin().btnQuickPlay_Click();
			Run(1f);
			LoginInfo info = Assert.Single(logins);
			Assert.Equal("device", info.Params.GetUtfString("type"));
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, info.Params.GetUtfString("socialID"));
			Assert.Equal(SystemInfo.deviceUniqueIdentifier.ToLower(), info.UserName);
			Assert.Equal(GameUserData.LOGIN_CHOI_NGAY, GameUserData.lastLoginType());
			Assert.Equal("Syrevia Games", ActiveScene);
		}

		[Fact]
		public void FacebookLoginSendsTheFacebookAccount()
		{
			FB.TestAccount.UserId = "FB1234";
			AcceptLogins(() => Obj("token", "tk"));
			Server.Respond("GET_USER_INFO", req => Obj("status", true, "mobile", "0900"));
			OpenLogin().btnLoginFacebook();
			Run(1f);
			LoginInfo info = Assert.Single(logins);
			// The Facebook user id is lowercased to form the user name. The display name and token
			// come from the Facebook test account.
			Assert.Equal("fb1234", info.UserName);
			Assert.Equal("facebook", info.Params.GetUtfString("type"));
			Assert.Equal("Test Player", info.Params.GetUtfString("displayName"));
			Assert.Equal(FB.TestAccount.TokenString, info.Params.GetUtfString("fbToken"));
			Assert.Equal("Syrevia Games", ActiveScene);
		}

		[Fact]
		public void ALoginNamingARoomRejoinsThatTable()
		{
			// The server seats the user in the table's room before it answers, as the table scene expects.
			Sfs2X.Entities.Room room = Server.CreateRoom("TLMN 12", "TLMN", 4, null,
				new Sfs2X.Entities.Variables.SFSRoomVariable("currencyCode", "KMK"), new Sfs2X.Entities.Variables.SFSRoomVariable("DemLa", false));
			// zone_name and room_id in the LOGIN data make the client log in a second time, into
			// the TLMN zone, and rejoin that room with isreconnect set.
			AcceptLogins(() => Obj("token", "tk", "zone_name", Config.SFS_ZONE_TLMN, "room_id", room.Id));
			Server.Respond("GET_USER_INFO", req => Obj("status", true));
			// This responder seats the session in the room before it replies, so the table scene
			// finds the room on load.
			Server.Respond("USER_JOIN_ROOM", (req, call) =>
			{
				Server.JoinRoom(call.Session, room);
				return Obj("status", true);
			});
			GameLoginController login = OpenLogin();
			login.inputUserName.text = "player1";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1f);
			Assert.Equal(new[] { Config.SFS_DEFAULT_ZONE, Config.SFS_ZONE_TLMN }, logins.ConvertAll(i => i.Zone));
			var join = Server.LastRequest("USER_JOIN_ROOM").Params;
			Assert.Equal(room.Id, join.GetInt("roomid"));
			Assert.True(join.GetBool("isreconnect"));
			Assert.Equal("Syrevia " + Config.SFS_ZONE_TLMN, ActiveScene);
		}

		[Fact]
		public void ALoginNamingTheTaiXiuAdminOpensItsRoom()
		{
			// taixiuAdminId makes the second login go to the TaiXiu zone, and the join that
			// follows asks for room id -1.
			AcceptLogins(() => Obj("token", "tk", "taixiuAdminId", "admin1"));
			Server.Respond("GET_USER_INFO", req => Obj("status", true));
			Server.Respond("USER_JOIN_ROOM", req => Obj("status", true));
			GameLoginController login = OpenLogin();
			login.inputUserName.text = "player1";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1f);
			Assert.Equal(Config.SFS_ZONE_TAI_XIU, logins[1].Zone);
			Assert.Equal(-1, Server.LastRequest("USER_JOIN_ROOM").Params.GetInt("roomid"));
			Assert.Equal("Syrevia AdminTaiXiu", ActiveScene);
		}

		[Fact]
		public void RegisterOpensTheRegisterSceneUntilTheDailyLimit()
		{
			GameLoginController login = OpenLogin();
			login.RegisterClick();
			Run();
			Assert.Equal("Register", ActiveScene);
			Assert.False(GameUserData.isAutoLogin());

			// Two registrations recorded on the same day reach the limit, so the next Register
			// click shows the modal and the scene stays on Login.
			GameUserData.SetRegisterDate();
			GameUserData.SetRegisterDate();
			login = OpenLogin();
			login.RegisterClick();
			Run();
			Assert.Equal("Bạn đã tạo quá 2 account cho phép trong 1 ngày", Modal);
			Assert.Equal("Login", ActiveScene);
		}

		[Theory]
		[InlineData("", "Chưa nhập tên đăng nhập", null)]
		[InlineData("bad name!", "Tên đăng nhập không đúng định dạng", null)]
		[InlineData("player_1", null, "sms:9029?body=MW TP6 MK player_1")]
		public void ForgotPasswordChecksTheNameThenComposesTheSms(string user, string message, string sms)
		{
			// An empty name and a name with a space and a "!" are both rejected by a modal, and
			// the dialog stays open. A valid name opens an SMS address and closes the dialog.
			GameLoginController login = OpenLogin();
			login.ShowDialogForgotPass();
			login.txtUsernameForgotPassword.text = user;
			login.SubmitForgotPass();
			Run();
			Assert.Equal(message, Modal);
			Assert.Equal(sms, Host.OpenedUrls.Count > 0 ? Host.OpenedUrls[0] : null);
			Assert.Equal(sms == null, login.panelDialogForgotPassword.activeSelf);
		}

		[Fact]
		public void TheRulesPanelOpensAndCloses()
		{
			GameLoginController login = OpenLogin();
			login.btnRule_Click();
			Run();
			Assert.True(login.panelRule.activeSelf);
			// After the run, the panel's first child has reached full scale.
			Assert.Equal(Vector3.one, login.panelRule.transform.GetChild(0).localScale);
			login.CloseDialogRule();
			Run();
			Assert.False(login.panelRule.activeSelf);
		}
	}
}
