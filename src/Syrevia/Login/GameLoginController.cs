/*
 * Drives the login screen. It connects a SmartFox client to the default zone and logs in by
 * account, device id or Facebook. It then follows the server's answer: it either fetches the
 * user's info on that connection or reconnects to a game zone to rejoin a room. Every connection
 * goes through BindConnectZone, which builds a new client wired to OnConnection, OnLogin,
 * OnLoginError and OnResponse, and FixedUpdate pumps that client's queued events. The fields
 * joinRoomID and taiXiuAdminId, set in OnLogin, switch those handlers from the first login to the
 * game-zone login. Reconnect runs a timer coroutine beside each attempt that retries failed
 * connects and finally shows a network error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Syrevia.Utility;
using Syrevia.Utility.UI;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Syrevia.Login
{
	public class GameLoginController : MonoBehaviour
	{
		/// <summary>
		/// Current client. BindConnectZone replaces it with a new instance on each attempt, so this
		/// field only ever refers to the latest one.
		/// </summary>
		private SmartFox sfs;

		private ModalPanel modalPanel;

		private DisplayManager displayManager;

		public InputField inputUserName;

		public InputField inputPassword;

		public Button btnLogin;

		public Button btnQuickPlay;

		public Button btnFaceBook;

		private string StaticNotificationUrl = "http://notify.example/static/notification";

		/// <summary>
		/// Room to rejoin, or -1 for none. While it is 0 or more, or taiXiuAdminId is set,
		/// OnConnection and OnLogin treat the connection as the second, game-zone login.
		/// </summary>
		public int joinRoomID = -1;

		/// <summary>
		/// Filled from taixiuAdminId in OnLogin. When it is non-empty, the login goes to the
		/// SFS_ZONE_TAI_XIU zone and, after joining, to the admin scene.
		/// </summary>
		public string taiXiuAdminId = string.Empty;

		/// <summary>
		/// Sent as "type" in the login parameters. Any value other than "login" adds the social
		/// fields and logs in under the social id.
		/// </summary>
		public string loginType = "login";

		public string socialUserId = string.Empty;

		public string socialDisplayName = string.Empty;

		public string fbToken = string.Empty;

		public string fbAvatar = string.Empty;

		public bool isLoadRule;

		public GameObject panelRule;

		public RectTransform panelDieuKhoan;

		public Button btnVersion;

		public Button btnAge;

		public Text txtAge;

		public Text txtAgeMessage;

		/// <summary>
		/// Counts connection events that reported failure. Once it is above zero, TryReconnect
		/// calls CallLogin again each time its countdown runs out.
		/// </summary>
		private int connectFailedCount;

		/// <summary>
		/// Number of countdown periods TryReconnect has finished. When a period ends while this is
		/// at 1 or more, retrying stops with the weak-network message.
		/// </summary>
		public int reconectTime;

		/// <summary>
		/// Ticks of 0.1 s left in TryReconnect's current period. Reconnect does not reset it, so a
		/// restarted timer continues from the current value.
		/// </summary>
		public int _timeReconnectCountDown = 15;

		public string selectedLoginType = string.Empty;

		public Coroutine reconnectCoroutine;

		public GameObject panelDialogForgotPassword;

		public InputField txtUsernameForgotPassword;

		public Text txtHotLine;

		public Text txtDieuKhoan;

		/// <summary>
		/// Updated by OnApplicationPause. StartLoginProcess skips auto-login while it is true.
		/// </summary>
		private bool pauseStatus;

		public GameObject panelLogin;
		public Image imgLogo;
		public Image imgLoading;
		public Image imgLoadingBg;
		public Text txtForgotPasswordGuide;

		private void OnApplicationPause(bool pause)
		{
			this.pauseStatus = pause;
		}

		private void Awake()
		{
			Waiting.Start();
			// An existing shared connection also gets OnResponse attached, so its extension
			// replies reach this controller.
			if (ConnectionManager.IsInitialized)
			{
				this.sfs = ConnectionManager.Connection;
				this.sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.OnResponse);
			}
			// Texts for server login error codes 6 and 7. OnLoginError shows these through the
			// event's errorMessage.
			SFSErrorCodes.SetErrorMessage(6, "Người chơi {0} đã đăng nhập vào game trên thiết bị khác");
			SFSErrorCodes.SetErrorMessage(7, "Server quá tải");
			// -2 is SleepTimeout.SystemSetting, which leaves screen dimming to the device
			// settings.
			Screen.sleepTimeout = -2;
			this.modalPanel = ModalPanel.Instance();
			this.modalPanel.isCanvasOverlay = false;
			this.modalPanel.Opacity = 0.9f;
			this.modalPanel.Style = ModelStyle.DEFAULT;
			this.displayManager = DisplayManager.Instance();
			GameUserData.setLoginType("login");
			GameUserData.SetIsNewMember(false);
			GameUserData.SetLoadNotification(true);
			// FB.Init is asynchronous. ActivateApp runs right away when the SDK is already
			// initialized, otherwise from InitCallback.
			if (!FB.IsInitialized)
			{
				FB.Init(this.InitCallback, this.OnHideUnity, null);
			}
			else
			{
				FB.ActivateApp();
			}
			UnityEngine.Object.DontDestroyOnLoad(UserFriends.Instance);
			UnityEngine.Object.DontDestroyOnLoad(StaticConfig.Instance);
			HUDCanvas.Hide();
		}
        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }

		/// <summary>
		/// Facebook calls this when its UI covers or uncovers the game. A time scale of 0 freezes
		/// time-scaled updates until the game is shown again.
		/// </summary>
		private void OnHideUnity(bool isGameShown)
		{
			if (!isGameShown)
			{
				Time.timeScale = 0f;
			}
			else
			{
				Time.timeScale = 1f;
			}
		}

		public void btnLoginFacebook()
		{
			btnFaceBook.GetComponent<Button>().interactable = false;
			if (GameUserData.lastLoginType() != GameUserData.LOGIN_SOCIAL)
			{
				GameUserData.setLastLoginType(GameUserData.LOGIN_SOCIAL);
			}
			Waiting.Start();
			List<string> permissions = new List<string>();
			permissions.Add("public_profile");
			permissions.Add("email");
			permissions.Add("user_friends");
			FB.LogInWithReadPermissions(permissions, this.AuthCallBack);
		}

		/// <summary>
		/// A cancelled login falls through to the cleanup below with no message. Only an error-free
		/// result with FB.IsLoggedIn goes on to fetch the profile.
		/// </summary>
		private void AuthCallBack(IResult result)
		{
			if (result.Error != null)
			{
				this.modalPanel.Show("Đăng nhập facebook thất bại. Vui lòng thử lại!", "Lỗi đăng nhập");
			}
			else if (!result.Cancelled)
			{
				if (FB.IsLoggedIn)
				{
					this.socialUserId = AccessToken.CurrentAccessToken.UserId;
					this.fbToken = AccessToken.CurrentAccessToken.TokenString;
					this.GetFacebookUserInfo();
				}
				else
				{
					this.modalPanel.Show("Đăng nhập facebook thất bại. Vui lòng thử lại!!", "Lỗi đăng nhập");
				}
			}
			// Runs for every outcome, so the button becomes usable again even while the profile
			// request is still pending.
			Waiting.Stop();
			this.btnFaceBook.GetComponent<Button>().interactable = true;
		}

		private void GetFacebookUserInfo()
		{
			FB.API("/me?fields=first_name,last_name,email,picture.width(128).height(128)", HttpMethod.GET, this.DisplayUsername, null);
		}

		private void DisplayUsername(IResult result)
		{
			if (result.Error == null)
			{
				this.socialDisplayName = string.Format("{0} {1}", result.ResultDictionary["first_name"], result.ResultDictionary["last_name"]);
				// The picture URL sits nested under picture.data.url. These casts throw if the
				// reply has a different shape.
				Dictionary<string, object> picture = (Dictionary<string, object>)result.ResultDictionary["picture"];
				Dictionary<string, object> pictureData = (Dictionary<string, object>)picture["data"];
				this.fbAvatar = (string)pictureData["url"];
				// OnConnection later sends socialUserId, fbToken and fbAvatar gathered here.
				// Reconnect starts the timeout for this attempt.
				this.CallLogin("facebook");
				this.Reconnect();
			}
			else
			{
				this.modalPanel.Show("Đăng nhập facebook thất bại. Vui lòng thử lại!!!", "Lỗi đăng nhập");
			}
		}

		/// <summary>
		/// LoadNotification starts the login flow at once, because a coroutine runs synchronously
		/// up to its first yield. The config-dependent labels are filled later by
		/// UpdateConfigState.
		/// </summary>
		private void Start()
		{
			StaticConfig.GetStaticConfig();
			StartCoroutine(LoadNotification());
			// First launch only: music, sound and vibrate each get their setter called if reported
			// off. The first-run flag is then updated.
			if (GameUserData.isNewPlayer())
			{
				if (!GameUserData.IsMusicOn())
				{
					GameUserData.SetMusic();
				}
				if (!GameUserData.IsSoundOn())
				{
					GameUserData.SetSound();
				}
				if (!GameUserData.IsVibrateOn())
				{
					GameUserData.SetVibrate();
				}
				GameUserData.UpdateNewPlayer();
			}
			this.StartCoroutine(this.UpdateConfigState());
		}

		private IEnumerator UpdateConfigState()
        {
            // Waits frame by frame until StaticConfig finishes loading, since the age and hotline
            // values come from that config.
            while (!StaticConfig.LoadConfigFinish)
            {
                yield return null;
            }
            if (!GameUserData.IsAgeIconVisible())
            {
                this.btnAge.gameObject.SetActive(false);
            }
            else
            {
                this.btnAge.gameObject.SetActive(true);
                // The age text is shown with a plus sign (16 becomes "16+") and also fills the
                // warning sentence.
                this.txtAge.text = string.Format("{0}+", GameUserData.GetAgeIconText());
                this.txtAgeMessage.text = string.Format("Trò chơi này không phù hợp cho người dưới {0} tuổi.", GameUserData.GetAgeIconText());
            }
            this.txtHotLine.text = GameUserData.GetHotlineAndVersion();
        }

		/// <summary>
		/// Chooses between auto-login and showing the login panel, using what GameUserData
		/// remembered from the last successful OnLogin.
		/// </summary>
		private void StartLoginProcess()
		{
			if (GameUserData.isRememberUsername())
			{
				bool autoLoginStarted = false;
				if (GameUserData.getUserName() != string.Empty)
				{
					this.inputUserName.text = GameUserData.getUserName();
				}
				if (GameUserData.getPassword() != string.Empty)
				{
					this.inputPassword.text = GameUserData.getPassword();
				}
				// Auto-login needs both remembering and auto-login on, and the app not paused. An
				// account login also needs both fields non-blank after trimming; a Facebook last
				// login type matches neither branch and falls back to the panel.
				if (GameUserData.isAutoLogin() && !this.pauseStatus)
				{
					if (GameUserData.lastLoginType() == GameUserData.LOGIN_ACCOUNT && !string.IsNullOrEmpty(this.inputUserName.text.Trim()) && !string.IsNullOrEmpty(this.inputPassword.text.Trim()))
					{
						Waiting.Start();
						this.CallLogin("login");
						this.Reconnect();
						autoLoginStarted = true;
					}
					else if (GameUserData.lastLoginType() == GameUserData.LOGIN_CHOI_NGAY)
					{
						this.btnQuickPlay_Click();
						this.Reconnect();
						autoLoginStarted = true;
					}
				}
				// Without an auto-login, the panel is shown and the terms text loaded. With one,
				// only the spinner is stopped while TryReconnect's progress bar keeps running.
				if (!autoLoginStarted)
				{
					SetPanelLogin(true);
					this.StartCoroutine(this.LoadDieuKhoan());
				}
				else
				{
					Waiting.Stop();
				}
			}
			else
			{
				SetPanelLogin(true);
				this.StartCoroutine(this.LoadDieuKhoan());
			}
		}

		/// <summary>
		/// Calls StartLoginProcess and ends without yielding a value, so StartCoroutine finishes it
		/// inside the call.
		/// </summary>
		public System.Collections.IEnumerator LoadNotification()
		{
			this.StartLoginProcess();
			yield break;
		}

		/// <summary>
		/// Status 1 shows the message with a close action that quits the app. Any other status, a
		/// missing status or a parse exception continues to StartLoginProcess.
		/// </summary>
		private void LoadNotificationSuccess(string json)
		{
			try
			{
				JSONObject notification = new JSONObject(json);
				int status = 0;
				if (notification.HasField("status"))
				{
					// Quote characters are stripped first, so a status written as "1" or as 1 both
					// parse to 1.
					int.TryParse(notification["status"].ToString().Replace("\"", string.Empty), out status);
					if (status == 1)
					{
						string message = string.Empty;
						if (notification.HasField("message"))
						{
							message = notification["message"].ToString().Replace("\"", string.Empty);
						}
						this.modalPanel.Show(message, "Đóng", this.CloseApplication);
					}
					else
					{
						this.StartLoginProcess();
					}
				}
				else
				{
					this.StartLoginProcess();
				}
			}
			catch (Exception)
			{
				this.StartLoginProcess();
			}
		}

		private void CloseApplication()
		{
			Application.Quit();
		}

		/// <summary>
		/// With ThreadSafeMode on, SmartFox queues its events, so every handler here runs on the
		/// main thread, once per physics step.
		/// </summary>
		private void FixedUpdate()
		{
			if (null != this.sfs)
			{
				this.sfs.ProcessEvents();
			}
		}

		/// <summary>
		/// PingPong over half the duration, divided by the whole duration, keeps alpha between 0
		/// and 0.5. With duration 2, alpha rises from 0 to 0.5 in one second and falls back in the
		/// next.
		/// </summary>
		private void ChangeOpacity(Image c, float duration)
		{
			Color color = c.color;
			color.a = Mathf.PingPong(Time.time, duration / 2f) / duration;
			c.color = color;
		}

		/// <summary>
		/// A blank user name is reported before a blank password. Only valid input remembers the
		/// account login type and starts a connection.
		/// </summary>
		public void LoginClickEvent()
		{
			if (string.IsNullOrEmpty(this.inputUserName.text.Trim()))
			{
				this.modalPanel.Show("Bạn chưa điền tên đăng nhập");
			}
			else if (string.IsNullOrEmpty(this.inputPassword.text.Trim()))
			{
				this.modalPanel.Show("Bạn chưa nhập mật khẩu");
			}
			else
			{
				if (GameUserData.lastLoginType() != GameUserData.LOGIN_ACCOUNT)
				{
					GameUserData.setLastLoginType(GameUserData.LOGIN_ACCOUNT);
				}
				Waiting.Start();
				this.CallLogin("login");
				this.Reconnect();
			}
		}

		/// <summary>
		/// Quick play logs in by device. The name is the Android user name, or the device model if
		/// that is empty or contains "unknown"; other platforms always use the model.
		/// </summary>
		public void btnQuickPlay_Click()
		{
			this.btnQuickPlay.GetComponent<Button>().interactable = false;
			if (GameUserData.lastLoginType() != GameUserData.LOGIN_CHOI_NGAY)
			{
				GameUserData.setLastLoginType(GameUserData.LOGIN_CHOI_NGAY);
			}
			string displayName = string.Empty;
			if (Application.platform == RuntimePlatform.Android)
			{
				displayName = Commons.getAndroidUserName();
			}
			if (displayName == string.Empty || displayName.Contains("unknown"))
			{
				displayName = SystemInfo.deviceModel;
			}
			// A stored UUID takes precedence over deviceUniqueIdentifier and is used as the id
			// without starting the spinner here.
			if (GameUserData.HasIOSUUID())
			{
				this.socialDisplayName = displayName;
				this.socialUserId = GameUserData.GetIOSUUID();
				this.CallLogin("device");
				this.Reconnect();
				this.btnQuickPlay.GetComponent<Button>().interactable = true;
				return;
			}
			Waiting.Start();
			this.socialDisplayName = displayName;
			this.socialUserId = SystemInfo.deviceUniqueIdentifier;
			// If the device reports no identifier, the stored-UUID getter is the fallback.
			if (string.IsNullOrEmpty(this.socialUserId))
			{
				this.socialUserId = GameUserData.GetIOSUUID();
			}
			this.CallLogin("device");
			this.btnQuickPlay.GetComponent<Button>().interactable = true;
			this.Reconnect();	
		}
		
		/// <summary>
		/// Stores the device identifier as the UUID, so later quick plays take the stored-UUID
		/// branch.
		/// </summary>
		public void getUUIDConfirmOk()
		{
			Waiting.Start();
			this.socialDisplayName = SystemInfo.deviceName;
			this.socialUserId = SystemInfo.deviceUniqueIdentifier;
			GameUserData.SetIOSUUID(this.socialUserId);
			this.CallLogin("device");
			this.Reconnect();
		}
		
		/// <summary>
		/// Logs in with whatever GetIOSUUID returns and the literal name "unknown", without storing
		/// a new id.
		/// </summary>
		public void getUUIDConfirmCancel()
		{
			Waiting.Start();
			this.socialDisplayName = "unknown";
			this.socialUserId = GameUserData.GetIOSUUID();
			this.CallLogin("device");
			this.Reconnect();
		}

		/// <summary>
		/// Every login path ends up here. It records the type for OnConnection and for retries,
		/// closes any live connection and opens a new one to the default zone. The login request
		/// itself is sent from OnConnection.
		/// </summary>
		public void CallLogin(string lgType)
		{
			Waiting.Start();
			Debug.Log("CallLogin");
			this.loginType = lgType;
			this.selectedLoginType = lgType;
			if (null != this.sfs && this.sfs.IsConnected)
			{
				this.sfs.Disconnect();
			}
			// hasZone false skips the listener removal and disconnect in BindConnectZone, since
			// any disconnect already happened above.
			this.BindConnectZone(Syrevia.Utility.Config.SFS_DEFAULT_ZONE, false, Syrevia.Utility.Config.SFS_DEFAULT_HOST, Syrevia.Utility.Config.SFS_DEFAULT_TCP_PORT);
		}

		public void RegisterClick()
		{
			if (GameUserData.IsRegisterActive())
			{
				if (GameUserData.lastLoginType() != GameUserData.LOGIN_ACCOUNT)
				{
					GameUserData.setLastLoginType(GameUserData.LOGIN_ACCOUNT);
				}
				// Auto-login is turned off before leaving, so coming back to this screen shows the
				// panel instead of logging straight in.
				GameUserData.setIsAutoLogin(false);
				AutoFade.LoadLevel("Register");
			}
			else
			{
				this.modalPanel.Show(GameUserData.GetRegisterLimitMessage(), "Thông báo");
			}
		}

		/// <summary>
		/// The first login (no room, no admin id) builds the full login request. Otherwise this is
		/// the game-zone connection opened by OnLogin, and it logs in again with the stored user
		/// name and password.
		/// </summary>
		private void OnConnection(BaseEvent evt)
		{
			Debug.Log("Login - OnConnection");
			if (this.joinRoomID < 0 && string.IsNullOrEmpty(this.taiXiuAdminId))
			{
				GameUserData.setLoginType(this.loginType);
				// A failed connect only bumps connectFailedCount and leaves the retry to
				// TryReconnect.
				if ((bool)evt.Params["success"])
				{
					string userName = this.inputUserName.text.Trim().ToLower();
					string password = this.inputPassword.text.Trim();
					GameUserData.setUserName(userName);
					ConnectionManager.Connection = this.sfs;
					// The MD5 hash goes out both as the LoginRequest password and in the "pass"
					// parameter.
					string passwordHash = Util.CalculateMD5Hash(password);
					ISFSObject loginParams = SFSObject.NewInstance();
					loginParams.PutUtfString("type", this.loginType);
					loginParams.PutBool("createNewToken", true);
					loginParams.PutInt("version", GameConfig.CLIENT_VERSION);
					string deviceInfo = string.Empty;
					string clientBuild = "CALVOTOR_v1.1_" + GameConfig.CLIENT_VERSION + "_";
					if (Application.platform == RuntimePlatform.Android)
					{
						deviceInfo = Commons.getAndroidUserName();
					}
					clientBuild += "Android";
					if (!string.IsNullOrEmpty(deviceInfo))
					{
						deviceInfo += " ";
					}
					// Builds a JSON object by hand. With no Android name and model "X" the device
					// field is "X"; with Android name "N" it is "N X".
					deviceInfo = string.Format("\"device\":\"{0}{1}\",\"type\":\"{2}\",\"os\":\"{3}\",\"memory\":\"{4}\",\"client_build\":\"{5}\"", new object[]
					{
						deviceInfo,
						SystemInfo.deviceModel,
						SystemInfo.deviceType,
						SystemInfo.operatingSystem,
						SystemInfo.systemMemorySize,
						clientBuild
					});
					deviceInfo = "{" + deviceInfo + "}";
					loginParams.PutInt("version", GameConfig.CLIENT_VERSION);
					loginParams.PutUtfString("deviceInf", deviceInfo);
					loginParams.PutUtfString("partnerId", "CALVOTOR");
					// Device and Facebook logins replace the typed user name with the lowercased
					// social id. The social id is saved in lowercase the same way.
					if (this.loginType != "login")
					{
						loginParams.PutUtfString("socialID", this.socialUserId);
						loginParams.PutUtfString("displayName", this.socialDisplayName);
						loginParams.PutUtfString("fbToken", this.fbToken);
						loginParams.PutUtfString("fbAccessToken", GameConfig.FACEBOOK_ACCESS_TOKEN);
						loginParams.PutUtfString("fbAvatar", this.fbAvatar);
						userName = this.socialUserId.ToLower();
						GameUserData.setSocialID(this.socialUserId.ToLower());
					}
					loginParams.PutUtfString("pass", passwordHash);
					this.sfs.Send(new LoginRequest(userName, passwordHash, Syrevia.Utility.Config.SFS_DEFAULT_ZONE, loginParams));
				}
				else
				{
					this.connectFailedCount++;
				}
			}
			else
			{
				// Game-zone login. OnLogin's first branch answers it by requesting the user info.
				Waiting.Stop();
				ConnectionManager.Connection = this.sfs;
				this.sfs.Send(new LoginRequest(GameUserData.getUserName(), GameUserData.getPassword()));
			}
		}

		private void OnConnectionLost(BaseEvent evt)
		{
			Debug.Log("OnConnectionLost:" + evt.Params["reason"]);
		}

		/// <summary>
		/// Mirrors OnConnection's split. After the game-zone login it only asks for user info;
		/// after the first login it saves the session and picks where to go next.
		/// </summary>
		private void OnLogin(BaseEvent evt)
		{
			if (this.joinRoomID >= 0 || !string.IsNullOrEmpty(this.taiXiuAdminId))
			{
				this.GetUserInfo();
			}
			else
			{
				// Saving the password and enabling remember and auto-login here is what
				// StartLoginProcess reads on the next launch.
				GameUserData.setPassword(this.inputPassword.text.Trim());
				GameUserData.setIsRememberUsername(true);
				GameUserData.setIsAutoLogin(true);
				ISFSObject data = evt.Params["data"] as SFSObject;
				GameUserData.setUserToken(data.GetUtfString("token"));
				GameUserData.setUserID(data.GetUtfString("userID"));
				GameUserData.setUserAvatar(data.GetUtfString("userAvatar"));
				if (data.ContainsKey("loginDailyCount"))
				{
					GameUserData.SetLoginDailyCount(data.GetInt("loginDailyCount"));
				}
				else
				{
					GameUserData.SetLoginDailyCount(0);
				}
				string zoneName = data.GetUtfString("zone_name");
				this.joinRoomID = data.GetInt("room_id");
				if (this.joinRoomID <= 0)
				{
					// No room_id, or 0, means no table to rejoin; this class marks that with -1.
					this.joinRoomID = -1;
				}
				this.taiXiuAdminId = data.GetUtfString("taixiuAdminId");
				// A missing game_* key falls back to the default host or port, and an empty host
				// or port 0 is replaced below as well. game_server_id falls back to the default
				// host string.
				string gameServerId = (!data.ContainsKey("game_server_id")) ? Syrevia.Utility.Config.SFS_DEFAULT_HOST : data.GetUtfString("game_server_id");
				string gameHost = (!data.ContainsKey("game_host")) ? Syrevia.Utility.Config.SFS_DEFAULT_HOST : data.GetUtfString("game_host");
				int gamePort = (!data.ContainsKey("game_port")) ? Syrevia.Utility.Config.SFS_DEFAULT_TCP_PORT : data.GetInt("game_port");
				if (string.IsNullOrEmpty(gameHost))
				{
					gameHost = Syrevia.Utility.Config.SFS_DEFAULT_HOST;
				}
				if (gamePort == 0)
				{
					gamePort = Syrevia.Utility.Config.SFS_DEFAULT_TCP_PORT;
				}
				// No zone or no room, with no admin id, keeps this connection and fetches user
				// info. An admin id always goes to the tai xiu zone, even without a room.
				// Otherwise the client reconnects to the returned zone, host and port; a positive
				// room_id with an empty zone_name stays set, so the GET_USER_INFO reply tries
				// ReconnectRoom on the current zone.
				if ((string.IsNullOrEmpty(zoneName) || this.joinRoomID <= 0) && string.IsNullOrEmpty(this.taiXiuAdminId))
				{
					this.GetUserInfo();
				}
				else if (!string.IsNullOrEmpty(this.taiXiuAdminId))
				{
					zoneName = Syrevia.Utility.Config.SFS_ZONE_TAI_XIU;
					this.BindConnectZone(zoneName, true, gameHost, gamePort);
				}
				else
				{
					this.BindConnectZone(zoneName, true, gameHost, gamePort);
				}
				// Saved after every first login, whichever branch ran, and the friend state is set
				// online for that server id.
				GameUserData.setGameServerId(gameServerId);
				GameUserData.setSfsHost(gameHost);
				GameUserData.setSfsPort(gamePort);
				base.StartCoroutine(UserFriends.ChangeState(UserFriends.USER_STATE_ONLINE, GameUserData.getGameServerId()));
			}
		}

		private void OnUserVariableUpdate(BaseEvent evt)
		{
		}

		/// <summary>
		/// Stops the timeout first, so TryReconnect cannot later show its own error on top of the
		/// server's message.
		/// </summary>
		private void OnLoginError(BaseEvent evt)
		{
			this.SetPanelLogin(true);
			if (null != this.reconnectCoroutine)
			{
				this.StopCoroutine(this.reconnectCoroutine);
			}
			Waiting.Stop();
			this.modalPanel.Show(evt.Params["errorMessage"] as string);
			this.sfs.Disconnect();
		}

		/// <summary>
		/// Asks the server to put this user back into joinRoomID in the current zone, marked as a
		/// reconnect and authenticated by the saved token. The reply comes back to OnResponse as
		/// USER_JOIN_ROOM.
		/// </summary>
		public void ReconnectRoom()
		{
			ConnectionManager.Connection = this.sfs;
			ISFSObject parameters = SFSObject.NewInstance();
			parameters.PutUtfString("zonename", this.sfs.CurrentZone);
			parameters.PutInt("roomid", this.joinRoomID);
			parameters.PutBool("isreconnect", true);
			parameters.PutUtfString("usertoken", GameUserData.getUserToken());
			ConnectionManager.SendRequest("USER_JOIN_ROOM", parameters);
		}

		/// <summary>
		/// Handles the two extension replies of the login flow. Any other command is only logged.
		/// </summary>
		private void OnResponse(BaseEvent evt)
		{
			string cmd = evt.Params["cmd"] as string;
			Debug.Log("Received response with command: " + cmd);
			ISFSObject pars = evt.Params["params"] as SFSObject;
			if (cmd == "USER_JOIN_ROOM")
			{
				if (pars.GetBool("status"))
				{
					if (string.IsNullOrEmpty(this.taiXiuAdminId))
					{
						this.LoadRoom();
					}
					else
					{
						this.sfs.RemoveAllEventListeners();
						ConnectionManager.Connection = this.sfs;
						AutoFade.LoadLevel("Syrevia AdminTaiXiu");
					}
				}
				else
				{
					string message = pars.GetUtfString("message");
					Debug.Log("join room error: " + message);
					// A failed rejoin without an admin id forgets the room and starts over on the
					// default zone. The old client is dropped first, and joinRoomID -1 makes
					// OnConnection send the full first login again.
					if (string.IsNullOrEmpty(this.taiXiuAdminId))
					{
						this.joinRoomID = -1;
						this.BindConnectZone(Syrevia.Utility.Config.SFS_DEFAULT_ZONE, true, Syrevia.Utility.Config.SFS_DEFAULT_HOST, Syrevia.Utility.Config.SFS_DEFAULT_TCP_PORT);
					}
					else
					{
						this.modalPanel.Show(message);
					}
				}
			}
			else if (cmd == "GET_USER_INFO")
			{
				// Any GET_USER_INFO reply ends the timeout and sets the progress bar close to
				// full.
				if (null != this.reconnectCoroutine)
				{
					this.StopCoroutine(this.reconnectCoroutine);
				}
				this.imgLoading.fillAmount = 0.99f;
				if (pars.GetBool("status"))
				{
					// OnLogin leaves joinRoomID at either -1 or a positive room, so this chooses
					// between rejoining, the tai xiu join and the lobby scene.
					if (this.joinRoomID >= 0)
					{
						this.ReconnectRoom();
					}
					else if (!string.IsNullOrEmpty(this.taiXiuAdminId))
					{
						this.JoinTaiXiuRoom();
					}
					else
					{
						this.sfs.RemoveAllEventListeners();
						string mobile = pars.GetUtfString("mobile");
						// An empty mobile number marks the player as a new member for the next
						// scene.
						if (string.IsNullOrEmpty(mobile))
						{
							GameUserData.SetIsNewMember(true);
						}
						else
						{
							GameUserData.SetIsNewMember(false);
						}
						ConnectionManager.Connection = this.sfs;
						AutoFade.LoadLevel("Syrevia Games");
					}
				}
				else
				{
					this.SetPanelLogin(true);
					Waiting.Stop();
					string message = pars.GetUtfString("message");
					this.modalPanel.Show(message);
				}
			}
		}

		/// <summary>
		/// Listeners are removed before the scene change, so this controller's handlers stop
		/// receiving this client's events.
		/// </summary>
		private void LoadRoom()
		{
			this.sfs.RemoveAllEventListeners();
			ConnectionManager.Connection = this.sfs;
			Syrevia.Utility.Util.LoadTableGame(sfs.CurrentZone);
		}

		/// <summary>
		/// Each call creates and wires a new client and connects it; the outcome arrives later in
		/// OnConnection. With hasZone true, the current client loses its listeners before
		/// disconnecting, so its disconnect does not reach these handlers.
		/// </summary>
		public void BindConnectZone(string zone, bool hasZone, string host, int port)
		{
			Debug.Log("BindConnectZone: " + zone + ", hasZone: " + hasZone + ", host: " + host + ", port: " + port);
			if (hasZone)
			{
				this.sfs.RemoveAllEventListeners();
				this.sfs.Disconnect();
			}
			this.sfs = new SmartFox();
			this.sfs.ThreadSafeMode = true;
			this.sfs.AddEventListener(SFSEvent.CONNECTION, this.OnConnection);
			this.sfs.AddEventListener(SFSEvent.CONNECTION_LOST, this.OnConnectionLost);
			this.sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, this.OnResponse);
			this.sfs.AddEventListener(SFSEvent.LOGIN, this.OnLogin);
			this.sfs.AddEventListener(SFSEvent.LOGIN_ERROR, this.OnLoginError);
			ConfigData configData = new ConfigData();
			configData.Host = host;
			configData.Port = port;
			configData.Zone = zone;
			this.sfs.Connect(configData);
		}

		/// <summary>
		/// Loads friends, then sends GET_USER_INFO with the saved token and user id. It also
		/// restarts the timeout, which OnResponse stops when the reply arrives.
		/// </summary>
		public void GetUserInfo()
		{
			UserFriends.GetFriends();
			ISFSObject parameters = SFSObject.NewInstance();
			parameters.PutUtfString("token", GameUserData.getUserToken());
			parameters.PutUtfString("UserID", GameUserData.getUserID());
			ConnectionManager.SendRequest("GET_USER_INFO", parameters);
			this.Reconnect();
		}

		public void btnCloseRule_Click()
		{
			this.StartCoroutine(this.AutoHideDialogRule());
		}

		public void btnRule_Click()
		{
			this.panelRule.SetActive(true);
			// Scale is set to zero so the dialog grows from nothing to full size.
			this.panelRule.transform.GetChild(0).localScale = Vector3.zero;
			StartCoroutine(Commons.MoveObjectToPos(this.panelRule.transform.GetChild(0).gameObject,this.panelRule.transform.GetChild(0).position, Vector3.one));
		}

		/// <summary>
		/// Hides the dialog only for a tap outside its inner rect. GetWorldCorners puts bottom-left
		/// at index 0 and top-right at index 2, so the four comparisons test the point against that
		/// box.
		/// </summary>
		public void HideDialogRule()
		{
			RectTransform rect = this.panelRule.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3[] corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			if (touchPos.x < corners[0].x || touchPos.x > corners[2].x || touchPos.y < corners[0].y || touchPos.y > corners[2].y)
			{
				this.StartCoroutine(this.AutoHideDialogRule());
			}
		}

		public void CloseDialogRule()
		{
			StartCoroutine(this.AutoHideDialogRule());
		}

		/// <summary>
		/// The panel is deactivated 0.4 s after the shrink starts rather than at once, so the
		/// animation can play.
		/// </summary>
		public IEnumerator AutoHideDialogRule()
		{
			this.panelRule.transform.localScale =  Vector3.one;
			StartCoroutine(Commons.MoveObjectToPos(this.panelRule.transform.GetChild(0).gameObject,this.panelRule.transform.GetChild(0).position, Vector3.zero));
			yield return new WaitForSeconds(0.4f);
			this.panelRule.SetActive(false);
            yield break;
		}

		public void ShowDialogForgotPass()
		{
			this.panelDialogForgotPassword.SetActive(true);
			this.panelDialogForgotPassword.transform.GetChild(0).localScale = Vector3.zero;
			this.txtForgotPasswordGuide.text = GameUserData.GetForgotPasswordGuide();
			StartCoroutine(Commons.MoveObjectToPos(this.panelDialogForgotPassword.transform.GetChild(0).gameObject,
			this.panelDialogForgotPassword.transform.GetChild(0).position, Vector3.one));
		}

		public void HideDialogForgotPass()
		{
			// Same outside-tap test as HideDialogRule, against a rect one level deeper in this
			// dialog's hierarchy.
			RectTransform rect = this.panelDialogForgotPassword.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3[] corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			if (touchPos.x < corners[0].x || touchPos.x > corners[2].x || touchPos.y < corners[0].y || touchPos.y > corners[2].y)
			{
				this.StartCoroutine(this.AutoHideDialogForgot());
			}
		}

		/// <summary>
		/// An empty name, or one with anything other than letters, digits and underscores, is
		/// rejected. A valid name closes the dialog and sends an SMS only when both number and
		/// content are configured, with "[user-name]" replaced by the name.
		/// </summary>
		public void SubmitForgotPass()
		{
			if (string.IsNullOrEmpty(this.txtUsernameForgotPassword.text.Trim()))
			{
				this.modalPanel.Show("Chưa nhập tên đăng nhập", "Đóng", null);
			}
			else
			{
				Match match = Regex.Match(this.txtUsernameForgotPassword.text.Trim(), "^[a-zA-Z0-9_]+$", RegexOptions.IgnoreCase);
				if (!match.Success)
				{
					modalPanel.Show("Tên đăng nhập không đúng định dạng");
				}
				else
				{
					if (!string.IsNullOrEmpty(GameUserData.GetSmsForgotPasswordNumber()) && !string.IsNullOrEmpty(GameUserData.GetSmsForgotPasswordContent()))
					{
						QuickSMS.number = GameUserData.GetSmsForgotPasswordNumber();
						QuickSMS.content = GameUserData.GetSmsForgotPasswordContent().Replace("[user-name]", this.txtUsernameForgotPassword.text.Trim());
						QuickSMS.Send();
					}
					this.CloseDialogForgot();
				}
			}
		}

		/// <summary>
		/// Dials the support number when one is configured. The dialog closes either way.
		/// </summary>
		public void CallCSKH()
		{
			if (!string.IsNullOrEmpty(GameUserData.GetCSKHNumber()))
			{
				Application.OpenURL("tel://" + GameUserData.GetCSKHNumber());
			}
			this.CloseDialogForgot();
		}

		public void CloseDialogForgot()
		{
			StartCoroutine(this.AutoHideDialogForgot());
		}

		public IEnumerator AutoHideDialogForgot()
		{
			this.panelDialogForgotPassword.transform.localScale = Vector3.one;
			StartCoroutine(Commons.MoveObjectToPos(this.panelDialogForgotPassword.transform.GetChild(0).gameObject,this.panelDialogForgotPassword.transform.GetChild(0).position, Vector3.zero));
			yield return new WaitForSeconds(0.4f);
			this.panelDialogForgotPassword.SetActive(false);
            yield break;
		}

		public void UpdateUserInfo_Success()
		{
			this.modalPanel.Show("Cập nhật số điện thoại thành công");
		}

		/// <summary>
		/// Stops the previous timer before storing the new one, so at most one TryReconnect runs at
		/// a time.
		/// </summary>
		public void Reconnect()
		{
			if (null != this.reconnectCoroutine)
			{
				this.StopCoroutine(this.reconnectCoroutine);
			}
			this.reconnectCoroutine = this.StartCoroutine(this.TryReconnect());
		}

		/// <summary>
		/// Ticks every 0.1 s until stopped. From the default 15 ticks, the first expiry after 1.5 s
		/// sets reconectTime to 1, restarts the count at 200 and retries CallLogin if a connect has
		/// failed. The next expiry, 20 s later, shows the weak-network message and ends.
		/// </summary>
		private IEnumerator TryReconnect()
        {
            Debug.Log("Try Reconnect");
            while (true)
            {
                this._timeReconnectCountDown--;
                // The bar wraps to 0.15 when full. From 0.15 it takes 57 ticks (about 5.7 s) to
                // pass 1 again.
                if (this.imgLoading.fillAmount >= 1f)
                {
                    this.imgLoading.fillAmount = 0.15f;
                }
                this.imgLoading.fillAmount += 0.015f;
                // Checked before the reset below, so it fires on the second expiry rather than the
                // first. reconectTime is cleared for the next attempt.
                if (this.reconectTime >= 1 && this._timeReconnectCountDown == 0)
                {
                    this.SetPanelLogin(true);
                    this.reconectTime = 0;
                    Waiting.Stop();
                    this.modalPanel.Show("Tín hiệu mạng yếu. Bạn vui lòng kiểm tra lại thiết bị.", "Lỗi đăng nhập");
                    yield break;
                }
                if (this._timeReconnectCountDown <= 0)
                {
                    this.reconectTime++;
                    this._timeReconnectCountDown = 200;
                    if (this.connectFailedCount > 0)
                    {
                        this.CallLogin(this.selectedLoginType);
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

		/// <summary>
		/// Waits for the request to complete, then shows its body as the terms text.
		/// </summary>
		private IEnumerator LoadDieuKhoan()
		{
			WWW www = new WWW(string.Format("http://resources.example/config/policy_{0}.txt", "CALVOTOR"));
			yield return www;
			this.txtDieuKhoan.text = www.text;
			www.Dispose();
            yield break;
		}

		/// <summary>
		/// Switches between the login panel and the loading view. The logo sits at x -240 beside
		/// the panel and at x 0 while loading, and the loading background shows only while the
		/// panel is hidden.
		/// </summary>
		public void SetPanelLogin(bool isActive) {
			Waiting.Stop();
			this.panelLogin.SetActive(isActive);
			this.imgLogo.gameObject.transform.localPosition = !isActive ? new Vector3 (0, 40) : new Vector3 (-240, 40);
			this.imgLoadingBg.gameObject.SetActive(!isActive);
		}

		/// <summary>
		/// Joins the tai xiu room by name with roomid -1 in the current zone. The reply returns as
		/// USER_JOIN_ROOM and leads to the admin scene.
		/// </summary>
		public void JoinTaiXiuRoom()
		{
			Waiting.Start();
			ISFSObject parameters = SFSObject.NewInstance();
			parameters.PutUtfString("zonename", this.sfs.CurrentZone);
			parameters.PutInt("roomid", -1);
			parameters.PutUtfString("taiXiuRoomName", "05U0BA1X");
			parameters.PutUtfString("currencyCode", "KMK");
			ConnectionManager.SendRequest("USER_JOIN_ROOM", parameters);
		}
	}
}
