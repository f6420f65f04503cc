using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Invitation;
using Sfs2X.Util;
using Syrevia;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine.UI;
using Utility = Syrevia.Utility;
using Syrevia.Utility;
using Scripts.Network;

namespace Syrevia.Game{
	/// <summary>
	/// Lobby scene controller. It lists room groups for the selected currency and the rooms of one
	/// group, and handles create, join, invitations and zone switches over the shared SmartFox
	/// connection.
	/// </summary>
	public class King7LobbyController : MonoBehaviour
	{

		private SmartFox sfs;
		public Text txtGameName;
		private ModalPanel modalPanel;
		private DisplayManager displayManager;
		public SettingDialog settingDialog;

		public Text txtPlayerName;
		public Text txtPlayerGold;
		public InputField inputChat;
		public Image avatarPlayer;
		public Sprite[] spriteResource = new Sprite[0];
		public GameObject gameRoomEntity;
		public GameObject gameGroupEntity;
		public GameObject chatEntity;

		public List<GameGroupItem> groupList;
		public List<GameRoomItem> roomList;
		public List<ChatItem> chatItemList;

		public Transform roomListPanel;
		public Transform groupListPanel;
		public Transform chatListPanel;
		public Slider sliderChat;
		public Slider sliderTableList;
		public ScrollRect scrollTableList;
		public ScrollRect scrollChat;
		public int roomIDSelected = 0;
		public int gameType = -1;
		public string groupIDSelected = "1";
		public string loadOtherScreen = string.Empty;

		public GameObject panelTableName;
		public GameObject panelTableCash;
		public GameObject panelTablePlayer;
		public GameObject panelTablePassword;
		public GameObject panelExt;

		public GameObject createTablePanel;
		public GameObject createTableBackgroundPanel;

		public GameObject passwordHintPanel;
		public GameObject searchRoomPanel;

		public Text txtCreateTableMoneyVal;
		public Text txtCreateTablePersonVal;
		public InputField inputTableName;
		public InputField inputPassword;
		public InputField inputPasswordConfirm;

		public Slider sliderCreateTableMoney;
		public Slider sliderCreateTablePerson;

		public List<double> lstMoneyCash;
		public List<string> lstTableName;
		public Toggle tl11;
		public Toggle tl12;
		public Toggle tl13;
		public Text tl11Text;
		public Text tl12Text;
		public Text tl13Text;
		public GameObject panelCreateTBToggleExt;
		public Toggle tl3;
		public Toggle tl4;
		public Text tl3Text;
		public Text tl4Text;
		public Text lblPanelExt1;
		public Text lblPanelExt2;
		public string currencyCode = "KMK";
		public string[] arrCreateTableExtName;
		public string[] arrCreateTableExtKey;
		public InputField ifSearch;

		private int firstGroupIndexKrao = -1;
		private int firstGroupIndexSiling = -1;
		public bool isSortDesc = true;
		public bool isBackKing7Game = false;
		public bool isLoadRoomTypeSuccess;
		public bool isJoinedLobbyRoom;
		public GameObject leaderboardDialog;
		public Transform leaderboardItemPanel;
		public GameObject leaderboardItem;
		public List<LeaderboardGameItem> lstLeaderboardItem;
		public Button btnLeaderboardTypeDay;
		public Button btnLeaderboardTypeWeek;
		public Button btnLeaderboardTypeMonth;
		public Button btnLeaderboardTypeSyrevia;

		private float _timeReconnectCountDown = 0f;
		public int reconectTime = 0;
		public bool isGetUserInfoSuccess;
		public Coroutine  reconnectCoroutine;

		public GameObject PanelHolderUserInfo;
		public Image imgAvatarInfo;
		public GameObject StarHolderUserInfo;
		public Text txtVipNameUserInfo;
		public Text txtUserIDUserInfo;
		public Text txtDisplayNameUserInfo;
		public Text txtLevelUserInfo;
		public Text txtSexUserInfo;
		public Text txtUserCashUserInfo;
		public Text txtWinRateUserInfo;
		public Text txtTotalPlayUserInfo;

		public Text txtUserCashKrao;
		public Text txtUserCashSiling;
		public Button btnBack;
		public Button btnKrao;
		public Button btnSiling;
		public Button btnNapTien;
		public Button btnNapTienKrao;
		public Button btnSortDesc;
		public Button btnSortAsc;
		public Button btnSearchRoom;
		public Button btnCreateRoom;

		public bool isReloadRoom;

		public Button btnEmail;
		public Button btnHelp;
		public Image imgEmailUnread;
		public Text txtEmailUnread;
		private King7HopThu king7HopThu;
		public int countEmailUnread;

		private string invitationGameName = string.Empty;
		private string invitationZone = string.Empty;
		private int invitationRoomID = -1;
		private string invitationRoomPassword = string.Empty;
		private string invitationGameServerId = string.Empty;
		private string invitationHost = string.Empty;
		private int invitationPort = Utility.Config.SFS_DEFAULT_TCP_PORT;

		void Awake(){
			// Without a connection the scene returns to Login. Everything below assumes sfs is
			// set.
			if (!ConnectionManager.IsInitialized) {
				AutoFade.LoadLevel("Login");
				return;
			}
			
			sfs = ConnectionManager.Connection;
			
			// Register callback delegates
			sfs.AddEventListener(SFSEvent.ROOM_ADD, OnRoomAdd);
			sfs.AddEventListener(SFSEvent.ROOM_REMOVE, OnRoomRemove);
			sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
			sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener(SFSEvent.INVITATION, OnInvitation);
			sfs.AddEventListener(SFSEvent.ROOM_GROUP_SUBSCRIBE, OnRoomGroupSubscribe);

			currencyCode = GameUserData.getSelectedCurrency ();
		
			modalPanel = ModalPanel.Instance ();
			modalPanel.Opacity = 0.9f;
			modalPanel.Style = ModelStyle.DEFAULT;

			isLoadRoomTypeSuccess = false;
			isBackKing7Game = false;
			displayManager = DisplayManager.Instance();
			settingDialog = SettingDialog.Instance();

			txtGameName.text = GameUserData.getEnterGame().ToUpper();

        isSortDesc = true;
        
        if (! GameUserData.IsAppReviewFinished()) {
            btnNapTienKrao.gameObject.SetActive(false);
            btnEmail.gameObject.SetActive(false);
            btnHelp.gameObject.SetActive(false);
            btnNapTien.gameObject.SetActive(false);
        }

        king7HopThu = FindObjectOfType(typeof(King7HopThu)) as King7HopThu;
        king7HopThu.updateEmailCount += CheckEmailUnread;
        
        
        gameType = ApplicationModel.gameTypeSelected;
        ifSearch.keyboardType = TouchScreenKeyboardType.NumberPad;

	        // The watchdog starts with a 20-second countdown.
	        _timeReconnectCountDown = 20f;
	        reconnectCoroutine = StartCoroutine (TryReconnect ());

        if(sfs != null)
        {
          	txtUserCashKrao.text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash").GetDoubleValue());
          	txtUserCashSiling.text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue());
        }

        InitData();
        HUDCanvas.Show();

        }

        /// <summary>
        /// With a thread-safe SmartFox client, events are queued and only dispatched here. Every
        /// listener in this class therefore runs on the main thread, at the fixed-timestep rate.
        /// </summary>
        void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }

        private void OnRoomAdd(BaseEvent evt)
        {
            Room item = (Room)evt.Params["room"];

            // Room events from groups other than the selected one are ignored. New rooms go to the
            // top of the list.
            if (item.GroupId == groupIDSelected)
            {
                GameRoomItem gameRoom = AddRoom(item);
                InsertRoomInScreen(gameRoom, true);
            }
        }

        private void OnRoomRemove(BaseEvent evt)
        {
            Room item = (Room)evt.Params["room"];
            if (item.GroupId == groupIDSelected)
            {
                RemoveRoom(item.Id);
            }
        }

        private void OnRoomVariablesUpdate(BaseEvent evt)
        {
            Room item = (Room)evt.Params["room"];
            if (item.GroupId == groupIDSelected)
            {
                ArrayList changedVars = (ArrayList)evt.Params["changedVars"];

                // Only a "totalUser" change redraws the row, at most once per event. Only the seat
                // sprites of an existing row change, and no row is added.
                foreach (string var in changedVars)
                {
                    if (var.Equals("totalUser"))
                    {
                        GameRoomItem room = CreateRoomItem(item);
                        UpdateRoomInScreen(room);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rooms of a group are only in the local RoomManager after the subscription completes, so
        /// the list is built here rather than in LoadRoomData.
        /// </summary>
        private void OnRoomGroupSubscribe(BaseEvent evt)
        {
            LoadRoomByGroupId(groupIDSelected);
        }

        private void OnResponse(BaseEvent evt)
        {
            // Called for every extension response, including unrelated notifications, so any
            // response hides the waiting indicator.
            Waiting.Stop();
            String cmd = evt.Params["cmd"] as String;
            ISFSObject pms = evt.Params["params"] as SFSObject;
	        if (cmd == null) {
				return;
	        }
	        
				switch (cmd) {
					case "GET_ROOM_TYPES":
						GetRoomType_Response(pms);
						break;
					case "CREATE_TABLE_PREPARE":
						CreateTablePrepare_Response(pms);
						break;
					case "CREATE_TABLE":
						CreateTable_Response(pms);
						break;
					case "GET_USER_INFO":
						GetUserInfo_Response(pms);
						break;
					case "USER_JOIN_ROOM":
						UserJoinRoom_Response(pms);
						break;
					case "USER_JOIN_ROOM_LOBBY":
						JoinRoomLobby_Response(pms);
						break;
					case "PLAYER_CHANGE_CASH":
						UserChangeCash(pms);
						break;
					case "PLAYER_CHANGE_STATE":
						PlayerChangeState(pms);
						break;
					case "FRIEND_REQUEST_NOTIFY":
						FriendRequestNotify(pms);
						break;
					case "USER_RELATIONSHIP_UPDATE":
						UserRelationshipUpdate(pms);
						break;
					case "FRIEND_REQUEST_INVITE_GAME":
						FriendInviteGame(pms);
						break;
					case "USER_SUBSCRIBE_GROUP_ID":
						// On confirmation the selection is taken from the user variable the server
						// set.
						if (pms.GetBool("status")){
							if (sfs.MySelf.ContainsVariable("UserSubscribeGroupId")){
								groupIDSelected = sfs.MySelf.GetVariable("UserSubscribeGroupId").GetStringValue();
							}
						}
						break;
					case "GET_COUNT_EMAIL_UNREAD":
						GetCountMailUnread_Response(pms);
						break;
					case "SYREVIA_MESSAGE":
						if (!pms.GetBool ("status")) {
							return;
						}
						string title = pms.GetUtfString("title");
						string msg = pms.GetUtfString("message");
						modalPanel.Show (msg, title, false, "Đóng", null);
					break;
	        		default:
		        		break;
			           }
        }
		
    
		/// <summary>
		/// The roomTypeID, roomTypeName and roomTypeCurrency arrays are parallel. Index i of each
		/// describes the same group.
		/// </summary>
		private void GetRoomType_Response(ISFSObject pms){
			if(!pms.GetBool("status")) {
				String msg = pms.GetUtfString("message");
				modalPanel.Show(msg);
				return;
			}
		isLoadRoomTypeSuccess = true;
		groupList.Clear ();
		String[] groupNames = pms.GetUtfStringArray ("roomTypeID");
		String[] roomTypeName = pms.GetUtfStringArray ("roomTypeName");
		String[] roomTypeCurrency = pms.GetUtfStringArray ("roomTypeCurrency");
		
		for (int i=0; i<groupNames.Length; i++) {

			// Each first index is recorded only while it is still -1, and it is never reset. A
			// later response cannot move it.
			if(firstGroupIndexKrao < 0){
				if(roomTypeCurrency[i] == "Xu"){
					firstGroupIndexKrao = i;		
				}
			}
			if(firstGroupIndexSiling < 0){
				if(roomTypeCurrency[i] == "Siling"){
					firstGroupIndexSiling = i;		
				}
			}
			// gItem is declared inside the loop, so each click listener captures its own group.
			GameGroupItem gItem = new GameGroupItem ();
			gItem.groupName = roomTypeName [i];
			gItem.groupID = groupNames [i];
			gItem.currency = roomTypeCurrency[i];
			gItem.getRoomList = new Button.ButtonClickedEvent ();
			gItem.getRoomList.AddListener (() => {
				LoadRoomData(gItem.groupID);
			});
			
			groupList.Add(gItem);
	}
	
	// The group saved in the user variable takes precedence. Otherwise the first "Xu" group is
	// used, or an empty id if there is none.
	if(sfs.MySelf.ContainsVariable("UserSubscribeGroupId")){
			groupIDSelected = sfs.MySelf.GetVariable("UserSubscribeGroupId").GetStringValue();
	}
	else{
			groupIDSelected = firstGroupIndexKrao < 0 ? string.Empty : groupNames[firstGroupIndexKrao];
	}
	// Also loads the rooms and tabs of the chosen group through LoadRoomData.
	ChangeCurrencyCode (currencyCode);
}
	

private void CreateTablePrepare_Response(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		String msg = pms.GetUtfString("message");
		modalPanel.Show(msg);
		return;
	}

    string roomName = pms.GetUtfString("roomName");
    int roomMaxUser = pms.GetInt("roomMaxUser");
    arrCreateTableExtName = sfs.CurrentZone == Utility.Config.SFS_ZONE_CHAN ? new string[3] : new string[2];
    arrCreateTableExtKey = sfs.CurrentZone == Utility.Config.SFS_ZONE_CHAN ? new string[3] : new string[2];
    // Array lengths come from the server, so every index read below is guarded by Length.
    arrCreateTableExtName = pms.GetUtfStringArray("roomParaExtName");
    arrCreateTableExtKey = pms.GetUtfStringArray("roomParaExtKey");
    double[] arrMoneyCash = pms.GetDoubleArray("roomMoneyCash");

	inputTableName.text = roomName;

	lstMoneyCash = new List<double>();
	for(int i = 0; i < arrMoneyCash.Length; i++)
	{
		lstMoneyCash.Add(arrMoneyCash[i]);
	}
		
	// Index mapping: 0 goes to tl11, 1 to tl12, 2 to tl13 in the Chan zone and to tl3 elsewhere,
	// and 3 to tl4.
	if (arrCreateTableExtName.Length > 0) {
		tl11Text.text = arrCreateTableExtName[0];
	}
	
	if (arrCreateTableExtName.Length > 1) {
		tl12Text.text = arrCreateTableExtName[1];
	}
	
	if (sfs.CurrentZone == Utility.Config.SFS_ZONE_CHAN) {
        if (arrCreateTableExtName.Length > 2)
        {
            tl13Text.text = arrCreateTableExtName[2];
        }
    }else{
        if(arrCreateTableExtName.Length > 2){
          tl3Text.text = arrCreateTableExtName[2];
        }        
    }
	
	if (arrCreateTableExtName.Length > 3) {
		tl4Text.text = arrCreateTableExtName[3];
	}

    // The slider selects an index into lstMoneyCash. For example, 4 cash levels give slider values
    // 0..3.
    if (arrMoneyCash.Length > 0) {
        sliderCreateTableMoney.minValue = 0;
        sliderCreateTableMoney.maxValue = lstMoneyCash.Count - 1;
        sliderCreateTableMoney.value = 0;
    }
    // The player slider starts at the room maximum. The minimum is two seats.
    sliderCreateTablePerson.maxValue = roomMaxUser;
    sliderCreateTablePerson.value = roomMaxUser;
    sliderCreateTablePerson.minValue = 2;
    if(lstMoneyCash.Count > 0){
      txtCreateTableMoneyVal.text = Commons.GetFriendlyNumber(lstMoneyCash[0]);           
    }
    txtCreateTablePersonVal.text = sliderCreateTablePerson.value.ToString();

    panelTablePlayer.gameObject.SetActive(roomMaxUser > 2 && sfs.CurrentZone != Utility.Config.SFS_ZONE_CO_TUONG);
    panelExt.gameObject.SetActive(arrCreateTableExtName.Length > 0);
    panelTableCash.gameObject.SetActive(arrMoneyCash.Length > 0);

	// Hides the search tab highlight and shows the create tab highlight, reusing one Color.
	Color c = btnSearchRoom.image.color;
    c.a = 0;
    btnSearchRoom.image.color = c;
    c.a = 1;
	btnCreateRoom.image.color = c;

    // The base height is 200, plus 60, 50, 60 and 50 for each visible optional panel.
    // ShowCreateRoom hides the toggle panel, so with the player and cash panels visible the height
    // is 200 + 60 + 60 = 320.
    float targetHeight = 200 + (panelTablePlayer.gameObject.activeSelf ? 60 : 0) + (panelExt.gameObject.activeSelf ? 50 : 0)
        + (panelTableCash.gameObject.activeSelf ? 60 : 0) + (panelCreateTBToggleExt.gameObject.activeSelf ? 50 : 0);
    createTableBackgroundPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(700, targetHeight);

    createTablePanel.SetActive(true);
    // The content starts at zero scale and grows to full size over 0.3 seconds.
    createTablePanel.transform.GetChild(0).localScale = Vector3.zero;
    StartCoroutine(Commons.MoveObjectToPos(createTablePanel.transform.GetChild(0).gameObject, createTablePanel.transform.GetChild(0).position, Vector3.one, 0.3f, true));
}

private void CreateTable_Response(ISFSObject pms)
{
	if(!pms.GetBool("status"))
	{
		string msg = pms.GetUtfString("message");
		modalPanel.Show(msg);
		return;
	}
	
	// The new table is joined straight away with the password returned by the server. The result
	// arrives as USER_JOIN_ROOM.
	int roomID = pms.GetInt("roomID");
	string password = pms.GetUtfString("password");
	
	var param = new SFSObject();
	param.PutUtfString("zonename", sfs.CurrentZone);
	param.PutInt("roomid", roomID);
	param.PutUtfString("password", password);
	param.PutUtfString ("userID", GameUserData.getUserID ());
	param.PutUtfString ("currencyCode", currencyCode);
	ConnectionManager.SendRequest ("USER_JOIN_ROOM", param);
}
	
private void GetUserInfo_Response(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		String msg = pms.GetUtfString("message");
		modalPanel.Show(msg);
		return;
	}
	isGetUserInfoSuccess = true;

	if(sfs.MySelf.ContainsVariable("UserSubscribeGroupId")){
		groupIDSelected = sfs.MySelf.GetVariable("UserSubscribeGroupId").GetStringValue();
	}
	
	txtUserCashKrao.text = Commons.GetFriendlyNumber(pms.GetDouble("userCash"));
	txtUserCashSiling.text = Commons.GetFriendlyNumber(pms.GetDouble("userCash_S"));
	// The order matters. A pending invitation wins over going back to the game list, and the lobby
	// join is the fallback. isJoinedLobbyRoom is set only here, not by the join in InitData, so
	// the first successful user-info response still sends one lobby join.
	if(invitationZone != string.Empty) {
		InvitationJoinRoom();
	}else if (isBackKing7Game) {
			// Listeners are removed before the scene changes so this controller's handlers stop
			// receiving events. The connection is handed back to ConnectionManager for the next
			// scene.
			sfs.RemoveAllEventListeners();

			ConnectionManager.Connection = sfs;
			AutoFade.LoadLevel("Syrevia Games");
	} 
	else{
		if (! isJoinedLobbyRoom) {
            JoinLobbyRoom ();
            isJoinedLobbyRoom = true;
        }
	}
}
	
private void UserJoinRoom_Response(ISFSObject pms)
{
	// Every successful non-lobby join loads the table scene, whatever "isplayrandom" says.
	if(pms.GetBool("status")) {
        if (pms.GetBool("islobby")) {
			JoinRoomLobby_Response(pms);
        } else {
            if (pms.ContainsKey("isplayrandom")) {
				if (pms.GetBool("isplayrandom")) {
					LoadRoom();
                } else {
					LoadRoom();
                }
            } else {
				LoadRoom();
            }
        }
    }
	else 
	{
        if (pms.ContainsKey("passwordrequire")) { // neu yeu cau password
            if (pms.GetBool("passwordrequire")) {
                // Remembered so SendPasswordJoinRoom retries the same room.
                roomIDSelected = pms.GetInt("roomID");
				ShowPasswordHintPanel();
            }else{
				string msg = pms.GetUtfString("message");
				modalPanel.Show(msg);
            }
        }
		else if(pms.ContainsKey("isplayrandom"))
		{
			string msg = pms.GetUtfString("message");
			modalPanel.Show(msg, "Thông báo", false, "Đóng", null);
		}
		else { // hien thong bao cho user
			string msg = pms.GetUtfString("message");
			int statusCode = pms.GetInt("statusCode");
            // Status code 1 offers a recharge button, but only after app review has finished.
            if (statusCode == 1) {
                string okBtnCaption = "Nạp xu";
                // For the "KMS" currency with siling recharge inactive, the inactive notice is
                // appended to the message.
                if (! GameUserData.IsActiveNapSiling () && "KMS".Equals(currencyCode)) {
	                msg = msg + "\n" + GameUserData.GetInActiveNapSilingMsg ();
	                okBtnCaption = "Nạp Xu";
                }

                if (GameUserData.IsAppReviewFinished()) {
	                modalPanel.Show (msg, "Thông báo", false, "Đóng", okBtnCaption, ForceLeaveModalClose, ForceLeaveModalNapTien);
                } else {
	                modalPanel.Show (msg, "Thông báo", false, "Đóng", ForceLeaveModalClose);
                }
            } else {
				modalPanel.Show(msg);
				// The server can ask for the room list to be refreshed after a failed join.
				if(pms.ContainsKey("isReloadRoom")){
					if(pms.GetBool("isReloadRoom")){
						RefreshClick();
					}
				}
            }
        }
    }
}

private void JoinRoomLobby_Response(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		String msg = pms.GetUtfString("message");
		modalPanel.Show(msg);
		return;
	}
	
	if(pms.ContainsKey("UserForceLeave") && pms.ContainsKey("UserForceLeaveReason")) {

		String userForceLeaveReason = pms.GetUtfString("UserForceLeaveReason");
		int userForceLeave = pms.GetInt("UserForceLeave");
		// UserForceLeave 0 shows a recharge prompt only after app review has finished. Before that
		// nothing is shown. Any other value shows the plain reason.
		if(userForceLeave == 0) {
            if (GameUserData.IsAppReviewFinished()) {
                string okBtnCaption = "Nạp xu";
                if (!GameUserData.IsActiveNapSiling() && "KMS".Equals(currencyCode))
                {
                    userForceLeaveReason = userForceLeaveReason + "\n" + GameUserData.GetInActiveNapSilingMsg();
                    okBtnCaption = "Nạp Xu";
                }
                modalPanel.Show(userForceLeaveReason, "Thông báo", false, "Đóng", okBtnCaption, ForceLeaveModalClose, ForceLeaveModalNapTien);
            }
		
		}else  {
			modalPanel.Show(userForceLeaveReason);
		}
	}
}
	
private void UserChangeCash(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		String msg = pms.GetUtfString("message");
		modalPanel.Show(msg);
		return;
	}
	
	String msgUserChangeCash = pms.GetUtfString("userMessageAffect");
	modalPanel.Show(msgUserChangeCash);
	// Cash is read from the user variables, not from the response.
	txtUserCashKrao.text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash").GetDoubleValue());
	txtUserCashSiling.text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue());
}
	
private void PlayerChangeState(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		return;
	}
	String userId = pms.GetUtfString("userId");
	int state = pms.GetInt("state");
	UserFriends.UpdateFriendState(userId, state);
}
	
private void FriendRequestNotify(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		return;
	}
	String userId = pms.GetUtfString("userId");
	String username = pms.GetUtfString("username");
	String displayName = pms.GetUtfString("displayName");
	float star = pms.GetFloat("star");
	String avatar = pms.GetUtfString("avatar");
	int state = pms.GetInt("state");
	UserFriends.AddFriendRequest(userId, username, displayName, star, avatar, state);
	  
}
	
private void UserRelationshipUpdate(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		return;
	}
	string userId = pms.GetUtfString("userId");
	int action = pms.GetInt("action");
	UserFriends.ChangeUserRelation(userId, action);
}
	
private void FriendInviteGame(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		return;
	}
	// Blocked invitations are dropped silently, and the stored invitation fields stay untouched.
	if (GameUserData.IsBlockInvite())
        return;

	string msg = pms.GetUtfString("msg");
	invitationZone = pms.GetUtfString("zone_name");
	invitationGameName = pms.GetUtfString("gameName");
	// Game server id and host both default to the default host constant when absent.
	invitationGameServerId = pms.ContainsKey("game_server_id") ? pms.GetUtfString("game_server_id") : Utility.Config.SFS_DEFAULT_HOST;
	invitationHost = pms.ContainsKey("host") ? pms.GetUtfString("host") : Utility.Config.SFS_DEFAULT_HOST;
	invitationPort = pms.ContainsKey("port") ? pms.GetInt("port") : Utility.Config.SFS_DEFAULT_TCP_PORT;
	invitationRoomID = pms.GetInt("roomID");
	invitationRoomPassword = pms.GetUtfString("password");
	modalPanel.Show(msg, string.Empty, false, "Ừ thì vào", "Cứ từ từ", InvitationOK, InvitationCancel);
}


private void GetCountMailUnread_Response(ISFSObject pms)
{
	if(!pms.GetBool("status")) {
		return;
	}
	int countEmailUnread = pms.GetInt("countEmailUnread");
	this.countEmailUnread = countEmailUnread;
	if(countEmailUnread > 0){
		imgEmailUnread.gameObject.SetActive(true);
	  txtEmailUnread.text = countEmailUnread.ToString();
	}
	else{
		imgEmailUnread.gameObject.SetActive(false);
	}
}


		/// <summary>
		/// The lobby join, the group list request and the unread mail count are sent in this order.
		/// </summary>
		private void InitData()
		{
			JoinLobbyRoom();
			GetGroupList();
			CheckEmailUnread();
		}

        private void GetGroupList()
        {
            var param = new SFSObject();
            param.PutUtfString("zonename", sfs.CurrentZone);
            ConnectionManager.SendRequest("GET_ROOM_TYPES", param);
        }
        
        /// <summary>
        /// "KMK" selects the "Xu" groups, and any other code selects "Siling". The selected group
        /// wins if it has that currency. Otherwise the first group of that currency is used. Index
        /// -1, or an out-of-range index, falls back to group 0, whatever its currency.
        /// </summary>
        public void ChangeCurrencyCode(string newCurrencyCode){
        	currencyCode = newCurrencyCode;
        	GameUserData.setSelectedCurrency (currencyCode);
        	
        	btnKrao.image.sprite = Resources.Load<Sprite>( currencyCode == "KMK" ? "Sprites/Lobby/banchoi-krao-active" : "Sprites/Lobby/banchoi-krao");
			btnSiling.image.sprite = Resources.Load<Sprite>( currencyCode == "KMK" ? "Sprites/Lobby/banchoi-siling" : "Sprites/Lobby/banchoi-siling-active");
			
			string groupCurrency = currencyCode == "KMK" ? "Xu" : "Siling";
			int firstGroupIndex = currencyCode == "KMK" ? firstGroupIndexKrao : firstGroupIndexSiling;
			
			for(int i = 0; i < groupList.Count; i++){
				if(groupList[i].currency == groupCurrency){
					if(groupIDSelected == groupList[i].groupID){
						firstGroupIndex = i;
						break;
					}					
				}
			}
			
			if(groupList.Count > 0){
				if(firstGroupIndex >= groupList.Count || firstGroupIndex < 0){
					firstGroupIndex = 0;
				}
				LoadRoomData(groupList[firstGroupIndex].groupID);
			}
		}

		// Load room data of the selected group
		public void LoadRoomData(string groupId)
		{	
			// Unsubscribing uses the old groupIDSelected, which is reassigned only after both
			// sends. Reloading the same group unsubscribes and resubscribes it. The rows are
			// rebuilt once OnRoomGroupSubscribe fires.
			sfs.Send( new UnsubscribeRoomGroupRequest(groupIDSelected) );
			sfs.Send( new SubscribeRoomGroupRequest(groupId) );
			groupIDSelected = groupId;
			
			LoadGroupList ();
			
			// Store current selection in the SFS User Variables
			SubscribeGroupId(groupId);
		}
		/// <summary>
		/// Tabs show only groups of the current currency. The first tab gets the left sprite, the
		/// last the right, and the rest the center. A single tab gets the left sprite.
		/// </summary>
		private void LoadGroupList(){
			int i;
			for (i = groupListPanel.transform.childCount-1; i>=0; i--) {
				Destroy(groupListPanel.transform.GetChild(i).gameObject);
			}
			int y = 0;
			List<GameGroupItem> currencyGroups = new List<GameGroupItem>();
			string groupCurrency = currencyCode == "KMK" ? "Xu" : "Siling";
			
			for (int j = 0; j < groupList.Count; j++) {
				if(groupList[j].currency == groupCurrency){
					currencyGroups.Add(groupList[j]);
				}
			}
			
			for (i = 0; i < currencyGroups.Count; i++) {
				GameGroupItem gItem = currencyGroups[i];
				GameObject obj = Instantiate (gameGroupEntity);
				var item = obj.GetComponent<GroupEntity> ();
				item.groupID = gItem.groupID;
				item.groupName.text = gItem.groupName.ToUpper();
				item.button = obj.GetComponent<Button> ();
				// The shared click event from groupList is reused, so the listener added in
				// GetRoomType_Response fires.
				item.button.onClick = gItem.getRoomList;
				var image = groupIDSelected ==gItem.groupID ? "Sprites/Game/ppu-tab3-C-active" : "Sprites/Game/ppu-tab3-C";
				if (y == 0) {
					image = groupIDSelected ==gItem.groupID ? "Sprites/Game/ppu-tab3-L-active" : "Sprites/Game/ppu-tab3-L";
				} else if (y + 1 == currencyGroups.Count) {
					image = groupIDSelected ==gItem.groupID ? "Sprites/Game/ppu-tab3-R-active" : "Sprites/Game/ppu-tab3-R";
				}		
				item.button.image.sprite = Resources.Load<Sprite>(image);
				obj.transform.SetParent (groupListPanel);
				obj.transform.localScale = new Vector3 (1, 1, 0);
				y++;
			}	
		}

		// Load all rooms data of the selected group
		public void LoadRoomByGroupId(string groupId)
		{
			// The comparer reads "totalUser" and "cash" without checks, so every room in the group
			// is expected to carry both variables. Full rooms, detected by count equal to
			// MaxUsers, always sort after rooms with free seats. Full rooms are ordered by cash
			// only. Other rooms are ordered by cash, and on equal cash by user count, highest
			// first. Example, descending: A (100, 2/4), B (500, 4/4), C (100, 3/4) sorts to C, A,
			// B.
			List<Room> roomsInSelectedGroup = sfs.RoomManager.GetRoomListFromGroup (groupId);
			roomsInSelectedGroup.Sort ((r1, r2) => {
				var r1Count = ((UserVariable)r1.GetVariable ("totalUser")).GetIntValue ();
				var r1MaxUsers = r1.MaxUsers;
				var r1Cash = ((UserVariable)r1.GetVariable ("cash")).GetDoubleValue();
				
				var r2Count = ((UserVariable)r2.GetVariable ("totalUser")).GetIntValue ();
				var r2Cash = ((UserVariable)r2.GetVariable ("cash")).GetDoubleValue();

				if(r1Count == r1MaxUsers && r2Count < r2.MaxUsers)
					return 1;
				if(r1Count < r1MaxUsers && r2Count == r2.MaxUsers)
					return -1;
				if(r1Count == r1MaxUsers && r2Count == r2.MaxUsers)
				{
					return (isSortDesc)? r2Cash.CompareTo(r1Cash) : r1Cash.CompareTo(r2Cash);
				}
				
				if(r1Cash == r2Cash)
					return r2Count.CompareTo(r1Count);
				else
				{
					return (isSortDesc)? r2Cash.CompareTo(r1Cash) : r1Cash.CompareTo(r2Cash);
				}
			});

			int i = 0;
			roomList.Clear();
			foreach (Room item in roomsInSelectedGroup) {
				// Rooms past GetMaxRoom are dropped from the list and screen. Only the first rooms
				// after sorting are shown.
				if (i < GameUserData.GetMaxRoom ()) {
					AddRoom(item);
				}
				i++;
			}

			// Display the new room list
			LoadRoomList();
		}

		// Load room list from model
		private void LoadRoomList()
		{
			int j;
			for (j = roomListPanel.transform.childCount - 1; j >= 0; j--) {
				Destroy (roomListPanel.transform.GetChild (j).gameObject);
			}
			
			for (j = 0; j < roomList.Count; j++) {
				InsertRoomInScreen (roomList[j], false);
			}
		}

		// Store the selected group on the server (used to join the proper group next time)
		public void SubscribeGroupId(String groupId)
		{
			Waiting.Start();
			var param = new SFSObject();
			param.PutUtfString("userSubscribeGroupId", groupId);	
			ConnectionManager.SendRequest("USER_SUBSCRIBE_GROUP_ID", param);
		}


		/// <summary>
		/// The model entry and the screen row are removed separately. Each removes at most one
		/// match.
		/// </summary>
		public void RemoveRoom(int roomId)
		{
			for (int i = 0; i < roomList.Count; i++) {
				if ( roomList[i].roomID == roomId ) {
					roomList.RemoveAt(i);
					break;
				}
			}
			
			for(int i = 0; i < roomListPanel.transform.childCount; i++) {
				if (roomListPanel.transform.GetChild (i).name.Equals (roomId+"")) {
					Destroy (roomListPanel.transform.GetChild (i).gameObject);
					break;
				}
			}
		}
		
		public GameRoomItem CreateRoomItem(Room item){
			GameRoomItem roomItem = new GameRoomItem();
			roomItem.roomID = item.Id;
			roomItem.roomNo = "" + item.Id;
			if (item.ContainsVariable("roomname")) {
				roomItem.roomName = ((UserVariable)item.GetVariable ("roomname")).GetStringValue();
			} else {
				roomItem.roomName = "Unknow table";
			}
			roomItem.isPasswordProtected = item.IsPasswordProtected;
			roomItem.maxUser = item.MaxUsers;
			// Xoc Dia reads the live user count. Other zones use the "totalUser" room variable.
			roomItem.roomUserCount = sfs.CurrentZone != Utility.Config.SFS_ZONE_XOC_DIA ? ((UserVariable)item.GetVariable ("totalUser")).GetIntValue() : item.UserCount;
            // Chess zones never show more than two players.
            if (sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG || sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_UP) {
                if (roomItem.roomUserCount > 2) {
                    roomItem.roomUserCount = 2;
                }
            }

            if (item.ContainsVariable ("cash")) {
				roomItem.roomBetMoneyVal = ((UserVariable)item.GetVariable ("cash")).GetDoubleValue();
				roomItem.roomBetMoneyString = string.Format("{0} $", Commons.GetFriendlyNumber(roomItem.roomBetMoneyVal));                
			} else {
				roomItem.roomBetMoneyString = "-";
				roomItem.roomBetMoneyVal = 0;
			}
			
			roomItem.playGame = new Button.ButtonClickedEvent();
			// roomItem is captured per room, so each row joins its own room id.
			roomItem.playGame.AddListener( () => {
				PlayGame( roomItem.roomID );
			});
			
			return roomItem;
		}
		
		public GameRoomItem AddRoom(Room item)
		{
			GameRoomItem roomItem= CreateRoomItem(item);
			roomList.Add (roomItem);
			
			return roomItem;
		}
		
		public GameObject CreateRoomObject(GameRoomItem item)
		{
			GameObject obj = Instantiate (gameRoomEntity);
			RoomEntity roomEntity = obj.GetComponent<RoomEntity> ();
			roomEntity.roomID = item.roomID;
			roomEntity.roomNo.text = item.roomNo;
			roomEntity.imgLock.gameObject.SetActive(item.isPasswordProtected);
			roomEntity.roomUserCount = item.roomUserCount;
			roomEntity.roomBetMoneyString.text = item.roomBetMoneyString;
			roomEntity.roomBetMoneyVal = item.roomBetMoneyVal;
			roomEntity.button = obj.GetComponent<Button>();
			roomEntity.button.onClick = item.playGame;
			// Table art index is maxUser minus 2, capped at 7. For example, 4 seats give 1 and 12
			// seats give 7. Chess zones always use 0. imgTableType needs at least 8 entries.
			roomEntity.idxTableType = item.maxUser-2;
            if(roomEntity.idxTableType > 7) {
                roomEntity.idxTableType = 7;
            }
            if (sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG || sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_UP) {
                roomEntity.idxTableType = 0;
            }
			roomEntity.imgTableType[roomEntity.idxTableType].gameObject.SetActive(true);
			Image[] tableImages =  roomEntity.imgTableType[roomEntity.idxTableType].GetComponentsInChildren<Image>();
			
			// j starts at 1 because index 0 is the container's own Image. Seat j is empty when
			// count < j, and a full room marks every seat full. For example, 2 of 4 seated gives
			// seats 1 and 2 taken and seats 3 and 4 empty.
			for (int j = 1; j < tableImages.Length; j++) {
				string seatSprite = (item.roomUserCount < j ? "banchoi-emptyslot" : "banchoi-avlable");
				if (item.roomUserCount == item.maxUser  ) seatSprite = ("banchoi-full");
				tableImages[j].sprite =Resources.Load<Sprite>("Sprites/Lobby/" + seatSprite);
			}
			
			// The row name is the room id. RemoveRoom and UpdateRoomInScreen find rows by this
			// name.
			obj.name = item.roomID + "";
			
            if (sfs.CurrentZone == Utility.Config.SFS_ZONE_XOC_DIA) {
                roomEntity.roomBetMoneyString.text = "Xóc đĩa";
            }

			return obj;
		}
		
		public void InsertRoomInScreen(GameRoomItem item, bool isNewRoom)
		{
			GameObject obj = CreateRoomObject(item);
			obj.transform.localScale = new Vector3(1, 1);
			obj.transform.SetParent(roomListPanel, false);
			
			if(isNewRoom){
				obj.transform.SetSiblingIndex (0);
			}
		}
		
		public void UpdateRoomInScreen(GameRoomItem item)
		{
			// Updates for rooms without a row, such as those past the room cap, are ignored.
			Transform roomRow = roomListPanel.transform.Find (item.roomID + "");
			if (roomRow == null) {
				return;
			}
			RoomEntity rEntity = roomRow.GetComponent<RoomEntity>();
			if (rEntity == null) {
				return;
			}
			Image[] tableImages =  rEntity.imgTableType[rEntity.idxTableType].GetComponentsInChildren<Image>();
			for (int j = 1; j < tableImages.Length; j++) {
				string seatSprite = (item.roomUserCount < j ? "banchoi-emptyslot" : "banchoi-avlable");
				if (item.roomUserCount == item.maxUser) seatSprite = ("banchoi-full");
				tableImages[j].sprite = Resources.Load<Sprite>("Sprites/Lobby/" + seatSprite);
			}
		}

		// Load the room scene
		private void LoadRoom()
		{
            // Same hand-over as when leaving for the game list: detach this scene's handlers, then
            // give the shared connection to the table scene.
            sfs.RemoveAllEventListeners ();
            ConnectionManager.Connection = sfs;

            Utility.Util.LoadTableGame (sfs.CurrentZone);
	}

		// Open user inbox
		 public void btnEmail_Click()
		{
			  King7HopThu dialog = GameObject.FindGameObjectWithTag("InboxDialog").GetComponent<King7HopThu>();
		      dialog.isCanvasOverlay = false;
		      dialog.Show(countEmailUnread);
		}
		 
		// Open recharge dialog
		public void btnNapTien_Click(int index)
		{
			// Index 1 is the "KMK" recharge. Other indexes require siling recharge to be active.
			if (!GameUserData.IsActiveNapSiling() && index != 1) {
				modalPanel.Show(GameUserData.GetInActiveNapSilingMsg(), "Thông báo", false, "Đóng", "Nạp Xu", ForceLeaveModalClose, ForceLeaveModalNapTien);
				return;
			}
				King7NapTien dialog = GameObject.FindGameObjectWithTag("NapTienDialog").GetComponent<King7NapTien>();
	      dialog.isCanvasOverlay = false;
	      dialog.Show(index == 1 ? "KMK" : "KMS");
			
		}

		//open setting screen
    public void SettingClick()
		{
			       settingDialog.isCanvasOverlay = false;
             settingDialog.Show();
			      
		}

		// Refresh room list
		public void RefreshClick()
		{	
			// With no groups loaded, the whole initial request sequence is repeated.
			if(groupList.Count <= 0){
				InitData();
			}
			else{
				LoadRoomData(groupIDSelected);
			}
		}
		
		public void btnHuongDan_Click()
		{
			if(string.IsNullOrEmpty(GameUserData.GetVideoHelpUrl(sfs.CurrentZone))){
				modalPanel.Show("Đang cập nhật nội dung");
			}
			else{
				UnityEngine.Application.OpenURL(GameUserData.GetVideoHelpUrl(sfs.CurrentZone));
			}
		}
		
		
		// Enter the selected room
		public void PlayGame(int roomID)
		{
			Waiting.Start();
			
			var param = new SFSObject();
			param.PutUtfString("zonename", sfs.CurrentZone);
			param.PutInt("roomid", roomID);	
			param.PutUtfString ("userID", GameUserData.getUserID ());
			param.PutUtfString ("currencyCode", currencyCode);
			ConnectionManager.SendRequest ("USER_JOIN_ROOM", param);
		}
		
		public void PlayRandom()
		{
			Waiting.Start();
			
			var param = new SFSObject();
			param.PutUtfString("zonename", sfs.CurrentZone);
			param.PutBool("isplayrandom", true);
			param.PutUtfString ("randomGroupName", groupIDSelected);
			param.PutUtfString ("currencyCode", currencyCode);
			ConnectionManager.SendRequest ("USER_JOIN_ROOM", param);
		}
		
		public void SortRoomCashDes(bool isDesc)
		{
            // Same direction does nothing. Otherwise the sort button alphas swap and the list
            // reloads.
            if(isSortDesc == isDesc) {
				return;
			}

			isSortDesc = isDesc;
			
			Color c = btnSortDesc.image.color;
			c.a = (isSortDesc ? 0 : 1);
			btnSortDesc.image.color = c;
			c.a = (isSortDesc ? 1 : 0);
			btnSortAsc.image.color = c;

		RefreshClick (); 
		}

		// Join lobby
		public void JoinLobbyRoom()
		{
			Waiting.Start();
			
			var param = new SFSObject();
			param.PutUtfString("zonename", sfs.CurrentZone);
			// Room id -1 together with "islobby" asks for the lobby instead of a table.
			param.PutInt("roomid", -1);	
			param.PutBool("islobby", true);	
			param.PutUtfString ("currencyCode", currencyCode);
			ConnectionManager.SendRequest ("USER_JOIN_ROOM", param);
		}

		public void GetUserInfo()
		{
			Waiting.Start();
			
			var param = new SFSObject();
			param.PutUtfString("token", GameUserData.getUserToken());
			ConnectionManager.SendRequest ("GET_USER_INFO", param);
		}

		public void ShowCreateRoom()
		{
	      	inputTableName.text = string.Empty;
		    inputPassword.text = string.Empty;
			
	    	panelCreateTBToggleExt.SetActive(false);
	    	
	    	lblPanelExt1.gameObject.SetActive(sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG || sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_UP);
			tl13.gameObject.SetActive(sfs.CurrentZone == Utility.Config.SFS_ZONE_CHAN);

			ISFSObject param = new SFSObject();
			param.PutUtfString("zonename", sfs.CurrentZone);
			param.PutUtfString("groupid", groupIDSelected);
			param.PutUtfString ("currencyCode", currencyCode);
			ConnectionManager.SendRequest ("CREATE_TABLE_PREPARE", param);

    	}

		public void Toggle1Changed()
		{
			// In these zones tl11 and tl12 are mutually exclusive.
			if (sfs.CurrentZone == Utility.Config.SFS_ZONE_TLMN || sfs.CurrentZone == Utility.Config.SFS_ZONE_XI_TO || sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG || sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_UP) {
			tl12.isOn = ! tl11.isOn;
			}
		}

		public void Toggle2Changed()
		{
			if (sfs.CurrentZone == Utility.Config.SFS_ZONE_TLMN || sfs.CurrentZone == Utility.Config.SFS_ZONE_XI_TO || sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG|| sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_UP ) {
			tl11.isOn = ! tl12.isOn;
			}
		}

		public void Toggle3Changed()
		{
			// Only in the Co Tuong zone are tl3 and tl4 mutually exclusive.
			if (sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG) {
			tl4.isOn = ! tl3.isOn;
			}
		}

		public void Toggle4Changed()
		{
			if (sfs.CurrentZone == Utility.Config.SFS_ZONE_CO_TUONG) {
			tl3.isOn = ! tl4.isOn;
			}
		}


		public void SliderCreateTablePersonChanged()
		{
			txtCreateTablePersonVal.text = sliderCreateTablePerson.value.ToString();
		}

		public void SliderCreateTableMoneyChanged()
		{
	        // int.Parse on the slider text requires the slider to use whole numbers. A value like
	        // "1.5" would throw.
	        txtCreateTableMoneyVal.text = Commons.GetFriendlyNumber(lstMoneyCash[int.Parse(sliderCreateTableMoney.value.ToString())]);
		}

		
		public void CreateRoomClick()
		{
					Waiting.Start();
					
	        string roomName = inputTableName.text.Trim();
	        string password = inputPassword.text.Trim();
	        // An empty cash list sends 0 as the table bet.
	        double roomCash = lstMoneyCash.Count == 0 ? 0 : lstMoneyCash[int.Parse(sliderCreateTableMoney.value.ToString())];
	        int roomMaxUser = int.Parse(sliderCreateTablePerson.value.ToString());
	        
			ISFSObject param = new SFSObject();
			param.PutUtfString("roomname", roomName);
			param.PutUtfString("groupid", groupIDSelected);
			param.PutDouble("roomcash", double.Parse(roomCash.ToString()));
			param.PutInt("maxuser", roomMaxUser);
			param.PutUtfString("zonename", sfs.CurrentZone);
			param.PutUtfString("password", password);
			param.PutUtfString ("currencyCode", currencyCode);
	          
			// Only tl11, tl12 and, in the Chan zone, tl13 are sent. Their order matches extkey
			// indexes 0..2.
			if(arrCreateTableExtKey.Length > 0){
				bool[] extVal = sfs.CurrentZone == Utility.Config.SFS_ZONE_CHAN ? new bool[] { tl11.isOn, tl12.isOn, tl13.isOn } : new bool[] { tl11.isOn, tl12.isOn };
				param.PutBoolArray("extval", extVal);
				param.PutUtfStringArray("extkey", arrCreateTableExtKey);
			}
			
			ConnectionManager.SendRequest("CREATE_TABLE", param);
			// The panel closes right after sending. A failure comes back as a modal from
			// CreateTable_Response.
			StartCoroutine(AutoHideCreateTablePanel ());
		}
		public void CloseCreateTable ()
		{		
			 RectTransform rect = createTablePanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();
			 Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3[] v = new Vector3[4];
				rect.GetWorldCorners(v);
				// Closes only when the touch is outside the rectangle. GetWorldCorners puts
				// bottom-left at v[0] and top-right at v[2].
				if (touchPos.x < v[0].x || touchPos.x > v[2].x || touchPos.y < v[0].y || touchPos.y > v[2].y) {
					StartCoroutine(AutoHideCreateTablePanel ());
				}
		}
		public void HideCreateTable ()
		{		
			StartCoroutine(AutoHideCreateTablePanel ());
		}	
		
		public IEnumerator AutoHideCreateTablePanel ()
		{		 
			createTablePanel.transform.localScale = Vector3.one;
			StartCoroutine(Commons.MoveObjectToPos(createTablePanel.transform.GetChild(0).gameObject, createTablePanel.transform.GetChild(0).position, Vector3.zero, 0.3f, true));
			// Waits a little longer than the 0.3-second shrink before deactivating the panel.
			yield return new WaitForSeconds (0.4f);
			createTablePanel.SetActive (false);
		}
	
	public void ForceLeaveModalClose()
	{
		modalPanel.ClosePanel ();
	}
	
	public void ForceLeaveModalNapTien()
	{
		King7NapTien dialog = GameObject.FindGameObjectWithTag("NapTienDialog").GetComponent<King7NapTien>();
		dialog.isCanvasOverlay = false;
		// With siling recharge inactive the dialog always opens on "KMK".
		if (! GameUserData.IsActiveNapSiling ()) {
			dialog.Show("KMK");
		} else {
			dialog.Show(currencyCode);
		}
	}
	
	private void OnInvitation(BaseEvent evt)
	{
		if (! GameUserData.IsBlockInvite()) {
			Invitation invitation = evt.Params ["invitation"] as Invitation;
			// Only a host the client knows from the server: the default one or the current game's
			string host = invitation.Params.ContainsKey ("host") ? invitation.Params.GetUtfString ("host") : Utility.Config.SFS_DEFAULT_HOST;
			// Invitations naming any other host are ignored without a message.
			if (host != Utility.Config.SFS_DEFAULT_HOST && host != GameUserData.getSfsHost ()) {
				return;
			}
			string msg = invitation.Params.GetUtfString ("msg");
			invitationZone = invitation.Params.GetUtfString ("zone_name");
			invitationGameName = invitation.Params.GetUtfString ("gameName");
			invitationRoomID = invitation.Params.GetInt ("roomID");
			invitationRoomPassword = invitation.Params.GetUtfString ("password");
			invitationGameServerId = invitation.Params.ContainsKey ("game_server_id") ? invitation.Params.GetUtfString ("game_server_id") : Utility.Config.SFS_DEFAULT_HOST;
			invitationHost = host;
			invitationPort = invitation.Params.ContainsKey ("port") ? invitation.Params.GetInt ("port") : Utility.Config.SFS_DEFAULT_TCP_PORT;
			modalPanel.Show (msg, string.Empty, false, "Ừ thì vào", "Cứ từ từ", InvitationOK, InvitationCancel);
		}
	}
		
		private void InvitationOK ()
		{
			// A different zone means a full reconnect. The join then happens from
			// GetUserInfo_Response, which still sees invitationZone set. In the same zone the room
			// is joined directly.
			if (invitationZone != string.Empty && invitationZone != sfs.CurrentZone) {
			
					JoinOtherZone (invitationZone, invitationHost, invitationPort, invitationGameServerId);
			
			} else {
				InvitationJoinRoom();
			}
		}

		private void InvitationJoinRoom ()
		{
			Waiting.Start ();
			var param = new SFSObject ();
			param.PutUtfString ("zonename", sfs.CurrentZone);
			param.PutInt ("roomid", invitationRoomID);	
			param.PutUtfString ("userID", GameUserData.getUserID ());
			param.PutUtfString ("currencyCode", currencyCode);
			
			// A password is sent only when the invitation carried a non-empty one.
			if (!string.IsNullOrEmpty (invitationRoomPassword)) {
				param.PutUtfString ("password", invitationRoomPassword);
			}

		ConnectionManager.SendRequest ("USER_JOIN_ROOM", param);
		modalPanel.ClosePanel ();
		
		//reset
		invitationRoomPassword = string.Empty;
		invitationRoomID = -1;
		invitationZone = string.Empty;
		invitationGameName = string.Empty;
	}
	
	private void InvitationCancel ()
	{
		modalPanel.ClosePanel ();
		
		//reset
		invitationRoomPassword = string.Empty;
		invitationRoomID = -1;
		invitationZone = string.Empty;
		invitationGameName = string.Empty;
	}
	
		public void SendPasswordJoinRoom ()
		{
			string password = inputPasswordConfirm.text.Trim ();
			ISFSObject param = new SFSObject ();
			param.PutUtfString ("zonename", sfs.CurrentZone);
			param.PutInt ("roomid", roomIDSelected);	
			param.PutUtfString ("password", password);
			param.PutUtfString ("userID", GameUserData.getUserID ());
			param.PutUtfString ("currencyCode", currencyCode);
			ConnectionManager.SendRequest ("USER_JOIN_ROOM", param);
			passwordHintPanel.SetActive (false);
			inputPasswordConfirm.text = string.Empty;
		}
		
		public void ShowPasswordHintPanel ()
		{
			passwordHintPanel.SetActive (true);
			passwordHintPanel.transform.GetChild (0).localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (passwordHintPanel.transform.GetChild (0).gameObject, passwordHintPanel.transform.GetChild (0).position, Vector3.one, 0.3f, true));
		}
		
		public void ClosePasswordHintPanel ()
		{		
			inputPasswordConfirm.text = string.Empty;
			StartCoroutine (AutoHidePasswordTablePanel ());
		}
		
		public void HidePasswordHintPanel ()
		{		
			inputPasswordConfirm.text = string.Empty;
			RectTransform rect = passwordHintPanel.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ();
			Vector2 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Vector3[] v = new Vector3[4];
			rect.GetWorldCorners (v);
			if (touchPos.x < v [0].x || touchPos.x > v [2].x || touchPos.y < v [0].y || touchPos.y > v [2].y) {
				StartCoroutine (AutoHidePasswordTablePanel ());
			}
		}
		
		public IEnumerator AutoHidePasswordTablePanel ()
		{		 
			passwordHintPanel.transform.localScale = Vector3.one;
			StartCoroutine (Commons.MoveObjectToPos (passwordHintPanel.transform.GetChild (0).gameObject, passwordHintPanel.transform.GetChild (0).position, Vector3.zero, 0.3f, true));
			yield return new WaitForSeconds (0.4f);
			passwordHintPanel.SetActive (false);
		}
	
	
	// show panel search room
	public void ShowSearchRoomPanel ()
		{
			Color c = btnSearchRoom.image.color;
			c.a = 1;
			btnSearchRoom.image.color = c;
			c.a = 0;
			btnCreateRoom.image.color = c;
			
			searchRoomPanel.SetActive (true);
			searchRoomPanel.transform.GetChild (0).localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (searchRoomPanel.transform.GetChild (0).gameObject, searchRoomPanel.transform.GetChild (0).position, Vector3.one, 0.3f, true));
		}
		
		public void SearchRoom ()
		{
			int tableNo = -1;
			// Only an integer table number is accepted.
			if (int.TryParse (ifSearch.text.Trim (), out tableNo)) {
				PlayGame (tableNo);
				ifSearch.text = string.Empty;
				ClearSearchRoom ();
			} else {
				modalPanel.Show ("Bạn phải nhập số bàn ");
			}
		}
		
		public void ClearSearchRoom ()
		{		
			ifSearch.text = string.Empty;
			StartCoroutine (AutoHideSearchRoomPanel ());
		}
		
		public void HideSearchRoomPanel ()
		{			
			RectTransform rect = searchRoomPanel.transform.GetChild (0).GetChild (0).GetComponent<RectTransform> ();
			Vector2 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Vector3[] v = new Vector3[4];
			rect.GetWorldCorners (v);
			if (touchPos.x < v [0].x || touchPos.x > v [2].x || touchPos.y < v [0].y || touchPos.y > v [2].y) {
				StartCoroutine (AutoHideSearchRoomPanel ());
			}
		}
		
		public IEnumerator AutoHideSearchRoomPanel ()
		{		 
			searchRoomPanel.transform.localScale = Vector3.one;
			StartCoroutine (Commons.MoveObjectToPos (searchRoomPanel.transform.GetChild (0).gameObject, searchRoomPanel.transform.GetChild (0).position, Vector3.zero, 0.3f, true));
			yield return new WaitForSeconds (0.4f);
			searchRoomPanel.SetActive (false);
		}
	
	// leaderboard
	 public void ShowLeaderBoard ()
		{
		}
		
		public void LoadLeaderBoard (int type)
		{
			// The selected period's label is highlighted and the others are white.
			btnLeaderboardTypeDay.GetComponentInChildren<Text> ().color = type == 0 ? new Color (0.85882354f, 0.6784314f, 0.07450981f) : new Color (1f, 1f, 1f);
			btnLeaderboardTypeWeek.GetComponentInChildren<Text> ().color = type == 1 ? new Color (0.85882354f, 0.6784314f, 0.07450981f) : new Color (1f, 1f, 1f);
			btnLeaderboardTypeMonth.GetComponentInChildren<Text> ().color = type == 2 ? new Color (0.85882354f, 0.6784314f, 0.07450981f) : new Color (1f, 1f, 1f);
			btnLeaderboardTypeSyrevia.GetComponentInChildren<Text> ().color = type == 3 ? new Color (0.85882354f, 0.6784314f, 0.07450981f) : new Color (1f, 1f, 1f);
			ISFSObject param = new SFSObject ();
			string typeInRequest = string.Empty;
			// Any type other than 0..3 sends an empty type.
			if (type == 0)
				typeInRequest = "day";
			else if (type == 1)
				typeInRequest = "week";
			else if (type == 2)
				typeInRequest = "month";
			else if (type == 3)
				typeInRequest = "syrevia";
			
			param.PutUtfString ("type", typeInRequest);
			param.PutUtfString ("currencyCode", currencyCode);
			ConnectionManager.SendRequest ("GET_LEADER_BOARD", param);
		}
		
		public void CloseDialogLeaderboard ()
		{		
			StartCoroutine (AutoDialogLeaderboard ());
		}
		
		public IEnumerator AutoDialogLeaderboard ()
		{		 
			leaderboardDialog.transform.localScale = Vector3.one;
			StartCoroutine (Commons.MoveObjectToPos (leaderboardDialog.transform.GetChild (0).gameObject, leaderboardDialog.transform.GetChild (0).position, Vector3.zero, 0.3f, true));
			yield return new WaitForSeconds (0.4f);
			leaderboardDialog.SetActive (false);
		}
		
		public void OpenDialogLeaderboard ()
		{
			leaderboardDialog.SetActive (true);
			leaderboardDialog.transform.GetChild (0).localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (leaderboardDialog.transform.GetChild (0).gameObject, leaderboardDialog.transform.GetChild (0).position, Vector3.one, 0.3f, true));
			LoadLeaderBoard (0);
		}
		
		
		/// <summary>
		/// Watchdog that runs once per frame until GET_ROOM_TYPES succeeds. A successful
		/// GET_USER_INFO alone never ends it. The first 20-second expiry increments reconectTime
		/// and resends GET_USER_INFO. The second expiry, about 40 seconds after Awake, shows the
		/// error dialog.
		/// </summary>
		private IEnumerator TryReconnect()
		{
			while(! isLoadRoomTypeSuccess){
				_timeReconnectCountDown -= Time.deltaTime; 
				if(reconectTime >= 1 && _timeReconnectCountDown <= 0){
					// This stops the coroutine from inside itself, so it ends at the next yield
					// and the error dialog is shown only once.
					if (reconnectCoroutine != null) {
				        StopCoroutine(reconnectCoroutine);
				    }
				    modalPanel.Show("Không thể kết nối tới server. Bạn vui lòng kiểm tra lại thiết bị.", "Lỗi đăng nhập", false, "Đóng", BackLoginScreen);
			     }else if(_timeReconnectCountDown <= 0){
			     	reconectTime++;
			     	_timeReconnectCountDown = 20f;
			     	GetUserInfo();
			     }
			     yield return null;
			}
		}
		
		private void BackLoginScreen(){
				sfs.RemoveAllEventListeners();
				sfs.Disconnect();
				ConnectionManager.Connection = sfs;
				AutoFade.LoadLevel("Login");
		}
		
		public void BackGameList(){
			Waiting.Start ();
			// The button stays disabled for the rest of the switch. It is re-enabled only when the
			// connection attempt fails.
			btnBack.interactable = false;
			// Read in GetUserInfo_Response after the relogin, where it triggers the move to the
			// game list scene.
			isBackKing7Game = true;
			loadOtherScreen = "Syrevia Games";
			invitationZone = string.Empty;
			JoinOtherZone (Utility.Config.SFS_DEFAULT_ZONE, Utility.Config.SFS_DEFAULT_HOST, Utility.Config.SFS_DEFAULT_TCP_PORT, Utility.Config.SFS_DEFAULT_HOST);
		}
		
		public void JoinOtherZone (string otherZone, string host, int port, string gameServerId)
		{
			// The old client is detached and dropped, and a fresh SmartFox instance replaces it.
			// ThreadSafeMode makes its events wait for ProcessEvents in FixedUpdate.
			sfs.RemoveAllEventListeners();
			sfs.Disconnect();
			sfs = new SmartFox ();
			sfs.ThreadSafeMode = true;
			
			// Register callback delegates
			sfs.AddEventListener (SFSEvent.CONNECTION, OnConnection);
			sfs.AddEventListener (SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener (SFSEvent.LOGIN, OnLogin);
			sfs.AddEventListener (SFSEvent.LOGIN_ERROR, OnLoginError);
			sfs.AddEventListener (SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
			sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, OnResponse);
			sfs.AddEventListener (SFSEvent.INVITATION, OnInvitation);
			
			ConfigData cfg = new ConfigData ();
			cfg.Host = host;
			cfg.Port = port;
			cfg.Zone = otherZone;
			
				// Stored before connecting because OnLogin reads it back when reporting the online
				// state.
				GameUserData.setGameServerId (gameServerId);
				sfs.Connect (cfg);
		}


#region SmartFox Callback
		private void OnConnection(BaseEvent evt)
		{
			if ((bool)evt.Params["success"])
			{
				// The new connection is published only after it succeeds.
				ConnectionManager.Connection = sfs;
				String md5Pass = Utility.Util.CalculateMD5Hash(GameUserData.getPassword());
				ISFSObject loginParams = new SFSObject();
				loginParams.PutUtfString("type", GameUserData.getLoginType());
				loginParams.PutInt("version", GameConfig.CLIENT_VERSION);
				// Login types other than "login" also send the social id and name.
				if (GameUserData.getLoginType() != "login")
				{
					loginParams.PutUtfString("socialID", GameUserData.getSocialID());
					loginParams.PutUtfString("displayName", GameUserData.getSocialName());
				}
				loginParams.PutUtfString("pass", md5Pass);

				// Log in to the invited zone if there is one
				String otherZone = (invitationZone == string.Empty) ? Utility.Config.SFS_DEFAULT_ZONE : invitationZone;
				sfs.Send(new LoginRequest(GameUserData.getUserName(), GameUserData.getPassword(), otherZone, loginParams));
			}
			else
			{
				Waiting.Stop();
				btnBack.interactable = true;
				modalPanel.Show("Server quá tại mời bạn thử lại sau ít giây");
			}
		}

		private void OnConnectionLost(BaseEvent evt)
		{
			// A lost connection returns to Login only when no user is logged in. Otherwise it is
			// ignored.
			if (sfs.MySelf == null)
			{
				AutoFade.LoadLevel("Login");
			}
		}
				
		private void OnLogin(BaseEvent evt)
		{
			StartCoroutine(UserFriends.ChangeState(UserFriends.USER_STATE_ONLINE, GameUserData.getGameServerId()));
			GetUserInfo();
			// After joining through an invitation, the title shows the invited game.
			if(invitationZone != string.Empty)
			{
				txtGameName.text = invitationGameName;
				GameUserData.setEnterGame( invitationGameName );
			}
			
		}
		
		private void OnLoginError(BaseEvent evt)
		{
			sfs.Disconnect();
			modalPanel.Show("Login failed: " + (string)evt.Params["errorMessage"]);
		}
		
		public void CheckEmailUnread(){
			ISFSObject param = new SFSObject();
			param.PutUtfString ("emailAction", "countunread");
			ConnectionManager.SendRequest("GET_EMAIL_LIST", param);
		}

#endregion
	}
}
