using Scripts.Lobby;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Network;
using System.Collections;
using System.Collections.Generic;
using Syrevia.Utility;
using System;

namespace Syrevia.Game
{
    /// <summary>
    /// Script of the Lobby scene
    /// </summary>
    public class King7GamesController : MonoBehaviour
    {

        private SmartFox sfs;
        private SettingDialog settingDialog;

        public King7FreeCash king7FreeCash;

        //Player name
        public Text txtPlayerName;
        public GameObject panelHeader;

        //Newmember button
        public Button btnNewMember;

        public Button btnNapTien;
        public Button btnNapTienK;
        public Button btnNapTienInApp;
        public Button btnNapTienS;
        public Button btnFreeSiling;
        public Button btnXepHang;
        public Button btnEmail;
        public Button btnFriend;
        public Button btnSetting;
        public Button btnHotline;
        public Image imgEmailUnread;
        public Text txtEmailUnread;
        public Image imgFriendRequests;
        public Text txtFriendRequests;
        public Text txtVipName;
        public GameObject StarHolder;
        public Image avatarPlayer;
        public int currentGameZoom = 0;

        private ModalPanel modalPanel;
        private DisplayManager displayManager;
        public GameObject gameEntity;
        public List<GameListItem> gameList;
        public List<GameObject> gameObj;
        public Sprite[] spriteResource = new Sprite[] { };
        public RectTransform gameListPanel;
        public ScrollRect m_ScrollRect;
        public Vector3 posNormal;
        RectTransform m_RectTransform;
        RectTransform m_ContentRectTransform;
		RectTransform m_SelectedRectTransform;
        public bool isPlayGame = false;

        //Reconnect to Login screen
        private float _timeReconnectCountDown;
        public int reconectTime = 0;
        public bool isGetGameTypeSuccess = false;
        public bool isJoinLobbyRoom = false;
        public Coroutine reconnectCoroutine = null;

        private string invitationGameName = string.Empty;
        private string invitationZone = string.Empty;
        private string invitationHost = string.Empty;
        private string invitationGameServerId = string.Empty;
        private int invitationPort = Config.SFS_DEFAULT_TCP_PORT;
        private int invitationRoomID = -1;
        private string invitationRoomPassword = string.Empty;

        public GameObject panelDialogPhone;
        public Text txtPhoneContent;
        public InputField txtPhone;
        public Button btnSendSMSNewMember;
        private UserFriends userfriends;
        private King7HopThu king7HopThu;

        //Web Doi Qua
        public Button btnDoiThuong;

        //Thong bao giat tit
        public TextRunnerLoop TextRunNotification;

        //Doi Qua panel
        public King7DoiThuong king7DoiThuong;

        //Thong bao
        public List<NewsItem> lstThongBao;
        public GameObject panelThongBao;
        public Text txtThongBaoTitle;
        public Text txtThongBaoDate;
        public Text txtThongBaoContent;
        public int newsPrirorityNotification = 1;//Bulletin
        public int hideNewsId = 0;
        public Toggle tlHideThongBao;

        //Email unread
        public int countEmailUnread = 0;

        //Review hide some features
        public GameObject enableOnReview;

        //New Member
        private string newmember_sms_content = null;
        private string newmember_sms_number = null;

        [SerializeField]
        public RectTransform panel;
        [SerializeField]
        public RectTransform center;
        [SerializeField]
        public float[] distance;
        [SerializeField]
        public float[] distReposition;

        //distance between buttons to 2 directions
        private int bttnDistance;

        //minimum place in buttons array
        private int minButtonNum;

        //amount of buttons
        private int bttnLength;

        private Vector3 oldCenterPosition;

        void Awake()
        {
            //Check the SmartFox exist if it null mean that user run this scene without goes first Login .
            //To solve this problem BackToLogin 
            if (!ConnectionManager.IsInitialized)
            {
                AutoFade.LoadLevel("Login");
                return;
            }

            sfs = ConnectionManager.Connection;

            //Register callback delegates
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.INVITATION, OnInvitation);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            modalPanel = ModalPanel.Instance();
            modalPanel.isCanvasOverlay = true;             
            modalPanel.Opacity = 0.9f;
            modalPanel.Style = ModelStyle.DEFAULT;
            displayManager = DisplayManager.Instance();
            settingDialog = SettingDialog.Instance();
            isJoinLobbyRoom = false;

            // load avatar
            StartCoroutine(Syrevia.Utility.Util.LoadAvatar(avatarPlayer, GameUserData.getUserAvatar()));

            Waiting.Start();
            //GET_GAME_TYPES
            GetGameTypes();

            //bind user info
            BindUserInfo();

            //Bonus Daily Login
            if (GameUserData.HasBonusLogin())
            {
                king7FreeCash.LoginDaily_Show();
            }

            //Get thong bao
            if (GameUserData.IsLoadNotification())
            {
                GetThongBaoNotification();
                GameUserData.SetLoadNotification(false);
            }

            if (GameUserData.IsNewMember())
            {
                GetNewMemberConfig();
            }

            //Reconnect
            _timeReconnectCountDown = 30;
            reconnectCoroutine = StartCoroutine(this.TryReconnect());

            //Show hide features on review game
            if (!GameUserData.IsAppReviewFinished())
            {
                btnFreeSiling.gameObject.SetActive(false);
                btnEmail.gameObject.SetActive(false);
                btnNapTien.gameObject.SetActive(false);
                btnNapTienK.gameObject.SetActive(false);
                btnNapTienS.gameObject.SetActive(false);
                btnFriend.gameObject.SetActive(false);
                btnXepHang.gameObject.SetActive(false);
                btnHotline.gameObject.SetActive(false);
                enableOnReview.SetActive(true);
            }
            else
            {
                enableOnReview.SetActive(false);
                btnHotline.GetComponentInChildren<Text>().text = GameUserData.GetCSKHNumber();
                btnHotline.onClick.AddListener(BtnHotlineClick);
            }

            //Friend Request
            UpdateFriendRequest();
            userfriends = (UserFriends) FindObjectOfType(typeof(UserFriends));
            userfriends.updateFriendRequest += UpdateFriendRequest;

            //HopThu
            king7HopThu = (King7HopThu)FindObjectOfType(typeof(King7HopThu));
            king7HopThu.updateEmailCount += CheckEmailUnread;

            //Show WebDoiQua
            btnDoiThuong.gameObject.SetActive(!string.IsNullOrEmpty(GameUserData.GetWebDoiThuongUrl()));

            HUDCanvas.Show();
        }
        
        void BtnHotlineClick()
        {
            if (!string.IsNullOrEmpty(GameUserData.GetCSKHNumber()))
            {
                Application.OpenURL("tel:" + GameUserData.GetCSKHNumber());
            }
        }

        public void UpdateFriendRequest()
        {
            if (UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_ACCEPT_AWAIT).Count > 0)
            {
                if (imgFriendRequests != null)
                {
                    imgFriendRequests.gameObject.SetActive(true);
                }
                txtFriendRequests.text = UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_ACCEPT_AWAIT).Count.ToString();
            }
            else
            {
                if (imgFriendRequests != null)
                {
                    imgFriendRequests.gameObject.SetActive(false);
                }
            }
        }

        // Use this for initialization
        void Start()
        {
            TextRunNotification.speed = 3.5f;
            TextRunNotification.runType = TextRunnerLoop.eRunType.BackWard;
            TextRunNotification.Text2Display = GameUserData.GetNotificationScreenGameList();

            //Chinh lai thong bao khi review app
            if (!GameUserData.IsAppReviewFinished()) { 
                Vector3 newPosition = TextRunNotification.transform.localPosition;
                newPosition.y = -26;
                TextRunNotification.transform.localPosition = newPosition;
                TextRunNotification.setSize(680, 35);
            }
        }
            
        public void GetGameTypes()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("token", GameUserData.getUserToken());
            parameters.PutUtfString("PartnerId", "CALVOTOR");
            parameters.PutInt("version", GameConfig.CLIENT_VERSION);
            ConnectionManager.SendRequest("GET_GAME_TYPES", parameters);
        }

        public void GetUserInfo()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("token", GameUserData.getUserToken());
            parameters.PutUtfString("UserID", GameUserData.getUserID());
            parameters.PutUtfString("gameHost", GameUserData.getSfsHost());
            parameters.PutInt("gamePort", GameUserData.getSfsPort());
            ConnectionManager.SendRequest("GET_USER_INFO", parameters);
        }

        void FixedUpdate()
        {
            if (sfs != null)
                sfs.ProcessEvents();
        }

        public void CheckEmailUnread()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("emailAction", "countunread");
            ConnectionManager.SendRequest("GET_EMAIL_LIST", parameters);
        }

        //When the servers suddenly closes the connection send User to login screen
        private void OnConnectionLost(BaseEvent evt)
        {
            if (sfs == null)
                Debug.Log("sfs isNull");
            else
                Debug.Log("sfs notNull");
            if (!isPlayGame || sfs == null)
            {
                if (sfs != null)
                {
                    sfs.RemoveAllEventListeners(); 
                }
                AutoFade.LoadLevel("Login");
            }
        }

        private void OnResponse(BaseEvent evt)
        {
            string cmd = evt.Params["cmd"] as string;
            ISFSObject pars = evt.Params["params"] as SFSObject;

            if (!pars.GetBool("status"))
            {
                Debug.Log(cmd + ":" + pars.GetUtfString("message"));
            }

            if (cmd == "GET_GAME_TYPES")
            {
                Waiting.Stop();
                isGetGameTypeSuccess = true;
                if (pars.GetBool("status"))
                {
                    BindGameData(pars);
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "GET_USER_INFO")
            {
                Waiting.Stop();
                if (pars.GetBool("status"))
                {
                    if (sfs.MySelf != null)
                    {
                        //Join server
                        if (invitationZone != string.Empty)
                        {
                            InvitationJoinRoom();
                        }
                        else
                        {
                            if (isJoinLobbyRoom)
                            {
                                if (sfs.CurrentZone == Config.SFS_ZONE_TAI_XIU)
                                {
                                    JoinTaiXiuRoom();
                                }
                                else
                                {
                                    //Remove event linteners befor destroy the scene
                                    sfs.RemoveAllEventListeners();
                                    ConnectionManager.Connection = sfs;
                                    AutoFade.LoadLevel("Syrevia Lobby");
                                }
                            }
                        }
                    }
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "GET_USER_CASH")
            {
                if (pars.GetBool("status"))
                {
                    if (sfs.MySelf != null)
                    {
                        //Update balance
                        this.btnNapTienK.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash").GetDoubleValue());
                        this.btnNapTienInApp.GetComponentInChildren<Text>().text = this.btnNapTienK.GetComponentInChildren<Text>().text;
                        this.btnNapTienS.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue());
                    }
                }
                else
                {
                    Waiting.Stop();
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "SYREVIA_NOTIFICATION")
            {
                if (pars.GetBool("status"))
                {
                    if (GameUserData.IsAppReviewFinished())
                    {
                        TextRunNotification.AddNewMessage(pars.GetUtfString("message"));
                    }
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    Waiting.Stop();
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "PLAYER_CHANGE_CASH")
            {
                Waiting.Stop();
                if (pars.GetBool("status"))
                {
                    if (sfs.MySelf != null)
                    {
                        string message = pars.GetUtfString("userMessageAffect");
                        if (!string.IsNullOrEmpty(message))
                        {
                            this.modalPanel.Show(message);
                        }

                        //Update balance
                        this.btnNapTienK.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash").GetDoubleValue());
                        this.btnNapTienInApp.GetComponentInChildren<Text>().text = this.btnNapTienK.GetComponentInChildren<Text>().text;
                        this.btnNapTienS.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue());
                    }
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "USER_JOIN_ROOM")
            {
                if (pars.GetBool("status"))
                {
                    //Remove event linteners befor destroy the scene
                    sfs.RemoveAllEventListeners();
                    ConnectionManager.Connection = sfs;
                    Syrevia.Utility.Util.LoadTableGame(sfs.CurrentZone);
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "GET_COUNT_EMAIL_UNREAD")
            {
                if (pars.GetBool("status"))
                {
                    int emailCount = pars.GetInt("countEmailUnread");
                    countEmailUnread = emailCount;

                    if (emailCount > 0)
                    {
                        imgEmailUnread.gameObject.SetActive(true);
                        txtEmailUnread.text = emailCount.ToString();
                    }
                    else
                    {
                        imgEmailUnread.gameObject.SetActive(false);
                    }
                }
            }
            else if (cmd == "UPDATE_USER_INFO")
            {
                Waiting.Stop();

                if (pars.GetBool("status"))
                {
                    UpdateUserInfo_Success();
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            //Friends Request
            else if (cmd == "PLAYER_CHANGE_STATE")
            {
                if (pars.GetBool("status"))
                {
                    //update status
                    string userId = pars.GetUtfString("userId");
                    int state = pars.GetInt("state");

                    //alter userfriend and update ui when user change state
                    UserFriends.UpdateFriendState(userId, state);
                }
            }
            else if (cmd == "FRIEND_REQUEST_NOTIFY")
            {
                if (pars.GetBool("status"))
                {
                    //update status
                    string userId = pars.GetUtfString("userId");
                    string username = pars.GetUtfString("username");
                    string displayName = pars.GetUtfString("displayName");
                    float star = pars.GetFloat("star");
                    string avatar = pars.GetUtfString("avatar");
                    int state = pars.GetInt("state");

                    //alter userfriend and update ui when user change state
                    UserFriends.AddFriendRequest(userId, username, displayName, star, avatar, state);
                }
            }
            //Friends Request on received request
            else if (cmd == "USER_RELATIONSHIP_UPDATE")
            {
                if (pars.GetBool("status"))
                {
                    string userId = pars.GetUtfString("userId");
                    int action = pars.GetInt("action");

                    UserFriends.ChangeUserRelation(userId, action);
                }
            }
            else if (cmd == "FRIEND_REQUEST_INVITE_GAME")
            {
                if (pars.GetBool("status"))
                {
                    Waiting.Stop();
                    if (!GameUserData.IsBlockInvite())
                    {
                        string msg = pars.GetUtfString("msg");
                        invitationZone = pars.GetUtfString("zone_name");
                        invitationGameName = pars.GetUtfString("gameName");
                        invitationGameServerId = (pars.ContainsKey("game_server_id")) ? pars.GetUtfString("game_server_id") : Config.SFS_DEFAULT_HOST;
                        invitationHost = (pars.ContainsKey("host")) ? pars.GetUtfString("host") : Config.SFS_DEFAULT_HOST;
                        invitationPort = (pars.ContainsKey("port")) ? pars.GetInt("port") : Config.SFS_DEFAULT_TCP_PORT;
                        invitationRoomID = pars.GetInt("roomID");
                        invitationRoomPassword = pars.GetUtfString("password");

                        modalPanel.Show(msg, string.Empty, false, "Ừ thì vào", "Cứ từ từ", InvitationOK, InvitationCancel);
                    }
                }
            }
            else if (cmd == "CHECK_JOIN_TAI_XIU")
            {
                if (pars.GetBool("status"))
                {
                    foreach (var item in gameList)
                    {
                        if (item.gameZone == Config.SFS_ZONE_TAI_XIU)
                        {
                            isPlayGame = true;

                            GameUserData.setLastJoinZone(item.gameZone);
                            GameUserData.setEnterGame(item.name);

                            JoinOtherZone(item.gameZone, item.host, item.port, item.serverId);
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < gameObj.Count; i++)
                    {
                        gameObj[i].gameObject.GetComponentInChildren<Button>().interactable = true;
                    }
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "GET_THONG_BAO")
            {
                if (pars.GetBool("status"))
                {
                    BindThongBao(pars);
                }
            }
            else if (cmd == "SYREVIA_MESSAGE")
            {
                if (pars.GetBool("status"))
                {
                    string title = pars.GetUtfString("title");
                    string message = pars.GetUtfString("message");

                    modalPanel.Show(message, title, false, "Đóng", null);
                }
            }
            else if (cmd == "GET_PROMOTION")
            {
                Waiting.Stop();
                if (pars.GetBool("status"))
                {
                    if (sfs.MySelf != null)
                    {
                        string message = pars.GetUtfString("message");
                        Debug.Log("message " + message);
                        if (!string.IsNullOrEmpty(message))
                        {
                            this.modalPanel.Show(message);
                        }

                        //Update balance
                        this.btnNapTienK.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash").GetDoubleValue());
                        this.btnNapTienInApp.GetComponentInChildren<Text>().text = this.btnNapTienK.GetComponentInChildren<Text>().text;
                        this.btnNapTienS.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue());
                    }
                }
                else
                {
                    string errorMessage = pars.GetUtfString("message");
                    modalPanel.Show(errorMessage);
                }
            }
            else if (cmd == "GET_CONFIG")
            {
                string configGroupKey = pars.GetUtfString("configGroupKey");

                if ("NEW_MEMBER".Equals(configGroupKey))
                {
                    LoadNewMemberConfig(pars);
                }
            }
            else if (cmd == "ACITVE_MOBILE")
            {
                SubmitPhoneRespone(pars);
            }
            Waiting.Stop();

        }

        private void BindUserInfo()
        {
            spriteResource = Resources.LoadAll<Sprite>("Sprites/Lobby/number_person");
            //Player Information
            this.txtPlayerName.text = sfs.MySelf.GetVariable("DisplayName").GetStringValue();
            if (!GameUserData.IsAppReviewFinished())
            {
                this.txtPlayerName.text = this.txtPlayerName.text + " - " + sfs.MySelf.GetVariable("UserID").GetStringValue();
            }
            StartCoroutine(Syrevia.Utility.Util.LoadAvatar(avatarPlayer, sfs.MySelf.GetVariable("UserAvatar").GetStringValue()));
            //Player balance
            //coin
            this.btnNapTienK.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash").GetDoubleValue());
            this.btnNapTienInApp.GetComponentInChildren<Text>().text = this.btnNapTienK.GetComponentInChildren<Text>().text;
            this.btnNapTienS.GetComponentInChildren<Text>().text = Commons.GetFriendlyNumber(sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue());

            //Default gold or coin
            if (string.IsNullOrEmpty(GameUserData.getSelectedCurrency()))
            {
                GameUserData.setSelectedCurrency((sfs.MySelf.GetVariable("UserCash").GetDoubleValue() > 0) ? "KMK" : "KMS");
            }

            //SetStar and VipName
            double star = sfs.MySelf.GetVariable("Star") == null ? 0 : sfs.MySelf.GetVariable("Star").GetDoubleValue();
            txtVipName.text = sfs.MySelf.GetVariable("UserVipName").GetStringValue();
            for (int i = 0; i < 5; i++)
            {
                if (i+1 <= star)
                {
                    StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
                }
                else if (i == System.Math.Floor(star) && i + 1 == System.Math.Ceiling(star))
                {
                    StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = (float)(star - System.Math.Floor(star));
                }
                else
                {
                    StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
                }
            }

            CheckEmailUnread();
        }

        //Bind game data
        private void BindGameData(ISFSObject pms)
        {
            gameList.Clear();
            string[] gameTypeID = pms.GetUtfStringArray("gameTypeID");
            string[] gameTypeName = pms.GetUtfStringArray("gameTypeName");
            string[] gameTypeIcon = pms.GetUtfStringArray("gameTypeIcon");
            string[] gameServerIds = pms.GetUtfStringArray("gameServerId");
            string[] gameHosts = pms.GetUtfStringArray("gameHost");
            int[] gamePorts = pms.GetIntArray("gamePort");

            //Check last play game and swipe game list
            int pos = 0;
            if (!string.IsNullOrEmpty(GameUserData.getLastJoinZone()))
            {
                for (int i = 0; i < gameTypeID.Length; i++)
                {
                    if (gameTypeID[i].EndsWith(GameUserData.getLastJoinZone()))
                    {
                        pos = i;
                    }
                }
            }

            SettingObject[] settingJson = null;
            if (pms.ContainsKey("setting"))
            {
                settingJson = JsonHelper.getJsonArray<SettingObject>(pms.GetUtfString("setting"));
            }
            else
            {
                settingJson = new SettingObject[gameTypeName.Length];
            }

            for (int i = 0; i < gameTypeName.Length; i++)
            {
                int posIndex = i + pos;
                if (posIndex < 0)
                {
                    posIndex = gameTypeName.Length + posIndex;
                }
                if (posIndex >= gameTypeName.Length)
                {
                    posIndex -= gameTypeName.Length;
                }

                SettingObject setting = settingJson[posIndex];

                //Check game is not visible on review app
                if (!GameUserData.IsAppReviewFinished() && setting.review_not_visible)
                {
                    continue;
                }

                GameListItem gItem = new GameListItem();

                string link = setting.icon;
                string linkActive = setting.icon_highlight;
                if (string.IsNullOrEmpty(link))
                {
                    link = gameTypeIcon[posIndex];
                }
                if (string.IsNullOrEmpty(link))
                {
                    link = "icon_coming_soon";
                }
                if (!link.ToLower().StartsWith("http"))
                {
                    link = string.Format("Sprites/IconKing7Games/{0}", link);
                }

                linkActive = "Sprites/Background/1pixel";

                StartCoroutine(LoadSprite(gItem, link, false));
                StartCoroutine(LoadSprite(gItem, linkActive, true));

                //Disable game view

                if (setting.disable && GameUserData.IsAppReviewFinished()
                    || setting.review_disable && !GameUserData.IsAppReviewFinished())
                {
                    gItem.iconDisable = Resources.Load<Sprite>("Sprites/IconKing7Games/icon_inactive");
                }

                gItem.name = gameTypeName[posIndex];
                gItem.serverId = (gameServerIds.Length > 0) ? gameServerIds[posIndex] : Config.SFS_DEFAULT_HOST;
                gItem.host = (gameHosts.Length > 0) ? gameHosts[posIndex] : Config.SFS_DEFAULT_HOST;
                gItem.port = (gamePorts.Length > 0) ? gamePorts[posIndex] : Config.SFS_DEFAULT_TCP_PORT;
                gItem.gameZone = gameTypeID[posIndex];
                gItem.showTableGame = new Button.ButtonClickedEvent();
                gItem.showTableGame.AddListener(
                delegate
                {

                    if (setting.disable && GameUserData.IsAppReviewFinished()
                        || setting.review_disable && !GameUserData.IsAppReviewFinished())
                    {
                        string linkVersion = setting.link;
                        if (!string.IsNullOrEmpty(setting.link_android))
                        {
                            linkVersion = setting.link_android;
                        }

                        modalPanel.Show(setting.message, setting.title, false, "OK", () =>
                        {
                            if (!string.IsNullOrEmpty(linkVersion))
                            {
                                Application.OpenURL(linkVersion);
                            }
                        });
                    }
                    else
                    {
                        ShowGameTable(gItem.gameZone, gItem.name, gItem.host, gItem.port, gItem.serverId);
                    }
                }
                        );
                gameList.Add(gItem);
            }

            if (gameList.Count <= 3)
            {
                m_ScrollRect.movementType = ScrollRect.MovementType.Clamped;
            }
            else
            {
                m_ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
            }

            int forcounter = 0;
            foreach (GameListItem item in gameList)
            {
                //instantiated GameObject
                GameObject go;
                //instantiate game object (task bar)
                go = GameObject.Instantiate(gameEntity);
                //set game object as child in panel
                GameEntity ge = go.GetComponent<GameEntity>();
                ge.gamezone = item.gameZone;
                ge.button = go.GetComponent<Button>();
                ge.button.onClick = item.showTableGame;
                ge.imgIcon.sprite = item.icon;
                if (item.iconDisable != null)
                {
                    ge.imgMaskIcon.sprite = item.iconDisable;
                }
                go.name = item.gameZone;
                go.transform.SetParent(gameListPanel);
                go.transform.localPosition = new Vector3(220 * forcounter, 0);
                go.transform.localScale = new Vector3(1f, 1f, 0);

                gameObj.Add(go);
                forcounter++;
                if (forcounter > gameList.Count / 2)
                {
                    forcounter -= gameList.Count;
                }
            }

            bttnLength = gameObj.Count;
            distance = new float[bttnLength];
            distReposition = new float[bttnLength];

            //get distance between buttons
            if (gameObj.Count > 1)
            {
                bttnDistance = (int)Mathf.Abs(gameObj[1].GetComponent<RectTransform>().anchoredPosition.x - gameObj[0].GetComponent<RectTransform>().anchoredPosition.x);
            }

            oldCenterPosition = panel.position;
            //Scale images to it's default
            ScrollGameListChange();
        }

        private IEnumerator LoadSprite(GameListItem gItem, string url, bool isActive)
        {
            if (string.IsNullOrEmpty(url))
            {
                if (isActive)
                {
                    gItem.iconActive = null;
                }
                else
                {
                    gItem.icon = null;
                }
                yield break;
            }

            Sprite sprite = null;
            if (url.ToLower().StartsWith("http"))
            {
                if (isActive)
                {
                    gItem.iconActive = Resources.Load<Sprite>("Sprites/IconKing7Games/icon_coming_soon");
                }
                else
                {
                    gItem.icon = Resources.Load<Sprite>("Sprites/IconKing7Games/icon_coming_soon");
                }
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        yield break;
                    }
                    sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
                }
            }
            else
            {
                sprite = Resources.Load<Sprite>(url);
            }

            if (isActive)
            {
                gItem.iconActive = sprite;
            }
            else
            {
                gItem.icon = sprite;
            }

            if (url.ToLower().StartsWith("http"))
            {
                ScrollGameListChange();
            }
        }

        public void ShowGameTable(string gameZone, string gameName, string host, int port, string serverId)
        {
            Waiting.Start();

            for (int i = 0; i < gameObj.Count; i++)
            {
                if (gameObj[i].name == gameZone)
                {
                    gameObj[i].gameObject.GetComponentInChildren<Button>().interactable = false;
                }
                else
                {
                    gameObj[i].gameObject.GetComponentInChildren<Button>().interactable = true;
                }
            }

            //Check Join TaiXiu
            if (gameZone == Config.SFS_ZONE_TAI_XIU)
            {
                CheckJoinTaiXiuZone();
            }
            else
            {
                GameUserData.setLastJoinZone(gameZone);
                GameUserData.setEnterGame(gameName);
                isPlayGame = true;
                JoinOtherZone(gameZone, host, port, serverId);
            }
        }

        private void OnConnection(BaseEvent evt)
        {
            //Check Invitation
            if (this.invitationZone != string.Empty && (bool)evt.Params["success"])
            {
                ConnectionManager.Connection = this.sfs;
                string md5 = Util.CalculateMD5Hash(GameUserData.getPassword());

                ISFSObject parValue = SFSObject.NewInstance();
                parValue.PutUtfString("type", GameUserData.getLoginType());
                if (GameUserData.getLoginType() != "login")
                {
                    parValue.PutUtfString("socialID", GameUserData.getSocialID());
                    parValue.PutUtfString("displayName", GameUserData.getSocialName());
                }
                parValue.PutUtfString("pass", md5);
                string zone = (this.invitationZone == string.Empty) ? Config.SFS_DEFAULT_ZONE : this.invitationZone;
                this.sfs.Send(new LoginRequest(GameUserData.getUserName(), GameUserData.getPassword(), zone, parValue));
            }
            else if ((bool)evt.Params["success"])
            {
                ConnectionManager.Connection = this.sfs;
                if (GameUserData.isLoginSocial())
                {
                    this.sfs.Send(new LoginRequest(GameUserData.getSocialID(), GameUserData.getPassword()));
                }
                else
                {
                    this.sfs.Send(new LoginRequest(GameUserData.getUserName(), GameUserData.getPassword()));
                }
            }
            else
            {
                Waiting.Stop();
                this.modalPanel.Show("Có lỗi trong quá trình chơi game. Bạn vui lòng tải lại.", "Lỗi đăng nhập game", false, "Tải lại", this.BackLoginScreen);
            }
        }

        private void OnLogin(BaseEvent evt)
        {
            if (invitationZone != string.Empty)
            {
                GameUserData.setEnterGame(invitationGameName);
            }
            else
            {
                isJoinLobbyRoom = true;
            }
            StartCoroutine(UserFriends.ChangeState(UserFriends.USER_STATE_ONLINE, GameUserData.getGameServerId()));
            GetUserInfo();
        }

        private void OnLoginError(BaseEvent evt)
        {
            sfs.Disconnect();
            Waiting.Stop();
            modalPanel.Show("Có lỗi trong quá trình chơi game. Bạn vui lòng tải lại.", "Lỗi đăng nhập game", false, "Tải lại", BackLoginScreen);
        }

        public void ScrollGameListChange()
        {
            UpdateGameList();
            float defaultScale = 1.30f;
            float normalScale = 1.18f;
            float bigScale = 1.24f;

            for (int i = 0; i < gameObj.Count; i++)
            {
                float viTri = gameObj[i].GetComponent<RectTransform>().position.x;

                GameEntity ge = gameObj[i].GetComponent<GameEntity>();
                ge.imgIcon.sprite = gameList[i].icon;
                float centerX = Screen.width / 2;
                if (viTri > 110 && viTri < Screen.width)
                {
                    float scale = defaultScale - Math.Abs(centerX - viTri) * (defaultScale - 1) / centerX;
                    if (scale < 1)
                    {
                        scale = 1;
                    }

                    if (scale > bigScale)
                    {
                        ge.imgIconActive.sprite = Resources.Load<Sprite>("Sprites/IconKing7Games/icon_active");
                        float scaleKQ = 1 + (scale - bigScale) * (normalScale - 1) / (defaultScale - bigScale);
                        ge.imgIcon.transform.localScale = new Vector3(scaleKQ, scaleKQ);
                        ge.imgIconActive.transform.localScale = new Vector3(scaleKQ, scaleKQ);

                        if (gameList[i].iconDisable != null)
                        {
                            ge.imgMaskIcon.transform.localScale = new Vector3(scaleKQ, scaleKQ);
                        }
                    }
                    else
                    {
                        ge.imgIconActive.sprite = gameList[i].iconActive;
                        ge.imgIcon.transform.localScale = new Vector3(0.99f, 0.99f);
                        ge.imgIconActive.transform.localScale = new Vector3(0.99f, 0.99f);

                        if (gameList[i].iconDisable != null)
                        {
                            ge.imgMaskIcon.transform.localScale = new Vector3(0.99f, 0.99f);
                        }
                    }

                    gameObj[i].transform.localScale = new Vector3(scale, scale, 0);
                }
                else
                {
                    gameObj[i].transform.localScale = new Vector3(1f, 1f, 0);
                }
            }
        }

        //Popup money charge
        public void btnNapTien_Click(int index)
        {
            if (!GameUserData.IsActiveNapSiling() && index != 1)
            {
                this.modalPanel.Show(GameUserData.GetInActiveNapSilingMsg(), "Thông báo", false, "Đóng", "Nạp Xu", ForceLeaveModalClose, ForceLeaveModalNapTien);   
            }
            else
            {
                King7NapTien service = GameObject.FindGameObjectWithTag("NapTienDialog").GetComponent<King7NapTien>();
                //Always us overlay as parent canvas
                //This step also solving instance problem
                service.isCanvasOverlay = true; 
                service.Show(index == 1 ? "KMK" : "KMS"); 
            }
        }

        public void ForceLeaveModalClose()
        {
            modalPanel.ClosePanel();
        }

        public void ForceLeaveModalNapTien()
        {
            King7NapTien service = GameObject.FindGameObjectWithTag("NapTienDialog").GetComponent<King7NapTien>();
            service.Show("KMK");
        }

        //Popup email
        public void btnInbox_Click()
        {
            King7HopThu service = GameObject.FindGameObjectWithTag("InboxDialog").GetComponent<King7HopThu>();
            //Always us overlay as parent canvas
            //This step also solving instance problem
            service.isCanvasOverlay = true;
            service.Show(countEmailUnread);
        }


        //Popup Settings
        public void btnSetting_Click()
        {
            //Always us overlay as parent canvas
            //This step also solving instance problem
            settingDialog.isCanvasOverlay = true;
            settingDialog.Show();
        }

        //Quit game
        public void QuitGame()
        {
            modalPanel.Show("Bạn có muốn thoát đăng nhập?", string.Empty, false, "Đồng ý", "Hủy", modelPanelOkClick, modelPanelCancelClick);
        }

        //Profile
        public void profile_Click()
        {
            if (!GameUserData.IsAppReviewFinished())
            {
                return;
            }

            Waiting.Start();

            //Remove event linteners befor destroy the scene
            sfs.RemoveAllEventListeners();

            AutoFade.LoadLevel("Syrevia ThongTin");
        }

        public void btnLeaderBoard_Click()
        {
            King7XepHang service = GameObject.FindGameObjectWithTag("XepHangDialog").GetComponent<King7XepHang>();
            service.Show();
        }

        //Function onClick in modelPanelOk
        void modelPanelOkClick()
        {
            if (sfs != null)
            {
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }

            GameUserData.setIsAutoLogin(false);
            invitationZone = string.Empty;
            AutoFade.LoadLevel("Login");
        }

        // Function onClick in modelPanelCancel
        void modelPanelCancelClick()
        {
        }

        public void UpdateGameList()
        {
            for (int i = 0; i < gameObj.Count; i++)
            {
                distReposition[i] = center.GetComponent<RectTransform>().position.x - gameObj[i].GetComponent<RectTransform>().position.x;
                distance[i] = Mathf.Abs(distReposition[i]);

                if (oldCenterPosition.x > panel.position.x && distReposition[i] > 220 * bttnLength / 2)
                {
                    gameObj[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(gameObj[i].GetComponent<RectTransform>().anchoredPosition.x + bttnLength * bttnDistance,
                        gameObj[i].GetComponent<RectTransform>().anchoredPosition.y);
                }
                if (oldCenterPosition.x < panel.position.x && distReposition[i] < -220 * bttnLength / 2)
                {
                    gameObj[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(gameObj[i].GetComponent<RectTransform>().anchoredPosition.x - bttnLength * bttnDistance,
                        gameObj[i].GetComponent<RectTransform>().anchoredPosition.y);
                }
            }
            oldCenterPosition = panel.position;
        }

        private void LerpToBttn(float position)
        {
            //lerp from current position to given one
            float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 1f);

            Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
            panel.anchoredPosition = newPosition;
        }

        private void OnInvitation(BaseEvent evt)
        {
            Waiting.Stop();
            if (!GameUserData.IsBlockInvite())
            {
                Invitation inv = evt.Params["invitation"] as Invitation;
                // Only a host the client knows from the server: the default one or one of the game list's
                string host = (inv.Params.ContainsKey("host")) ? inv.Params.GetUtfString("host") : Config.SFS_DEFAULT_HOST;
                if (host != Config.SFS_DEFAULT_HOST && !gameList.Exists(g => g.host == host))
                {
                    return;
                }
                string msg = inv.Params.GetUtfString("msg");
                invitationZone = inv.Params.GetUtfString("zone_name");
                invitationGameName = inv.Params.GetUtfString("gameName");
                invitationGameServerId = (inv.Params.ContainsKey("game_server_id")) ? inv.Params.GetUtfString("game_server_id") : Config.SFS_DEFAULT_HOST;
                invitationHost = host;
                invitationPort = (inv.Params.ContainsKey("port")) ? inv.Params.GetInt("port") : Config.SFS_DEFAULT_TCP_PORT;
                invitationRoomID = inv.Params.GetInt("roomID");
                invitationRoomPassword = inv.Params.GetUtfString("password");
                modalPanel.Show(msg, string.Empty, false, "Ừ thì vào", "Cứ từ từ", InvitationOK, InvitationCancel);
            }
        }

        private void InvitationOK()
        {
            Waiting.Start();
            isPlayGame = true;

            if (invitationZone != string.Empty && invitationZone != sfs.CurrentZone)
            {
                JoinOtherZone(invitationZone, invitationHost, invitationPort, invitationGameServerId);
            }
            else
            {
                InvitationJoinRoom();
            }
        }

        private void InvitationJoinRoom()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("zonename", sfs.CurrentZone);
            parameters.PutInt("roomid", invitationRoomID);
            parameters.PutUtfString("userID", GameUserData.getUserID());
            if (!string.IsNullOrEmpty(invitationRoomPassword))
            {
                parameters.PutUtfString("password", invitationRoomPassword);
            }
            ConnectionManager.SendRequest("USER_JOIN_ROOM", parameters);
            modalPanel.ClosePanel();

            //clear invatation
            invitationRoomPassword = string.Empty;
            invitationRoomID = -1;
            invitationZone = string.Empty;
            invitationGameName = string.Empty;
        }

        private void InvitationCancel()
        {
            modalPanel.ClosePanel();

            //clear invatation
            invitationRoomPassword = string.Empty;
            invitationRoomID = -1;
            invitationZone = string.Empty;
            invitationGameName = string.Empty;
        }

        public void JoinOtherZone(string otherZone, string host, int port, string serverId)
        {
            if (sfs != null)
            {
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }
            sfs = new SmartFox();

            sfs.ThreadSafeMode = true;

            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.INVITATION, OnInvitation);

            ConfigData cfg = new ConfigData();
            cfg.Host = host;
            cfg.Port = port;
            cfg.Zone = otherZone;

            GameUserData.setSfsHost(host);
            GameUserData.setSfsPort(port);
            GameUserData.setGameServerId(serverId);

            sfs.Connect(cfg);
        }

        //MÃ GIỚI THIỆU
        public void GetNewMemberConfig()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("configGroupKey", "NEW_MEMBER");
            ConnectionManager.SendRequest("GET_CONFIG", parameters);
        }

        public void LoadNewMemberConfig(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                return;
            }

            //Setting lai vi tri nut nap tien k 
            Vector3 newPositionK = btnNapTienK.transform.localPosition;
            newPositionK.x = newPositionK.x - 50.0f;
            btnNapTienK.transform.localPosition = newPositionK;

            if (GameUserData.IsAppReviewFinished())
            {
                btnNewMember.gameObject.SetActive(true);
            }

            List<string> arrConfigKey = new List<string>(pars.GetUtfStringArray("arrConfigKey"));
            List<string> arrConfigValue = new List<string>(pars.GetUtfStringArray("arrConfigValue"));

            for (int i = 0; i < arrConfigKey.Count; i++)
            {
                if ("NM_MESSAGE".Equals(arrConfigKey[i]))
                {
                    txtPhoneContent.text = arrConfigValue[i].Replace("KRAO", "Xu").Replace("Krao", "Xu");
                }
                else if ("NM_SMS_NUMBER".Equals(arrConfigKey[i]))
                {
                    newmember_sms_number = arrConfigValue[i];
                }
                else if ("NM_SMS_CONTENT".Equals(arrConfigKey[i]))
                {
                    newmember_sms_content = arrConfigValue[i];
                }
            }
        }

        public void NewMemberSMS()
        {
#if UNITY_IOS
            QuickSMS.number = newmember_sms_number;
            QuickSMS.content = newmember_sms_content;
            QuickSMS.Send();
#endif
        }

        public void ShowDialogPhone()
        {
            if (!GameUserData.IsAppReviewFinished())
            {
                return;
            }

            panelDialogPhone.SetActive(true);
            panelDialogPhone.transform.GetChild(0).localScale = Vector3.zero;
            btnSendSMSNewMember.gameObject.SetActive(false);
            
#if UNITY_IOS
            btnSendSMSNewMember.gameObject.SetActive(true);
#endif
            StartCoroutine(Commons.MoveObjectToPos(panelDialogPhone.transform.GetChild(0).gameObject
                , panelDialogPhone.transform.GetChild(0).position
                , Vector3.one, 0.3f, true, false, 0f));
        }

        public void HideDialogPhone()
        {
            RectTransform rectTransform = panelDialogPhone.transform.GetChild(0).GetComponent<RectTransform>();
            Vector2 mousePosition = Input.mousePosition;
            Vector3[] fourCornersArray = new Vector3[4];
            rectTransform.GetWorldCorners(fourCornersArray);
            if (mousePosition.x < fourCornersArray[0].x || mousePosition.x > fourCornersArray[2].x
                || mousePosition.y < fourCornersArray[0].y || mousePosition.y > fourCornersArray[2].y)
            {
                StartCoroutine(AutoHideDialogPhone());
            }
        }

        public void SubmitPhone()
        {
            if (string.IsNullOrEmpty(txtPhone.text.Trim()))
            {
                modalPanel.Show("Chưa nhập mã đăng ký", "Đóng", null);
                return;
            }

            Waiting.Start();
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("giftCode", txtPhone.text);

            sfs.Send(new ExtensionRequest("ACITVE_MOBILE", parameters, sfs.LastJoinedRoom));
        }

        public void SubmitPhoneRespone(ISFSObject pars)
        {
            modalPanel.Show(pars.GetUtfString("message"));

            if (pars.GetBool("status"))
            {
                CloseDialogPhone();
                GameUserData.SetIsNewMember(false);

                //Setting lai vi tri nut nap tien k 
                Vector3 newPositionK = btnNapTienK.transform.localPosition;
                newPositionK.x = newPositionK.x + 50.0f;
                btnNapTienK.transform.localPosition = newPositionK;
                btnNewMember.gameObject.SetActive(false);
            }
        }

        public void CloseDialogPhone()
        {
            StartCoroutine(AutoHideDialogPhone());
        }

        public void SMSNewMember()
        {
        }

        public IEnumerator AutoHideDialogPhone()
        {
            panelDialogPhone.transform.localScale = Vector3.one;
            StartCoroutine(Commons.MoveObjectToPos(panelDialogPhone.transform.GetChild(0).gameObject
                , panelDialogPhone.transform.GetChild(0).position
                , Vector3.zero, 0.3f, true, false, 0f));
            yield return new WaitForSeconds(0.4f);
            panelDialogPhone.SetActive(false);
        }

        public void UpdateUserInfo_Success()
        {
            modalPanel.Show("Cập nhật số điện thoại thành công");
        }

        IEnumerator TryReconnect()
        {
            while (!isGetGameTypeSuccess)
            {
                _timeReconnectCountDown -= Time.deltaTime;

                if (reconectTime >= 1)
                {
                    Waiting.Stop();
                    if (reconnectCoroutine != null)
                    {
                        StopCoroutine(reconnectCoroutine);
                    }
                    modalPanel.Show("Không thể kết nối tới server. Bạn vui lòng kiểm tra lại thiết bị.", "Lỗi đăng nhập", false, "Đóng", BackLoginScreen);
                }
                else if (_timeReconnectCountDown <= 0f)
                {
                    reconectTime++;
                }

                yield return null;
            }
        }

        void BackLoginScreen()
        {
            Waiting.Start();
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
            ConnectionManager.Connection = sfs;
            AutoFade.LoadLevel("Login");
        }

        public void btnFriends_Click()
        {
            King7Friends service = GameObject.FindGameObjectWithTag("FriendsDialog").GetComponent<King7Friends>();
            //Always us overlay as parent canvas
            //This step also solving instance problem
            service.isCanvasOverlay = true;
            service.Show();
        }

        public void btnDoiThuong_Click()
        {
            king7DoiThuong.Show();
        }

        public void btnFreeSiling_Click()
        {
            king7FreeCash.GiftCode_Show();
        }

        //Join TaiXiu
        public void CheckJoinTaiXiuZone()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("taiXiuRoomName", "05U0BA1X");

            ConnectionManager.SendRequest("CHECK_JOIN_TAI_XIU", parameters);
        }

        public void JoinTaiXiuRoom()
        {
            Waiting.Start();
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutUtfString("zonename", sfs.CurrentZone);
            parameters.PutInt("roomid", -1);
            parameters.PutUtfString("taiXiuRoomName", "05U0BA1X");
            parameters.PutUtfString("currencyCode", "KMK");
            ConnectionManager.SendRequest("USER_JOIN_ROOM", parameters);
        }

        public void GetThongBaoNotification()
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutInt("newsType", 0);
            parameters.PutInt("newsPriority", newsPrirorityNotification);
            ConnectionManager.SendRequest("GET_THONG_BAO", parameters);
        }

        public void BindThongBao(ISFSObject pms)
        {
            if (!pms.ContainsKey("newsPriority"))
            {
                return;
            }

            if (pms.GetInt("newsPriority") != newsPrirorityNotification)
            {
                return;
            }
            lstThongBao.Clear();

            int[] newsId = pms.GetIntArray("arrNewsId");
            string[] newsTitle = pms.GetUtfStringArray("arrNewsTitle");
            string[] newsDes = pms.GetUtfStringArray("arrNewsDes");
            string[] newsDate = pms.GetUtfStringArray("arrNewsDate");
            for (int i = 0; i < newsTitle.Length; i++)
            {
                NewsItem tb = new NewsItem();
                tb.id = newsId[i];
                tb.title = newsTitle[i];
                tb.des = newsDes[i];
                tb.date = newsDate[i];
                lstThongBao.Add(tb);
            }

            ShowThongBaoPanel();
        }

        public void ShowThongBaoPanel()
        {
            if (!GameUserData.IsAppReviewFinished())
            {
                return;
            }

            if (lstThongBao.Count == 0)
            {
                return;
            }

            for (int i = 0; i < lstThongBao.Count; i++)
            {
                if (!lstThongBao[i].isShowed && !GameUserData.IsHideNew(lstThongBao[i].id))
                {
                    this.hideNewsId = lstThongBao[i].id;
                    lstThongBao[i].isShowed = true;
                    txtThongBaoTitle.text = lstThongBao[i].title;
                    txtThongBaoContent.text = lstThongBao[i].des;
                    txtThongBaoDate.text = lstThongBao[i].date;
                    panelThongBao.SetActive(true);
                    panelThongBao.transform.GetChild(0).localScale = Vector3.zero;
                    StartCoroutine(Commons.MoveObjectToPos(panelThongBao.transform.GetChild(0).gameObject
                        , panelThongBao.transform.GetChild(0).position
                        , Vector3.one, 0.3f, true, false, 0f));
                    break;
                }
            }
        }

        public void HideThongBaoPanel()
        {
            GameUserData.SetHideThongBao(hideNewsId);
            tlHideThongBao.isOn = false;
            StartCoroutine(AutoHideThongBaoPanel());
        }

        public void CloseThongBaoPanel()
        {
            StartCoroutine(AutoHideThongBaoPanel());
        }

        public IEnumerator AutoHideThongBaoPanel()
        {
            panelThongBao.transform.localScale = Vector3.one;
            StartCoroutine(Commons.MoveObjectToPos(panelThongBao.transform.GetChild(0).gameObject
                , panelThongBao.transform.GetChild(0).position
                , Vector3.zero, 0.3f, true, false, 0f));
            yield return new WaitForSeconds(0.4f);
            panelThongBao.SetActive(false);

            ShowThongBaoPanel();
        }

    }
}
