/*
 * Shows a leaderboard popup over a SmartFox connection. Tab buttons pick a ranking, and
 * GetLeaderBoard either redraws it from replies cached in dicTop or sends a GET_LEADER_BOARD
 * request. OnResponse caches each reply under a "type|zone" key and draws it only when the key
 * still matches currentType and currentZoneName. ChangeTab_Click must set the zone before
 * GetLeaderBoard builds that key. BindRank and BindTuocVi rebuild the sub-tab buttons, which later
 * code reaches by position in lstRankType.
 */
using Syrevia.Utility;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using UnityEngine;
using System.Collections;
using Scripts.Network;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


namespace Syrevia.Game
{
    [Serializable]
    public class XepHangItem
    {
        public int no;
        public string name;
        public string avatar;
        public string vipname;
        public int win;
        public double star;
    }
    /// <summary>
    /// Describes one tab button: index is set only for per-game tabs, zone_name holds either a zone
    /// id or a ranking type, and loadLeaderBoard is what the button runs when clicked.
    /// </summary>
    [Serializable]
    public class XepHangGameTypeItem
    {
        public int index;
        public string name;
        public string zone_name;
        /// <summary>
        /// The event object itself is assigned as the button's onClick, so the listeners added to
        /// it are the click handlers.
        /// </summary>
        public Button.ButtonClickedEvent loadLeaderBoard;
    }
    /// <summary>
    /// One row of the general ranking as filled by BindLeaderBoard; stt is the 1-based position in
    /// the reply.
    /// </summary>
    [Serializable]
    public class XepHangUser
    {
        public string username;
        public string vipName;
        public double amtK;
        public double amtS;
        public double star;
        public string avatar;
        public int stt;
    }
	public class King7XepHang : MonoBehaviour {
		private SmartFox sfs;
        public Button btnDaiGia;
        public Button btnThanTai;
        public Button btnDanhVong;

        public Button btnRank1;
        public Button btnRank2;
        public Button btnRank3;
        public Button btnRank4;

        public GameObject PanelHolder;
        public GameObject PanelRankHolder;
        public RectTransform transformUserList;
        public RectTransform transformBtnGameType;
        public RectTransform transformRank;

        public GameObject btnRankEntity;
        public GameObject btnGameTypeEntity;
        public GameObject userEntity;
        public int selectedIndex;
        /// <summary>
        /// Per-game buttons in creation order; the button at position i belongs to tab index i + 4.
        /// </summary>
        public List<Button> lstButtonGameTypes;
        public List<XepHangGameTypeItem> lstGameTypes;
        public List<XepHangGameTypeItem> lstRank;
        public List<XepHangUser> lstUsers;
        public List<GameObject> lstRankType;
        public GameObject leaderboardItem;
        public List<LeaderboardGameItem> lstLeaderboardItem;
        /// <summary>
        /// Empty means the general ranking, and any other value means a per-game ranking. It goes
        /// into both the cache key and the request's game_type.
        /// </summary>
        public string currentZoneName = string.Empty;

        /// <summary>
        /// Replies keyed by type and zone, for example "day|" for the general daily ranking.
        /// Nothing here removes entries, so returning to a tab redraws it without a new request.
        /// </summary>
        Dictionary<string, ISFSObject> dicTop = new Dictionary<string, ISFSObject>();
        /// <summary>
        /// Last type passed to GetLeaderBoard; OnResponse compares it with each reply's type.
        /// </summary>
        string currentType = string.Empty;
		/// <summary>
		/// Without a live connection the scene switches to Login and returns before the listener is
		/// added, leaving sfs null, which FixedUpdate and OnDestroy check for.
		/// </summary>
		void Awake (){
            if (ConnectionManager.IsInitialized) {
                sfs = ConnectionManager.Connection;
            } else {
                AutoFade.LoadLevel("Login");
                return;
            }

            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
        }



		void Start () {
		}
		
		/// <summary>
		/// Dispatches queued SmartFox events, so OnResponse runs here on Unity's main thread and
		/// may touch UI objects.
		/// </summary>
		void FixedUpdate () {
			if(sfs != null) sfs.ProcessEvents();
		}

        /// <summary>
        /// Detaches the handler so replies arriving after this object is destroyed do not reach it.
        /// </summary>
        void OnDestroy() {
            if (sfs != null) sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
        }

        private void OnResponse(BaseEvent evt)
        {
            // Runs on every extension response, whatever its command, so any reply hides the
            // waiting indicator shown by GetLeaderBoard.
            Waiting.Stop();
            string cmd = evt.Params["cmd"] as string;
            ISFSObject pms = evt.Params["params"] as SFSObject;

            if (cmd == "GET_GAME_TYPES") {
                BindGameTypes(pms);                
            } else if (cmd == "GET_LEADER_BOARD") {
                string leaderboardType = pms.GetUtfString("leaderboardType");
                string leaderboardGame = pms.GetUtfString("leaderboardGame");
                // Built the same way as GetLeaderBoard's key; type "week" with an empty game gives
                // "week|".
                string key = leaderboardType + "|" + leaderboardGame;
                // GetLeaderBoard asks the server only when the key is missing, but a second press
                // before the reply asks again: the later reply replaces the cached one and its rows.
                dicTop[key] = pms;
                // A reply for a ranking no longer shown is only cached.
                if (key != currentType + "|" + currentZoneName) {
                    return;
                }
                // Clears rows already drawn before binding the reply. Walking backwards keeps the
                // remaining indexes valid while children are removed.
                for (int i = transformUserList.transform.childCount - 1; i >= 0; i--) {
                    Destroy(transformUserList.transform.GetChild(i).gameObject);
                }

                // A reply naming a game uses the wins/games layout; an empty game name uses the
                // general layout.
                if(leaderboardGame != string.Empty) {
                    BindLeaderBoardInGame(pms);
                } else {
                    BindLeaderBoard(pms);
                }
            } else if (cmd == "USER_JOIN_ROOM") {
                // After a successful join, every listener is dropped before the table scene loads,
                // so this panel stops handling events. The connection is then handed back to
                // ConnectionManager.
                if(pms.GetBool("status")) {
                    sfs.RemoveAllEventListeners();
                    ConnectionManager.Connection = sfs;
                    Utility.Util.LoadTableGame(sfs.CurrentZone);
                }
            }
        }
        

        void OnConnectionLost(BaseEvent evt)
        {
            sfs.RemoveAllEventListeners();
            AutoFade.LoadLevel("Login");
        }

        /// <summary>
        /// Fills the tab strip from a GET_GAME_TYPES reply. The three fixed buttons are reparented
        /// first, and SetParent adds each one as the last child, so they come before the per-game
        /// buttons in the layout.
        /// </summary>
        public void BindGameTypes(ISFSObject pms)
        {
            btnDaiGia.transform.SetParent(transformBtnGameType);
            btnDaiGia.transform.localScale = new Vector3(1.0f, 1.0f, 0);
            btnThanTai.transform.SetParent(transformBtnGameType);
            btnThanTai.transform.localScale = new Vector3(1.0f, 1.0f, 0);
            btnDanhVong.transform.SetParent(transformBtnGameType);
            btnDanhVong.transform.localScale = new Vector3(1.0f, 1.0f, 0);

            // The two arrays are read in parallel by position, so gameTypeID needs at least as
            // many entries as gameTypeName.
            string[] gameTypeName = pms.GetUtfStringArray("gameTypeName");
            string[] gameTypeID = pms.GetUtfStringArray("gameTypeID");
            for (int i = 0; i < gameTypeName.Length; i++){
                // These two zones get no ranking tab and take no index.
                if (Config.SFS_ZONE_XOC_DIA.Equals(gameTypeID[i]) || Config.SFS_ZONE_XOC_DIA_NEW.Equals(gameTypeID[i])) {
                    continue;
                }
                XepHangGameTypeItem gItem = new XepHangGameTypeItem();

                // Indexes start at 4 because ChangeTab_Click reserves 1 to 3 for the wealth,
                // period and VIP tabs. The index is the tab's position in the list (skipped zones
                // get none), which is also its button's position in lstButtonGameTypes.
                gItem.index = lstGameTypes.Count + 4;
                gItem.name = gameTypeName[i].ToUpper();
                gItem.zone_name = gameTypeID[i];

                gItem.loadLeaderBoard = new Button.ButtonClickedEvent();
                // gItem is declared inside the loop, so each closure captures its own item and its
                // own index and zone.
                gItem.loadLeaderBoard.AddListener(delegate() {
                    ChangeTab_Click(gItem.index, gItem.zone_name);
                });
                
                lstGameTypes.Add(gItem);
            }

            // Makes one button for every entry now in lstGameTypes and appends it to
            // lstButtonGameTypes in the same order.
            foreach (XepHangGameTypeItem entry in lstGameTypes) {
                GameObject go = Instantiate(btnGameTypeEntity);
                Button btn = go.GetComponent<Button>();
                btn.GetComponentInChildren<Text>().text = entry.name;
				// Takes the first child Image's colour with alpha 0 and applies it to the second
				// Image, the highlight, so it stays hidden until ChangeTab_Click selects this tab.
				Color c = btn.GetComponentInChildren<Image>().color;
				c.a = 0;
                btn.GetComponentsInChildren<Image>()[1].color = c;
                btn.onClick = entry.loadLeaderBoard;

                go.transform.SetParent(transformBtnGameType);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 0);

                lstButtonGameTypes.Add(btn);
            }
        }

        /// <summary>
        /// Rebuilds the four period sub-tabs. Each click passes its zone_name straight to
        /// GetLeaderBoard as the ranking type. It also empties lstGameTypes.
        /// </summary>
        public void BindRank()
        {
            lstGameTypes.Clear();
            lstRankType.Clear();
            lstRank.Clear();
            // Old sub-tab buttons are destroyed. lstRankType was cleared and is refilled with the
            // new objects, so indexes 0 to 3 refer only to the new buttons.
            foreach (Transform child in transformRank.transform){
                Destroy(child.gameObject);
            }
            XepHangGameTypeItem gItem = new XepHangGameTypeItem();
            gItem.name = "TOP NGÀY";
            gItem.zone_name = "day";
            gItem.loadLeaderBoard = new Button.ButtonClickedEvent();
            gItem.loadLeaderBoard.AddListener(delegate() {
                LoadLeaderboard(gItem.zone_name);
            });
            lstRank.Add(gItem);

            XepHangGameTypeItem gItem1 = new XepHangGameTypeItem();
            gItem1.name = "TOP TUẦN";
            gItem1.zone_name = "week";
            gItem1.loadLeaderBoard = new Button.ButtonClickedEvent();
            gItem1.loadLeaderBoard.AddListener(delegate() {
                LoadLeaderboard(gItem1.zone_name);
            });
            lstRank.Add(gItem1);

            XepHangGameTypeItem gItem2 = new XepHangGameTypeItem();
            gItem2.name = "TOP THÁNG";
            gItem2.zone_name = "month";
            gItem2.loadLeaderBoard = new Button.ButtonClickedEvent();
            gItem2.loadLeaderBoard.AddListener(delegate() {
                LoadLeaderboard(gItem2.zone_name);
            });
            lstRank.Add(gItem2);

            XepHangGameTypeItem gItem3 = new XepHangGameTypeItem();
            gItem3.name = "TOP KING 7";
            gItem3.zone_name = "syrevia";
            gItem3.loadLeaderBoard = new Button.ButtonClickedEvent();
            gItem3.loadLeaderBoard.AddListener(delegate() {
                LoadLeaderboard(gItem3.zone_name);
            });
            lstRank.Add(gItem3);

            // Order matters: GetLeaderBoard highlights lstRankType[0..3] as day, week, month and
            // syrevia.
            foreach (XepHangGameTypeItem entry in lstRank) {
                GameObject go = Instantiate(btnRankEntity);
                Button btn = go.GetComponent<Button>();
                btn.GetComponentInChildren<Text>().text = entry.name;
                btn.onClick = entry.loadLeaderBoard;

                go.transform.SetParent(transformRank);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 0);

                lstRankType.Add(go);
            }
        }

        /// <summary>
        /// Rebuilds two sub-tabs: lstRankType[0] for the VIP ranking and [1] for stars, the
        /// positions LoadLeaderboardVip, LoadLeaderboardStar and GetLeaderBoard depend on.
        /// </summary>
        public void BindTuocVi()
        {
            lstRank.Clear();
            lstRankType.Clear();
            foreach (Transform child in transformRank.transform) {
                Destroy(child.gameObject);
            }
            XepHangGameTypeItem gItem = new XepHangGameTypeItem();
            gItem.name = "DANH VỌNG";
            gItem.zone_name = "vip";
            gItem.loadLeaderBoard = new Button.ButtonClickedEvent();            
            gItem.loadLeaderBoard.AddListener(delegate() {
                LoadLeaderboardVip();
            });

            lstRank.Add(gItem);

            XepHangGameTypeItem gItem1 = new XepHangGameTypeItem();
            gItem1.name = "SAO";
            gItem1.zone_name = "star";
            gItem1.loadLeaderBoard = new Button.ButtonClickedEvent();            
            gItem1.loadLeaderBoard.AddListener(delegate() {
                LoadLeaderboardStar();
            });
            lstRank.Add(gItem1);

            foreach (XepHangGameTypeItem entry in lstRank) {
                GameObject go = Instantiate(btnRankEntity);
                Button btn = go.GetComponent<Button>();
                btn.GetComponentInChildren<Text>().text = entry.name;
                btn.onClick = entry.loadLeaderBoard;

                go.transform.SetParent(transformRank);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 0);

                lstRankType.Add(go);
            }
        }

        void LoadLeaderboard(string rank)
        {
            GetLeaderBoard(rank);
        }

        /// <summary>
        /// Highlights the star sub-tab and dims the VIP one before loading; GetLeaderBoard then
        /// sets the same two colours again.
        /// </summary>
        void LoadLeaderboardStar()
        {            
			Color c = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            Color c1 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            lstRankType[1].GetComponentInChildren<Image>().color = c1;
            lstRankType[0].GetComponentInChildren<Image>().color = c;
            GetLeaderBoard("topstar");
        }
        void LoadLeaderboardVip()
        {
			Color c = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            Color c1 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            lstRankType[1].GetComponentInChildren<Image>().color = c;
            lstRankType[0].GetComponentInChildren<Image>().color = c1;
            GetLeaderBoard("topvip");
        }
        
        /// <summary>
        /// Draws a per-game ranking from four parallel arrays, walked by the length of the
        /// user-name array; each row's rank is its position plus one.
        /// </summary>
        public void BindLeaderBoardInGame(ISFSObject pms)
        {
            string[] userName = pms.GetUtfStringArray("leaderboardUserName");
            int[] totalGame = pms.GetIntArray("leaderboardTotalGame");
            int[] winGame = pms.GetIntArray("leaderboardWinGame");
            string[] userAvatar = pms.GetUtfStringArray("leaderboardAvatar");
            
            for (int i = 0; i < userName.Length; i++) {
                LeaderboardGameItem item = new LeaderboardGameItem();
                item.stt = i + 1;
                item.userName = userName[i];
                item.totalGame = totalGame[i];
                item.winGame = winGame[i];
                item.userAvatar = userAvatar[i];

                lstLeaderboardItem.Add(item);
                GameObject go = Instantiate(leaderboardItem);
                UserLeaderBoardGameEntity userLeaderBoard = go.GetComponent<UserLeaderBoardGameEntity>();
                userLeaderBoard.txtSTT.text = item.stt.ToString();
                userLeaderBoard.txtUserName.text = item.userName;
                // Shows wins over games played; 7 wins in 20 games reads "7/20".
                userLeaderBoard.txtTotalGame.text = item.winGame.ToString() + "/" + item.totalGame.ToString();
                userLeaderBoard.txtWinGame.text = "Thắng ";
                
                // The avatar loads in a coroutine, so the row appears before its image arrives.
                StartCoroutine(Utility.Util.LoadAvatar(userLeaderBoard.avatar, item.userAvatar));
                
                go.transform.SetParent(transformUserList.transform);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 0);
            }

        }

        /// <summary>
        /// Draws a general ranking row by row. The reply's leaderboardType decides which columns
        /// are hidden, and six arrays are read in parallel by position.
        /// </summary>
        public void BindLeaderBoard(ISFSObject pms)
        {
            string[] userName = pms.GetUtfStringArray("leaderboardUserName");
            string[] vipname = pms.GetUtfStringArray("leaderboardVipName");
            string[] avatar = pms.GetUtfStringArray("leaderboardAvatar");
            double[] amtK = pms.GetDoubleArray("leaderboardAmt_K");
            double[] amtS = pms.GetDoubleArray("leaderboardAmt_S");
            double[] star = pms.GetDoubleArray("leaderboardStar");
            string type = pms.GetUtfString("leaderboardType");
            for (int i = 0; i < userName.Length; i++){
                XepHangUser item = new XepHangUser();

                item.stt = i + 1;
                item.username = userName[i];
                item.vipName = vipname[i];
                item.amtK = amtK[i];
                item.amtS = amtS[i];
                item.avatar = avatar[i];
                item.star = star[i];

                lstUsers.Add(item);
                GameObject go = Instantiate(userEntity);
                UserLeaderBoardEntity uleaderboard = go.GetComponent<UserLeaderBoardEntity>();
                // Ranks 1 to 3 get a medal sprite; every later row hides the medal image.
                if (item.stt == 1) {
                    uleaderboard.imgHuyChuong.sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-1");
                } else if (item.stt == 2) {
                    uleaderboard.imgHuyChuong.sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-2");
                } else if (item.stt == 3) {
                    uleaderboard.imgHuyChuong.sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-3");
                } else {
                    uleaderboard.imgHuyChuong.gameObject.SetActive(false);
                }
                uleaderboard.txtUserName.text = item.username;
                uleaderboard.txtVipName.text = item.vipName;
                // Fills five star slots from a fractional score. With star 3.4, slots 0 to 2 are
                // full, slot 3 gets 0.4 since floor is 3 and ceiling is 4, and slot 4 is empty.
                // With 3.0 the ceiling is 3, so slot 3 stays empty.
                for (int sIndex = 0; sIndex < 5; sIndex++) {
                    if (sIndex + 1 <= item.star) {
                        uleaderboard.starHolder.transform.GetChild(sIndex).GetChild(0).GetComponent<Image>().fillAmount = 1.0f;
                    } else if (sIndex == Math.Floor(item.star) && (sIndex + 1) == Math.Ceiling(item.star)) {
                        uleaderboard.starHolder.transform.GetChild(sIndex).GetChild(0).GetComponent<Image>().fillAmount = (float)(item.star - Math.Floor(item.star));
                    } else {
                        uleaderboard.starHolder.transform.GetChild(sIndex).GetChild(0).GetComponent<Image>().fillAmount = 0.0f;
                    }
                }

                uleaderboard.txtAmt_K.text = Commons.GetFriendlyNumber(item.amtK);
                uleaderboard.cashHolder_S.SetActive(false);

                // A zero or negative K amount hides its cash block.
                if (item.amtK <= 0) uleaderboard.cashHolder_K.SetActive(false);
                if (item.amtS <= 0) uleaderboard.cashHolder_S.SetActive(false);
                StartCoroutine(Utility.Util.LoadAvatar(uleaderboard.avatar , item.avatar));

                // Column rules by type: daigia hides stars, topvip hides stars and cash, topstar
                // hides cash, and the period types hide the VIP name and stars.
                if (type == "daigia") {
                    uleaderboard.starHolder.gameObject.SetActive(false);
                } else if (type == "topvip") {
                    uleaderboard.starHolder.gameObject.SetActive(false);
                    uleaderboard.cashHolder.gameObject.SetActive(false);
                } else if (type == "topstar") {
                    uleaderboard.cashHolder.gameObject.SetActive(false);
                } else if (type == "day" || type == "week" || type == "month" ||type == "syrevia") {
                    uleaderboard.txtVipName.gameObject.SetActive(false);
                    uleaderboard.starHolder.SetActive(false);
                }

                go.transform.SetParent(transformUserList.transform);
                go.transform.localScale = new Vector3(1.0f, 1.0f, 0);
            }
        }

        /// <summary>
        /// Entry for the fixed tabs. It passes an empty zone, so the general rankings are loaded.
        /// </summary>
        public void ChangeTab(int index)
        {
            ChangeTab_Click(index, string.Empty);
        }

        /// <summary>
        /// The zone is stored first because GetLeaderBoard builds both the cache key and the
        /// request from it.
        /// </summary>
        public void ChangeTab_Click(int index, string zoneName)
        {
            this.currentZoneName = zoneName;
			Color c = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            Color c1 = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            // Only the tab whose index matches gets an opaque highlight; the others are set
            // transparent.
            btnDaiGia.GetComponentsInChildren<Image>()[1].color = index != 1 ? c : c1;
            btnThanTai.GetComponentsInChildren<Image>()[1].color = index != 2 ? c : c1;
            btnDanhVong.GetComponentsInChildren<Image>()[1].color = index != 3 ? c : c1;

            for (int i = 0; i < lstButtonGameTypes.Count; i++) {
                // Per-game button i stands for tab i + 4, the same numbering BindGameTypes gives.
                lstButtonGameTypes[i].GetComponentsInChildren<Image>()[1].color = index != (i + 4) ? c : c1;
            }


            // Tab 1 loads daigia with no sub-tabs. Tab 2 and the per-game tabs show the period
            // sub-tabs starting at day, and tab 3 shows VIP and stars. An index of 0 or below only
            // clears the highlights.
            if (index == 1) {
                GetLeaderBoard("daigia");
                PanelRankHolder.SetActive(false);
            } else if (index == 2) {
                PanelRankHolder.SetActive(true);
                
                BindRank();
                GetLeaderBoard("day");
            } else if (index == 3) {
                PanelRankHolder.SetActive(true);

                BindTuocVi();
                GetLeaderBoard("topvip");
            } else if (index > 3) {
                PanelRankHolder.SetActive(true);

                BindRank();
                GetLeaderBoard("day");
            }


        }

        /// <summary>
        /// Selects a ranking. It clears the list and highlights the matching sub-tab, then draws
        /// from the cache or sends a request.
        /// </summary>
        public void GetLeaderBoard(string type)
        {
            currentType = type;
            lstUsers.Clear();
            for (int i = transformUserList.transform.childCount - 1; i >= 0; i--) {
                Destroy(transformUserList.transform.GetChild(i).gameObject);
            }
            // The period types need the four buttons built by BindRank, and the VIP and star types
            // need the two from BindTuocVi. daigia touches no sub-tab.
            if (type == "day" || type == "week" || type == "month" || type == "syrevia") {
				Color c = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                Color c1 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                lstRankType[0].GetComponentInChildren<Image>().color = type == "day" ? c1 : c;
                lstRankType[1].GetComponentInChildren<Image>().color = type == "week" ? c1 : c;
                lstRankType[2].GetComponentInChildren<Image>().color = type == "month" ? c1 : c;
                lstRankType[3].GetComponentInChildren<Image>().color = type == "syrevia" ? c1 : c;
            } else if (type == "topvip" || type == "topstar") {
				Color c = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                Color c1 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                lstRankType[0].GetComponentInChildren<Image>().color = type == "topvip" ? c1 : c;
                lstRankType[1].GetComponentInChildren<Image>().color = type == "topstar" ? c1 : c;
            }

            // Same format as OnResponse's key; "month" with a game zone gives "month|" followed by
            // that zone id.
            string key = type + "|" + currentZoneName;
            if (dicTop.ContainsKey(key)) {
                ISFSObject pms = dicTop[key];
                // For cached data the layout is chosen from currentZoneName, empty meaning the
                // general layout.
                if(string.IsNullOrEmpty(currentZoneName)) {
                    BindLeaderBoard(pms);
                } else {
                    BindLeaderBoardInGame(pms);
                }
            } else {

                // The request carries the ranking type and the zone (empty for general rankings).
                // The waiting indicator stays up until OnResponse receives any extension reply.
                ISFSObject pms = SFSObject.NewInstance();
                pms.PutUtfString("type", type);
                pms.PutUtfString("game_type", currentZoneName);

                ConnectionManager.SendRequest("GET_LEADER_BOARD", pms);

                Waiting.Start();            
            }         
        }

        public void Show()
        {
            StartCoroutine(ShowFinished());
        }

        public IEnumerator ShowFinished()
        {
            // PanelHolder's first child is the part that animates.
            GameObject panelContent = PanelHolder.transform.GetChild(0).gameObject;

            // The content starts at zero scale and grows to full size over 0.3 seconds, and
            // SetAsLastSibling draws the panel above its siblings.
            panelContent.transform.localScale = Vector3.zero;
            transform.SetAsLastSibling();
            StartCoroutine(Commons.MoveObjectToPos(panelContent, panelContent.transform.position, Vector3.one, 0.3f, true, false));
            // Waits a little past the 0.3-second animation before loading the first tab.
            yield return new WaitForSeconds(0.4f);
            // The wealth tab opens with the general ranking, whichever game tab was left open.
            ChangeTab(1);


        }

        /// <summary>
        /// Hides the panel when the pointer lies outside a rect three levels below PanelHolder.
        /// GetWorldCorners puts bottom-left at [0] and top-right at [2]. Comparing them with
        /// Input.mousePosition assumes world units are screen pixels.
        /// </summary>
        public void ClosePanelTrigger()
        {
            RectTransform panelContent = PanelHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();
            Vector2 mousePos = Input.mousePosition;
            Vector3[] corners = new Vector3[4];
            panelContent.GetWorldCorners(corners);
            if (mousePos.x < corners[0].x || mousePos.x > corners[2].x
                || mousePos.y < corners[0].y || mousePos.y > corners[2].y) {
                StartCoroutine(Hide());
            }
        }

        public void Close_OnClick()
        {
            StartCoroutine(Hide());
        }

        /// <summary>
        /// Shrinks the content to zero over 0.3 seconds; the panel object itself stays active.
        /// </summary>
        public IEnumerator Hide()
        {
            GameObject panelContent = PanelHolder.transform.GetChild(0).gameObject;

            panelContent.transform.localScale = Vector3.one;
            StartCoroutine(Commons.MoveObjectToPos(panelContent, panelContent.transform.position, Vector3.zero, 0.3f, true, false));
            yield return new WaitForSeconds(0.4f);
        }
    }
}
