/*
 * Runs the client side of a Sâm card table over a SmartFox connection. Server responses become
 * seats, counters, card sprites and button states, and the local player's plays, passes and
 * declarations go back as extension requests. GAME_STATE snapshots and SYREVIA_MESSAGE notices are
 * applied as they arrive. Every other command waits in eventList until the first snapshot has
 * loaded, and DoQueueCommand then applies them in arrival order. Cards are 52 pooled objects: the
 * card with id 9 to 60 is found at _cards[id - 9], and its rank value is the id divided by 4 and
 * rounded up, from 3 to 15, where 15 stands for a 2. Seats are rotated so the local player is
 * always drawn at _players[0], and Update runs the turn timer, which plays, passes or declines on
 * the player's behalf when it expires.
 */
using Syrevia.Utility;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Syrevia.SamLoc
{
    /// <summary>
    /// Awake reads _players and _deck at once, so these inspector fields must be assigned in the
    /// scene. The AudioSource on this same object becomes the table's music source.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        //Button
        public GameObject _btnReady;
        /// <summary>
        /// _btnSam and _btnKhongSam appear during the declaration phase and are hidden once the
        /// local seat has answered or the hand ends. _btnDanhBai, _btnBoChon and _btnBoLuot are the
        /// play, selection and pass controls managed on the local turn; _btnBoChon is shown
        /// whenever some card is selected.
        /// </summary>
        public GameObject _btnSam;
        public GameObject _btnKhongSam;
        public GameObject _btnDanhBai;
        public GameObject _btnBoChon;
        public GameObject _btnBoLuot;
        
        //Text
        public Text _txtTableName;
        public Text _txtWaitPlayer; // notice that we need more players to start game
        
        //Chat manager
        public ChatManager _chatManager;

        //Các đối tượng trên GameObject
        public GameObject _deck;
        /// <summary>
        /// The card with id c is drawn by _cards[c - 9]. An inactive object is a card that is not
        /// currently on screen, so hiding and showing cards never creates or destroys objects.
        /// </summary>
        public GameObject[] _cards;

        //Hieu ung player chat
        public Animator _animator;
        /// <summary>
        /// The children are matched to seat indexes: child k plays the emote for _players[k].
        /// </summary>
        public GameObject _playerChatAnim;

        //Music
        public AudioSource mainAudioSource;

        //Online Gift
        public OnlineGift onlineGift;

        public GameObject DisableOnReview;

        /// <summary>
        /// These are the seat views. SetPlayerIndex maps the local seat number to index 0 and
        /// places every other seat by its offset from it. GetPlayerIndex searches this array by
        /// seat number or by user name and returns -1 when nothing matches.
        /// </summary>
        public Player[] _players;
        //Game state
        public GameState _gameState;

        //Số người chơi
        public int _totalPlayer;
        /// <summary>
        /// Seat numbers 1 to _totalPlayer are dealt into the current hand. _totalWaiter counts
        /// seated users numbered above that range, who wait for the next hand. LoadCurrentGame
        /// wraps seat numbers over the sum of the two.
        /// </summary>
        public int _totalWaiter;
        
        /// <summary>
        /// This is the local user's seat number as sent by the server. Every seat index is computed
        /// relative to it, so it must be set before SetPlayerIndex runs.
        /// </summary>
        public int _noPlayer;
        /// <summary>
        /// This is the full turn length from the snapshot. It is passed to Commons.TimerCountDown
        /// together with _timeRemain to scale each seat's progress timer.
        /// </summary>
        public int _timeWaiting;
        /// <summary>
        /// Seconds left in the current turn or declaration, counted down in Update. Once the expiry
        /// action has fired, it is parked at -1 so that the action runs only once per countdown.
        /// </summary>
        public float _timeRemain;
        /// <summary>
        /// The seat number whose turn it is during play. The local turn is detected by comparing it
        /// with _noPlayer.
        /// </summary>
        public int _curNoPlayer;

        /// <summary>
        /// Counts passes since the table was last cleared. _cardThrowList, declared below, holds
        /// the throws on the table oldest first; its last entry is the throw that must be beaten,
        /// and an empty list means the next player leads. When passes reach _totalPlayer - 1,
        /// PlayerBoLuot empties both.
        /// </summary>
        private int _totalBoLuot;

        //Luật bỏ lượt
        private List<List<int>> _cardThrowList;

        //Dọn bàn
        public bool _isBoardClear;

        /// <summary>
        /// Toggled through the leave dialog while a hand is running. GameWaitPlayer and GameWaiting
        /// check it and leave the room instead of preparing the next hand.
        /// </summary>
        private bool regLeave;

        /// <summary>
        /// The connection shared through ConnectionManager. It stays null when Awake returns early,
        /// which is why FixedUpdate tests it before use.
        /// </summary>
        private SmartFox sfs;

        /// <summary>
        /// Read once from the room variable and copied into every seat view.
        /// </summary>
        private string currencyCode;

        /// <summary>
        /// Stays false until LoadCurrentGame has applied a snapshot. DoQueueCommand holds every
        /// queued command until then.
        /// </summary>
        private bool isLoadGameDone;

        /// <summary>
        /// The coroutine of the command that DoQueueCommand started last. It is awaited before the
        /// next command starts.
        /// </summary>
        private Coroutine eventProcess;
        //Event command
        private List<QueueEvent> eventList;//list queue event command

        //Yêu cầu xác nhận
        public ModalPanel modalPanel;

        /// <summary>
        /// Set by CanThrow when it refuses a play only because the cards left in hand would all be
        /// 2s. It is cleared at the start of every CanThrow call, so it must be read right after
        /// that call.
        /// </summary>
        public bool chanThoi2;

        /// <summary>
        /// Wires the scene to the live connection. Listeners and the command queue are created
        /// before PlayerEnterRoom sends its request, and the card pool exists before any handler
        /// indexes _cards.
        /// </summary>
        private void Awake()
        {
            // Keeps Update and FixedUpdate running while the application is not focused, so the
            // turn timer and event processing continue.
            Application.runInBackground = true;
            isLoadGameDone = false;

            // The waiting popup stays up until ResponseReceived stops it on the first extension
            // response.
            Waiting.Start();

            // Nothing else can be set up without an initialized connection. In that case the scene
            // switches to Login and the rest of Awake is skipped, leaving sfs null.
            if (Scripts.Network.ConnectionManager.IsInitialized)
            {
                sfs = Scripts.Network.ConnectionManager.Connection;
            }
            else
            {
                AutoFade.LoadLevel("Login");
                return;
            }

            
            // These handlers run when FixedUpdate calls ProcessEvents. They all use the fields set
            // up in the rest of Awake.
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
            sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
            sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
            sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

            // The queue must exist before any EXTENSION_RESPONSE is dispatched, because
            // ResponseReceived appends to it.
            eventList = new List<QueueEvent>();
            StartCoroutine(DoQueueCommand());

            // The room's currency code is copied into every seat view.
            currencyCode = sfs.LastJoinedRoom.GetVariable("currencyCode").GetStringValue();
            for (int i = 0; i < _players.Length; i++)
            {
                _players[i].CurrencyCode = currencyCode;
            }
            // Tells the in-game user info panel which zone this table belongs to, using the Sâm
            // zone constant.
            GetUserInfoInGame getUserInfoInGame = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
            getUserInfoInGame.GameName = Config.SFS_ZONE_SAM_LOC;

            //Background music
            mainAudioSource = GetComponent<AudioSource>();
            // The settings dialog is given a list that holds only this table's music source.
            List<AudioSource> list = new List<AudioSource>();
            list.Add(mainAudioSource);
            SettingDialog.audioSourceList = list;


            //Clone Card prefabs
            _cards = new GameObject[52];
            // Card i gets id i + 9 and sorting order i. Ids 9 to 60 give rank values from 3 to 15:
            // id 9 has value 3, ids 53 to 56 have value 14, and ids 57 to 60 have value 15, the
            // 2s. Every card starts hidden under _deck.
            for (int i = 0; i < 52; i++)
            {
                _cards[i] = (GameObject)Instantiate(Resources.Load("Prefaps/SamLoc/Card"));
                _cards[i].name = "card " + (i + 1);
                _cards[i].transform.SetParent(_deck.transform);
                _cards[i].transform.position = new Vector3(0, 0);
                _cards[i].transform.localScale = new Vector3(0.4f, 0.4f, 1);
                Card card = _cards[i].GetComponent<Card>();
                card.cardNumber = i + 9;
                card.orderInLayer = i;
                _cards[i].SetActive(false);
            }

            // _cardThrowList must exist before the first snapshot, because LoadCurrentGame clears
            // it.
            _cardThrowList = new List<List<int>>();
            // The shared modal is configured once for this scene's overlay canvas.
            modalPanel = ModalPanel.Instance();
            modalPanel.Opacity = 0.2f;
            modalPanel.isCanvasOverlay = true;
            //Player enter room
            PlayerEnterRoom();

            if (GameUserData.IsAppReviewFinished() == false)
            {
                DisableOnReview.SetActive(false);
            }

            //Hide Menu on right top
            HUDCanvas.Hide();
        }

        /// <summary>
        /// Runs the shared countdown during the declaration and play states only. It sends the
        /// automatic action when the countdown expires and redraws the timers each frame.
        /// </summary>
        private void Update()
        {
            //Đang chơi hoặc đang vào chơi
            if (_gameState == GameState.DANG_CHOI || _gameState == GameState.CHO_BAO_SAM)
            {
                //Đếm ngược
                _timeRemain = _timeRemain - Time.deltaTime;
                // Crossing zero lands the value on exactly 0 once. The block below then fires and
                // parks it at -1, outside this window, so the expiry action runs once. A single
                // frame that carries the value from above 0 straight to -1 or lower skips the
                // clamp and fires nothing.
                if (_timeRemain <= 0 && _timeRemain > -1)
                {
                    _timeRemain = 0;
                }

                //Auto play
                if (_timeRemain == 0)
                {
                    _timeRemain = -1;
                    // A play or pass on this seat's turn; the declaration has no turn, every seat
                    // in the hand that has not declared says "Không Sâm".
                    if (_noPlayer == _curNoPlayer || _gameState == GameState.CHO_BAO_SAM)
                    {
                        //Đang chơi
                        if (_gameState == GameState.DANG_CHOI)
                        {
                            // An empty table means the local player leads and may not pass, so the
                            // lowest allowed card is sent; otherwise the turn is passed. The board
                            // itself changes only when the server's PLAYER_DANH_BAI or
                            // PLAYER_BO_LUOT command is processed.
                            if (_cardThrowList.Count == 0)
                            {
                                //Đánh nhỏ nhất nếu hết lượt
                                PlayerAutoDanhBai();
                            }
                            else
                            {
                                //Bỏ lượt
                                PlayerAutoBoLuot();
                            }
                        }
                        //Chờ báo sâm | Từ chối sâm
                        else if (_players[0].IsConfirm == false && _noPlayer <= _totalPlayer)
                        {
                            // The decline is sent only for a seat dealt into the hand whose answer
                            // is still open. Waiters and seats that already answered send nothing.
                            PlayerAutoKhongSam();
                        }
                    }
                }

                //Đếm ngược đồng hồ
                if (_gameState == GameState.DANG_CHOI)
                {
                    // During play, only the seat whose turn it is shows a running timer.
                    int curPlayerIndex = GetPlayerIndex(_curNoPlayer);
                    Commons.TimerCountDown(_players[curPlayerIndex].progressTimer, _timeWaiting, _timeRemain);
                }
                else
                {
                    // During the declaration, every seat numbered 1 to _totalPlayer that has not
                    // answered shows the same shared countdown.
                    for (int i = 0; i < _totalPlayer; i++)
                    {
                        int index = GetPlayerIndex(i + 1);
                        if(_players[index].IsConfirm == false)
                        {
                            Commons.TimerCountDown(_players[index].progressTimer, _timeWaiting, _timeRemain);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Dispatches the connection's queued events at the fixed-step rate. sfs is null when Awake
        /// returned early to Login.
        /// </summary>
        private void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }

        #region Client command
        /**
         * Sever respone, starts with languane
         * Nhận gói tin từ Server
         * */
        private void ResponseReceived(BaseEvent evt)
        {
            // Any extension response closes the waiting popup, including one that reports a
            // failure.
            Waiting.Stop();

            string cmd = (string)evt.Params["cmd"];
            SFSObject pars = (SFSObject)evt.Params["params"];
            
            //Nếu bên server trả lỗi
            if (pars.GetBool("status") == false)
            {
                // A response with status false is dropped silently, so neither the queue nor the
                // table changes.
                return;
            }

            // Server notices are shown at once, even before the first snapshot has been applied.
            if (cmd == "SYREVIA_MESSAGE")
            {
                string title = pars.GetUtfString("title");
                string message = pars.GetUtfString("message");
                modalPanel.Show(message, title);
                return;
            }
            //cap nhat trang thai game
            else if (cmd == "GAME_STATE")
            {
                // Snapshots bypass the queue because they are what sets isLoadGameDone; queuing
                // them would hold the queue shut. A snapshot arriving later is applied ahead of
                // any commands still waiting.
                LoadCurrentGame(pars);
            }
            else
            {
                // Every other command is queued and later applied in arrival order by
                // DoQueueCommand.
                eventList.Add(new QueueEvent(cmd, pars));
            }
        }

        private void OnConnectionLost(BaseEvent evt)
        {
            // Listeners are removed before leaving, so no handler of this manager runs after the
            // scene changes.
            reset();
            SceneManager.LoadScene("Login");
        }

        private void OnConnectionResume(BaseEvent evt)
        {
            // After the link resumes, the table is resynchronised by requesting a fresh GAME_STATE
            // snapshot rather than by replaying individual events.
            sfs.Send(new ExtensionRequest("GAME_STATE", new SFSObject(), sfs.LastJoinedRoom));
        }

        private void OnConnectionRetry(BaseEvent evt)
        {
            //Display waiting popup
            Waiting.Start();
        }

        private void OnPublicMessage(BaseEvent evt)
        {
            User sender = (User)evt.Params["sender"];
            string message = (string)evt.Params["message"];
            ISFSObject data = (SFSObject)evt.Params["data"];
            bool isIcon = data.GetBool("isIcon");

            // A sender who is not seated at this table gets index -1, and the text is shown as a
            // table-wide notice.
            int index = GetPlayerIndex(sender.Name);

            //server's public message
            if (index < 0)
            {
                PublicMessage(message);
            }
            else
            {
                if (isIcon)
                {
                    // For an emote, the message text is the Animator trigger name. The emote
                    // object for seat k is the k-th child, and it is moved onto that seat's avatar
                    // before the trigger fires.
                    _playerChatAnim.transform.GetChild(index).position = Commons.CenterPosOfRectTransform(_players[index].imgAvatar.GetComponent<RectTransform>());
                    _playerChatAnim.transform.GetChild(index).GetComponent<Animator>().SetTrigger(message);
                }
                else
                {
                    // Ordinary chat appears as a bubble on the sender's seat for two seconds.
                    StartCoroutine(Commons.ShowChat(message, _players[index].gameObject, 2.0f));
                }
            }
        }

        private void OnUserEnterRoom(BaseEvent evt)
        {
            User user = (User)evt.Params["user"];

            // The search starts at 1 because index 0 is the local player. It stops at a seat
            // already showing this user, or at the first inactive seat, which then receives the
            // newcomer.
            for (int i = 1; i < _players.Length; i++)
            {
                if (_players[i].UserName == user.Name)
                {
                    break;
                }
                else if (!_players[i].IsActive())
                {
                    _players[i].SetActive(true);
                    // The newcomer gets the lowest seat number above _totalPlayer that no seat
                    // holds, so they wait outside the current hand. For example, with _totalPlayer
                    // 3 and seat 4 already taken, the newcomer gets seat 5.
                    int index = _totalPlayer + 1;
                    while (GetPlayerIndex(index) != -1)
                    {
                        index++;
                    }
                    _players[i].SetPlayerInfo(user, false);
                    _players[i].SetPlayerExtraInfo(index, false, false, false);
                    _totalWaiter++;
                    break;
                }
            }

            // A newcomer is not ready: the owner's Start is re-evaluated as on a leave.
            if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
            {
                _btnReady.GetComponent<Button>().interactable = canStart();
            }
        }

        private void OnUserExitRoom(BaseEvent evt)
        {
            User leaveUser = (User)evt.Params["user"];
            if (leaveUser != sfs.MySelf)
            {
                // The first four seat views are searched by user name.
                for (int i = 0; i < 4; i++)
                {
                    if (_players[i].UserName == leaveUser.Name)
                    {
                        if (_gameState == GameState.DANG_CHOI || _gameState == GameState.CHO_BAO_SAM)
                        {
                            // A player dealt into a running hand keeps their seat view and the
                            // counters stay as they are. The method returns here, so the owner's
                            // start button is not refreshed on this path.
                            if (_players[i].NoPlayer <= _totalPlayer)
                            {
                                return;
                            }
                        }
                        // Any other leaver counts as a waiter: the waiter count drops and the seat
                        // view is cleared.
                        _totalWaiter--;
                        _players[i].Leave();
                    }
                }
                //nếu il à chủ phòng
                if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue() == true)
                {
                    // The owner's button is relabelled to start, and it is enabled only when
                    // canStart finds every other seated user ready.
                    _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                    _btnReady.GetComponent<Button>().interactable = canStart();
                }
                //kiểm tra xem có thể bắt đầu để có thể kích hoạt lên button bắt đầu
                //cho phép chủ phòng kích đặt bắt đầu game
            }
            else
            {
                //Bị kich
                //Thông báo người chơi bị kích và tự động chuyển màn
                StartCoroutine(ForceLeaveRoom());
            }
        }

        private void reset()
        {
            // Removes every listener on the shared connection, not only this manager's. It is
            // called before each scene change away from the table.
            sfs.RemoveAllEventListeners();
        }

        #endregion

        #region Do command
        //DoCommand from server and call particular method
        // cmd : command from server
        // parse : SFSObject params
        private IEnumerator DoQueueCommand()
        {
            // Polls every frame. Commands wait until isLoadGameDone is true, so none is applied to
            // a table that has not yet been built from a snapshot.
            while (true)
            {
                if (eventList.Count > 0 && isLoadGameDone)
                {
                    if (eventProcess != null)
                    {
                        // Waiting for the previous command's coroutine keeps commands in order.
                        // DoCommand runs its handler as soon as it starts and then yields once, so
                        // each command takes at least one frame.
                        yield return eventProcess;
                    }
                    // StartCoroutine runs DoCommand up to its first yield before returning, so the
                    // handler has already run when the entry is removed from the queue.
                    eventProcess = StartCoroutine(DoCommand(eventList[0].Command, eventList[0].Params));
                    eventList.RemoveAt(0);
                }
                yield return null;
            }
        }
        private IEnumerator DoCommand(string cmd, SFSObject pars)
        {
            // Dispatches one command by name, and names not listed are ignored. Every handler runs
            // synchronously except PLAYER_EARN_EXP. Its coroutine is started but not awaited, so
            // its delayed effects can overlap later commands.
            switch (cmd)
            {
                //player events
                case "PLAYER_BAO_SAM":
                    PlayerBaoSam(pars);
                    break;
                case "PLAYER_KHONG_SAM":
                    PlayerKhongSam(pars);
                    break;
                case "PLAYER_DANH_BAI":
                    PlayerDanhBai(pars);
                    break;
                case "PLAYER_BO_LUOT":
                    PlayerBoLuot(pars);
                    break;
                case "PLAYER_BAO_1":
                    PlayerBao1(pars);
                    break;
                
                //game events
                case "GAME_WAIT_PLAYER":
                    GameWaitPlayer();
                    break;
                case "GAME_WAITING":
                    GameWaiting(pars);
                    break;
                case "GAME_START":
                    GameStart(pars);
                    break;
                case "GAME_PLAYING":
                    GamePlaying(pars);
                    break;
                case "GAME_FINISH":
                    GameFinished(pars);
                    break;
                //player
                case "PLAYER_READY":
                    PlayerReady(pars);
                    break;
                case "PLAYER_EARN_EXP":
                    StartCoroutine(PlayerEarnExp(pars));
                    break;
                case "PLAYER_CHANGE_CASH":
                    PlayerChangeCash(pars);
                    break;
                case "ONLINE_GIFT_START":
                    OnlineGiftStart(pars);
                    break;

                //Friend
                case "PLAYER_CHANGE_STATE":
                    // Friend notifications go to the static UserFriends store and change nothing
                    // on the table.
                    UserFriends.UpdateFriendState(pars.GetUtfString("userId"), pars.GetInt("state"));
                    break;
                //---- Friend
                case "FRIEND_REQUEST_NOTIFY":
                    UserFriends.AddFriendRequest(pars.GetUtfString("userId"), 
                                                 pars.GetUtfString("username"),
                                                 pars.GetUtfString("displayName"),
                                                 pars.GetFloat("star"),
                                                 pars.GetUtfString("avatar"),
                                                 pars.GetInt("state"));
                    break;
                case "USER_RELATIONSHIP_UPDATE":
                    UserFriends.ChangeUserRelation(pars.GetUtfString("userId"), pars.GetInt("action"));
                    break;

                default:
                    break;
            }
            yield return null;
        }
        
        private void PlayerEnterRoom()
        {
            // Announces the local user to the room extension with an empty payload.
            sfs.Send(new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom));
        }

        private void LoadCurrentGame(SFSObject pars)
        {
            // Rebuilds the whole table from a server snapshot: seats, counters, the local hand,
            // the cards on the table and the buttons for the reported state. The flag is false
            // while this runs and is set true at the end, which releases the queue.
            isLoadGameDone = false;
            //Tên bàn chơi
            _txtTableName.text = string.Format("Sâm - B{0} - cược {1:N0}", sfs.LastJoinedRoom.Id, pars.GetDouble("gameCash"));
            //Thông tin chơi
            _timeWaiting = pars.GetInt("timeWaiting");
            // The server sends the state as the integer value of GameState.
            _gameState = (GameState)pars.GetInt("gameState");

            //Quick chat
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chatManager.SetQuickChatList(pars.GetUtfStringArray("quickChatList").ToList());

            //Quick SMS
            QuickSMS.number = pars.GetUtfString("smsNumber");
            QuickSMS.content = pars.GetUtfString("smsContent");

            //Số người chơi
            _noPlayer  = pars.GetInt("noPlayer");
            _totalPlayer = pars.GetInt("totalPlayer");
            _totalWaiter = pars.GetInt("totalWaiter");
            // The pass count is rebuilt below by counting the seats whose BoLuot flag is set.
            _totalBoLuot = 0;
            // The snapshot's table replaces the old one: its played cards are taken off first.
            foreach (List<int> cardThrow in _cardThrowList)
            {
                cardThrow.ForEach(card => _cards[card - 9].SetActive(false));
            }
            _cardThrowList.Clear();

            ISFSArray playerInGameArray = pars.GetSFSArray("playerInGame");
            for (int i = 0; i < playerInGameArray.Count; i++)
            {
                ISFSObject userInfo = playerInGameArray.GetSFSObject(i);
                int noPlayer = userInfo.GetInt("noPlayer");
                //Tìm index của nó từ vị trí đầu bàn
                int playerIndex = SetPlayerIndex(noPlayer, _totalPlayer + _totalWaiter);
                // Seats are wrapped over _totalPlayer + _totalWaiter, that is, over everyone
                // present. For example, with 3 players, 1 waiter and _noPlayer 2, seat 1 maps to
                // index 3 and seat 4 maps to index 2.
                _players[playerIndex].SetActive(true);
                // Seats up to _totalPlayer are in the hand and keep their ready, declaration, pass
                // and Bao1 flags. Higher seats are waiters and are shown with every flag false.
                if (noPlayer <= _totalPlayer)
                {
                    _players[playerIndex].SetPlayerInfo(userInfo.GetUtfString("userID"),
                         userInfo.GetUtfString("userName"),
                         userInfo.GetUtfString("displayName"),
                         userInfo.GetDouble("userCash"),
                         userInfo.GetUtfString("userAvatar"),
                         userInfo.GetInt("sex"),
                         userInfo.GetInt("vipID"),
                         userInfo.GetDouble("star"),
                         userInfo.GetBool("isReady"));
                    _players[playerIndex].SetPlayerExtraInfo(noPlayer, userInfo.GetBool("isConfirm"), userInfo.GetBool("boLuot"), userInfo.GetBool("bao1"));

                    if (_gameState == GameState.DANG_CHOI || _gameState == GameState.CHO_BAO_SAM )
                    {
                        if (noPlayer != _noPlayer)
                        {
                            // Other players in the hand show a face-down card back. The local hand
                            // is drawn from the real cards further down.
                            _players[playerIndex].cardBack.SetActive(true);
                        }
                    }

                    if (_players[playerIndex].BoLuot)
                    {
                        // Each seat that has already passed in this round adds one to
                        // _totalBoLuot.
                        _totalBoLuot++;
                    }
                }
                else
                {
                    _players[playerIndex].SetPlayerInfo(userInfo.GetUtfString("userID"),
                         userInfo.GetUtfString("userName"),
                         userInfo.GetUtfString("displayName"),
                         userInfo.GetDouble("userCash"),
                         userInfo.GetUtfString("userAvatar"),
                         userInfo.GetInt("sex"),
                         userInfo.GetInt("vipID"),
                         userInfo.GetDouble("star"),
                         false);
                    _players[playerIndex].SetPlayerExtraInfo(noPlayer, false, false, false);
                }
            }
            
            //Nếu game đang chơi
            if (_gameState == GameState.DANG_CHOI)
            {
                // The local countdown restarts from the server's remaining time.
                _timeRemain = pars.GetFloat("timeRemain");
                _curNoPlayer = pars.GetInt("curNoPlayer");
                //Đang chơi
                if (_noPlayer <= _totalPlayer)
                {
                    // Only a seat dealt into the hand gets its cards back; a waiter has no hand.
                    _players[0].IsReady = true;
                    _players[0].CardInHand = pars.GetIntArray("cardInHand").ToList();
                    //Trả bài
                    for (int i = 0; i < _players[0].CardInHand.Count; i++)
                    {
                        int c = _players[0].CardInHand[i];
                        // Each card restarts at the origin, marked as held and unselected, and
                        // MoveUserCardToPos then places it in the fan.
                        _cards[c - 9].SetActive(true);
                        _cards[c - 9].transform.position = new Vector3(0, 0);
                        Card card = _cards[c - 9].GetComponent<Card>();
                        card.cardState = CardState.IN_USER;
                        card.inUser = true;
                        card.wasSelected = false;
                    }

                    // Sorting by id also sorts by rank value, because the value is the id divided
                    // by 4 and rounded up.
                    _players[0].CardInHand.Sort();

                    MoveUserCardToPos(0);
                    //Tới lượt mình chơi
                    if (_noPlayer == _curNoPlayer)
                    {
                        // On the local turn, play and pass are both shown, and play starts
                        // enabled.
                        _btnDanhBai.SetActive(true);
                        _btnDanhBai.GetComponent<Button>().interactable = true;
                        _btnBoLuot.SetActive(true);
                    }
                }

                // Throws are replayed oldest first. Each is added to _cardThrowList before
                // MoveThrowCardToPos runs, so its layer base matches its place in the list.
                ISFSArray throwCardArray = pars.GetSFSArray("cardThrowList");
                for (int i = 0; i < throwCardArray.Count; i++)
                {
                    List<int> throwCard = throwCardArray.GetIntArray(i).ToList();
                    for (int j = 0; j < throwCard.Count; j++)
                    {
                        _cards[throwCard[j] - 9].SetActive(true);
                        _cards[throwCard[j] - 9].transform.position = new Vector3(0, 0);
                    }
                    _cardThrowList.Add(throwCard);
                    MoveThrowCardToPos(throwCard, string.Empty);
                }
            }
            //Nếu game đang ở trạng thái chờ chơi
            else if (_gameState == GameState.CHO_CHOI)
            {
                _btnReady.SetActive(true);
                // The owner's button starts the game and is enabled only when canStart passes.
                // Other users get a ready toggle whose label follows the local ready flag.
                if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue() == true)
                {
                    _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                    _btnReady.GetComponent<Button>().interactable = canStart();
                }
                else
                {
                    _btnReady.GetComponent<Button>().interactable = true;
                    if (_players[0].IsReady == true)
                    {
                        _btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
                    }
                    else
                    {
                        _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                    }
                }
            }
            //Nếu game đang ở trạng thái song bài, chờ người chơi báo sâm
            else if (_gameState == GameState.CHO_BAO_SAM)
            {
                // The declaration countdown resumes from the server's remaining time.
                _timeRemain = pars.GetFloat("timeRemain");
                if (_noPlayer <= _totalPlayer)
                {
                    _players[0].IsReady = true;
                    _players[0].CardInHand = pars.GetIntArray("cardInHand").ToList();
                    //Trả bài
                    for (int i = 0; i < _players[0].CardInHand.Count; i++)
                    {
                        int c = _players[0].CardInHand[i];
                        _cards[c - 9].SetActive(true);
                        _cards[c - 9].transform.position = new Vector3(0, 0);
                        Card card = _cards[c - 9].GetComponent<Card>();
                        card.cardState = CardState.IN_USER;
                        card.inUser = true;
                        card.wasSelected = false;
                    }

                    _players[0].CardInHand.Sort();
                    //Trả bài
                    MoveUserCardToPos(0);
                    //Phần nút báo sâm
                    if (_players[0].IsConfirm == false)
                    {
                        _btnKhongSam.SetActive(true);
                        _btnSam.SetActive(true);
                    }
                }
            }
            //Nếu game đang chờ thêm người
            else if (_gameState == GameState.CHO_THEM_NGUOI)
            {
                // Waiting for more players is handled exactly like a live GAME_WAIT_PLAYER
                // command.
                GameWaitPlayer();
            }

            //Online Gift
            if (pars.ContainsKey("onlineGiftInfo") == true)
            {
                onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
            }
            // Set last, so queued commands only ever run against the rebuilt table.
            isLoadGameDone = true;
        }

        /// <summary>
        /// Counts active seats and ready seats from index 1 upward, leaving out the local owner at
        /// index 0. The result is true when the two counts agree and at least one other seat is
        /// active. For example, two active seats that are both ready give true, while no other seat
        /// gives false. The counts are kept separately, so a ready flag on an inactive seat also
        /// counts.
        /// </summary>
        private bool canStart()
        {
            int countPlayer = 0;
            int countIsReady = 0;
            for (int i = 1; i < _players.Length; i++)
            {
                if (_players[i].IsActive() == true)
                {
                    countPlayer++;
                }
                if (_players[i].IsReady == true)
                {
                    countIsReady++;
                }
            }
            return (countPlayer == countIsReady && countPlayer > 0);
        }

        private void PlayerReady(SFSObject pars)
        {
            string userName = pars.GetUtfString("userName");
            bool isReady = pars.GetBool("isReady");
            //hiển thị hiển thị chủ phòng
            for (int i = 0; i < _players.Length; i++)
            {
                // Seats are matched by user name, and only the first match is updated.
                if (_players[i].UserName == userName)
                {
                    _players[i].IsReady = isReady;
                    // For the local seat, the button is refreshed and the previous hand's cards
                    // are cleared. ClearBoard does that only once per finished hand.
                    if (i == 0)
                    {
                        _btnReady.SetActive(true);
                        if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue() == true)
                        {
                            _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                        }
                        else
                        {
                            _btnReady.GetComponent<Button>().interactable = true;
                            if (_players[0].IsReady == true)
                            {
                                _btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
                            }
                            else
                            {
                                _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                            }
                        }
                        //Dọn bảng
                        ClearBoard();
                    }
                    break;
                }
            }
            // The owner's start button is re-evaluated after any seat's ready change, including a
            // waiter cancelling ready.
            if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
            {
                _btnReady.GetComponent<Button>().interactable = canStart();
            }
        }

        private void PlayerAutoKhongSam()
        {
            // Sends the decline with an empty payload, reading the connection again from
            // ConnectionManager instead of the field.
            ISFSObject pars = SFSObject.NewInstance();
            SmartFox sfs = global::Scripts.Network.ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_KHONG_SAM", pars, sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Picks the lowest card whose removal still leaves at least one card that is not a 2 (id
        /// &lt;= 56, value below 15). This matches the rule in CanThrow. The hand is read in
        /// sorted order (a drag may have reordered it) and must be non-empty. Examples: hand
        /// [12, 30, 58] plays 12, [12, 58, 59] plays 58. If no card qualifies, the loop ends
        /// holding the highest card. A single card is always played.
        /// </summary>
        private void PlayerAutoDanhBai()
        {
            // Sorting a copy leaves CardInHand, whose order MoveUserCardToPos follows, in the
            // order the player arranged it.
            List<int> hand = new List<int>(_players[0].CardInHand);
            hand.Sort();
            List<int> cardThrow = new List<int>();
            int index = 0;
            while (cardThrow.Count == 0)
            {
                cardThrow.Add(hand[index]);
                bool leavesOnlyTwos = true;
                for (int i = 0; i < hand.Count; i++)
                {
                    if (i != index && hand[i] <= 56)
                    {
                        leavesOnlyTwos = false;
                        break;
                    }
                }
                if (leavesOnlyTwos)
                {
                    index++;
                    if (index == hand.Count)
                    {
                        break;
                    }
                    else
                    {
                        cardThrow.Clear();
                    }
                }
            }
            ISFSObject pars = SFSObject.NewInstance();
            // The choice is sent to the server as cardThrow. The hand changes only when the
            // matching PLAYER_DANH_BAI command comes back.
            pars.PutIntArray("cardThrow", cardThrow.ToArray());
            sfs.Send(new ExtensionRequest("PLAYER_DANH_BAI", pars, sfs.LastJoinedRoom));
        }

        private void PlayerAutoBoLuot()
        {
            // Sends a pass with an empty payload; the table updates when PLAYER_BO_LUOT comes
            // back.
            ISFSObject pars = SFSObject.NewInstance();
            sfs.Send(new ExtensionRequest("PLAYER_BO_LUOT", pars, sfs.LastJoinedRoom));
        }

        private void PlayerKhongSam(SFSObject pars)
        {
            int noPlayer = pars.GetInt("noPlayer");
            int index = GetPlayerIndex(noPlayer);
            // Marking the seat as answered removes it from Update's declaration timers, and its
            // timer is stopped at zero.
            _players[index].IsConfirm = true;
            _players[index].progressTimer.fillAmount = 0;
            _players[index].ShowAffect("Không sâm", PlayerAffectType.NOTHING);
            // The declaration buttons are hidden only when the answer belongs to the local seat.
            if (_noPlayer == noPlayer)
            {
                _btnSam.SetActive(false);
                _btnKhongSam.SetActive(false);
                
            }
        }

        private void PlayerBaoSam(SFSObject pars)
        {
            int noPlayer = pars.GetInt("noPlayer");
            int index = GetPlayerIndex(noPlayer);
            // The bookkeeping is the same as in PlayerKhongSam; only the label and the EARN_CASH
            // effect style differ.
            _players[index].IsConfirm = true;
            _players[index].progressTimer.fillAmount = 0;
            _players[index].ShowAffect("Báo sâm", PlayerAffectType.EARN_CASH);
            if (_noPlayer == noPlayer)
            {
                _btnSam.SetActive(false);
                _btnKhongSam.SetActive(false);

            }
        }

        private void PlayerDanhBai(SFSObject pars)
        {
            //Âm thanh
            Commons.SoundPlay(Audios.AUDIO_HA_BAI, mainAudioSource);

            // noPlayer is the seat that threw. _curNoPlayer holds it only until curNoPlayer is
            // read further down.
            _curNoPlayer = pars.GetInt("noPlayer");
            List<int> cardThrow = pars.GetIntArray("cardThrow").ToList();
            // The throw is added before MoveThrowCardToPos, which uses the list length for its
            // layer base, and before GuideCardToThrow, which answers the last entry.
            _cardThrowList.Add(cardThrow);
            int index = GetPlayerIndex(_curNoPlayer);
            //Được đánh xong
            if (_noPlayer == _curNoPlayer)
            {
                // The local player's cards leave the hand and lose their selection, but stay
                // visible as table cards.
                for (int i = 0; i < cardThrow.Count; i++)
                {
                    _players[0].CardInHand.Remove(cardThrow[i]);
                    Card card = _cards[cardThrow[i] - 9].GetComponent<Card>();
                    card.cardState = CardState.NO_NEED;
                    card.inUser = false;
                    card.wasSelected = false;
                }
                _btnDanhBai.SetActive(false);
                _btnBoChon.SetActive(false);
                _btnBoLuot.SetActive(false);
                MoveUserCardToPos(0);
            }
            else
            {
                for (int i = 0; i < cardThrow.Count; i++)
                {
                    // Another player's cards are placed at that player's seat and made visible, so
                    // their move to the table starts from the seat.
                    _cards[cardThrow[i] - 9].transform.position = _players[index].transform.position;
                    _cards[cardThrow[i] - 9].SetActive(true);
                }
            }

            string messageAffect = string.Empty;
            if (pars.ContainsKey("userMessageAffect") == true)
            {
                messageAffect = pars.GetUtfString("userMessageAffect");
            }

            MoveThrowCardToPos(cardThrow, messageAffect);

            //Dừng đồng hồ
            _players[index].progressTimer.fillAmount = 0;

            // The turn moves to the next seat, with a fresh countdown from the server.
            _curNoPlayer = pars.GetInt("curNoPlayer");
            _timeRemain = pars.GetFloat("timeRemain");
            if (_noPlayer == _curNoPlayer)
            {
                // A local player with no cards left gets no controls.
                if (_players[0].CardInHand.Count > 0)
                {
                    _btnDanhBai.SetActive(true);
                    bool anySelected = false;

                    // A selection made before the turn keeps play enabled. Without one, play stays
                    // disabled until a card is picked or GuideCardToThrow selects a suggestion.
                    List<int> copyOfList = new List<int>(_players[0].CardInHand);
                    copyOfList.Sort();
                    for (int i = 0; i < copyOfList.Count; i++)
                    {
                        Card card = _cards[copyOfList[i] - 9].GetComponent<Card>();
                        if (card.wasSelected == true)
                        {
                            anySelected = true;
                            break;
                        }
                    }

                    _btnDanhBai.GetComponent<Button>().interactable = anySelected;
                    _btnBoChon.SetActive(anySelected);
                    _btnBoLuot.SetActive(true);
                    // Runs after the button states are set, so a suggestion it finds can enable
                    // play and show the selection button.
                    GuideCardToThrow();
                    Commons.Vibrate();
                }
            }
        }
        private void PlayerBoLuot(SFSObject pars)
        {
            _curNoPlayer = pars.GetInt("noPlayer");

            // When userAffect is present, it carries cash changes for several seats, which are
            // shown without a message.
            if(pars.ContainsKey("userAffect"))
            {
                ISFSArray userAffectArr = pars.GetSFSArray("userAffect");
                for(int i = 0; i < userAffectArr.Count; i++)
                {
                    ISFSObject userAffect = userAffectArr.GetSFSObject(i);
                    int noPlayer = userAffect.GetInt("noPlayer");
                    int playerIndex = GetPlayerIndex(noPlayer);
                    _players[playerIndex].UserCash = userAffect.GetDouble("userCash");
                    double cashAffect = userAffect.GetDouble("userCashAffect");
                    ShowCashAffect(playerIndex, string.Empty, cashAffect);
                }
            }

            int index = GetPlayerIndex(_curNoPlayer);
            // The seat's pass flag stays set until the table is cleared below.
            _players[index].BoLuot = true;
            if (_noPlayer == _curNoPlayer)
            {
                _btnDanhBai.SetActive(false);
                _btnBoChon.SetActive(false);
                _btnBoLuot.SetActive(false);
                // A local pass drops every selection, so the next turn starts with nothing
                // selected.
                foreach (int i in _players[0].CardInHand)
                {
                    Card card = _cards[i - 9].GetComponent<Card>();
                    card.wasSelected = false;
                }
                MoveUserCardToPos(0);
            }

            // The round ends once everyone except the last thrower has passed; with 4 players in
            // the hand, the third pass clears the table. The thrown cards are hidden, the table
            // list is emptied, and the pass flags on seats 1 to _totalPlayer are reset.
            _totalBoLuot++;
            //Neu bỏ đủ lượt.
            if (_totalBoLuot >= _totalPlayer - 1)
            {
                for (int i = 0; i < _cardThrowList.Count; i++)
                {
                    for (int j = 0; j < _cardThrowList[i].Count; j++)
                    {
                        _cards[_cardThrowList[i][j] - 9].SetActive(false);
                    }
                }
                _cardThrowList.Clear();

                //Xoa lượt bỏ
                for (int i = 0; i < _totalPlayer; i++)
                {
                    int playerIndex = GetPlayerIndex(i + 1);
                    _players[playerIndex].BoLuot = false;
                }

                _totalBoLuot = 0;
            }

            //Dừng đồng hồ
            _players[index].progressTimer.fillAmount = 0;

            // The next turn and its countdown come from the server.
            _curNoPlayer = pars.GetInt("curNoPlayer");
            _timeRemain = pars.GetFloat("timeRemain");
            if (_noPlayer == _curNoPlayer)
            {
                if (_players[0].CardInHand.Count > 0)
                {
                    _btnDanhBai.SetActive(true);
                    // On an empty table the local player leads and cannot pass, so pass is hidden
                    // and no suggestion is made. Otherwise pass is shown and GuideCardToThrow
                    // looks for an answer.
                    if (_cardThrowList.Count <= 0)
                    {
                        _btnBoLuot.SetActive(false);
                    }
                    else
                    {
                        _btnBoLuot.SetActive(true);
                        GuideCardToThrow();
                    }
                    bool anySelected = false;

                    List<int> copyOfList = new List<int>(_players[0].CardInHand);
                    copyOfList.Sort();
                    for (int i = 0; i < copyOfList.Count; i++)
                    {
                        Card card = _cards[copyOfList[i] - 9].GetComponent<Card>();
                        if (card.wasSelected == true)
                        {
                            anySelected = true;
                            break;
                        }
                    }

                    _btnDanhBai.GetComponent<Button>().interactable = anySelected;
                    _btnBoChon.SetActive(anySelected);
                    Commons.Vibrate();
                }
            }
        }

        private void PlayerBao1(SFSObject pars)
        {
            //Âm thanh
            Commons.SoundPlay(Audios.AUDIO_BAO_1, mainAudioSource);

            // Sets the seat's Bao1 flag, plays its sound and shows a two-second bubble above the
            // seat.
            int noPlayer = pars.GetInt("noPlayer");
            int index = GetPlayerIndex(noPlayer);
            _players[index].Bao1 = true;

            StartCoroutine(Commons.ShowChat("Báo 1 lá", _players[index].gameObject, 2.0f));
            Commons.Vibrate();
        }

        private void PlayerChangeCash(SFSObject pars)
        {
            int noPlayer = pars.GetInt("noPlayer");
            // Updates one seat's balance, then shows the change with the server's message through
            // ShowCashAffect.
            int index = GetPlayerIndex(noPlayer);

            double cashAffect = pars.GetDouble("userCashAffect");
            _players[index].UserCash = pars.GetDouble("userCash");

            string messageAffect = pars.GetUtfString("userMessageAffect");

            ShowCashAffect(index, messageAffect, cashAffect);
        }

        #region Player thoát

        private IEnumerator ForceLeaveRoom()
        {
            // Runs when the server reports that the local user has left the room. The ready button
            // disappears at once, the table stays visible for three seconds, and then the
            // listeners are removed and the lobby loads.
            _btnReady.SetActive(false);
            yield return new WaitForSeconds(3.0f);
            reset();
            AutoFade.LoadLevel("Syrevia Lobby");
        }
        #endregion

        /**
         * Guide user Select card to throw
         * */
        private void GuideCardToThrow()
        {
            // Works on a sorted copy of the hand, so an index into listValue and an index into
            // copyOfList refer to the same card.
            List<int> copyOfList = new List<int>(_players[0].CardInHand);
            copyOfList.Sort();
            // GetListValue also sorts, in place, the last throw stored in _cardThrowList.
            List<int> lastThrowValue = GetListValue(_cardThrowList[_cardThrowList.Count - 1]);

            // Hand values are not wrapped, so they run from 3 to 15 and a 2 keeps value 15 here.
            List<int> listValue = GetOrgListValue(copyOfList);
            int countValue = lastThrowValue.Count;

            //Đánh đơn hoặc chặt 2
            if (countValue == 1)
            {
                //Chặt 2
                if (lastThrowValue[0] == 15)
                {
                    // A lone 2 can only be beaten by four of a kind, as CanThrow requires, and
                    // fewer than four cards cannot hold one. Any other single gets no suggestion.
                    if (copyOfList.Count < 4)
                    {
                        return;
                    }
                    // In a sorted list, four equal values show as listValue[i] == listValue[i +
                    // 3]. For example, values [4, 7, 7, 7, 7, 9] give index 1, and positions 1 to
                    // 4 are selected.
                    int index = -1;
                    for (int i = 0; i < listValue.Count - 3; i++)
                    {
                        if (listValue[i] == listValue[i + 3])
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index >= 0)
                    {
                        // The selection is rewritten across the whole hand, so earlier picks do
                        // not mix with the suggestion.
                        for (int i = 0; i < copyOfList.Count; i++)
                        {
                            Card card = _cards[copyOfList[i] - 9].GetComponent<Card>();
                            if (i >= index && i < index + 4)
                            {
                                card.wasSelected = true;
                            }
                            else
                            {
                                card.wasSelected = false;
                            }
                        }
                        _btnBoChon.SetActive(true);
                        _btnDanhBai.GetComponent<Button>().interactable = true;
                    }
                }
            }
            else
            {
                // A multi-card throw is answered with the same shape: a run for DOC and an equal
                // group for NGANG.
                PairType pairType = GetPairType(_cardThrowList[_cardThrowList.Count - 1]);
                List<int> listChoose = new List<int>();
                if (pairType == PairType.DOC)
                {
                    //Nếu có 2 thì đặt nó xuống dưới 13 để dễ so sánh
                    if (lastThrowValue[0] >= 14)
                    {
                        // Before the scan, values of 14 or more in the first two positions drop by
                        // 14. Only lastThrowValue[0] is used below, as the threshold a new run
                        // must start above.
                        lastThrowValue[0] = lastThrowValue[0] - 14;
                    }
                    if (lastThrowValue[1] >= 14)
                    {
                        lastThrowValue[1] = lastThrowValue[1] - 14;
                    }
                    //Tìm sảnh
                    int countDoc = 0;
                    // Scans the hand for countValue consecutive values that start above the last
                    // run's lowest value. A repeated value is skipped without breaking the run, a
                    // gap restarts it, and reaching a 2 abandons the search. For example, for a
                    // last run [5, 6, 7] and hand values [3, 6, 6, 7, 8, 9], 3 is skipped, 6
                    // starts at index 1, the second 6 is passed over, and indexes 3 and 4 add 7
                    // and 8.
                    for (int i = 0; i < listValue.Count - 1; i++)
                    {
                        if (listValue[i] <= lastThrowValue[0])
                        {
                            continue;
                        }
                        if (countDoc == 0)
                        {
                            countDoc++;
                            listChoose.Add(i);
                        }
                        if (listValue[i] + 1 == listValue[i + 1])
                        {
                            //Nếu gặp nó là con 2
                            if (listValue[i + 1] == 15)
                            {
                                listChoose.Clear();
                                break;
                            }
                            countDoc++;
                            listChoose.Add(i + 1);
                            if (countDoc == countValue)
                            {
                                break;
                            }
                        }
                        else if (listValue[i] != listValue[i + 1])
                        {
                            countDoc = 0;
                            listChoose.Clear();
                        }
                    }
                    // A run shorter than the last throw is not suggested.
                    if (countDoc != countValue)
                    {
                        listChoose.Clear();
                    }
                }
                else if (pairType == PairType.NGANG)
                {
                    // A pair of 2s needs two four of a kinds. The first search stops early enough
                    // to leave at least four more cards after it. For example, values [5, 5, 5, 5,
                    // 9, 9, 9, 9] give indexBegin 0 and indexCheck 4, and all eight are chosen.
                    if (lastThrowValue.Count == 2 && lastThrowValue[0] == 15)
                    {
                        //Đang chặt 2 | chặt đôi
                        int indexBegin = -1;
                        if (listValue.Count >= 8)
                        {
                            for (int i = 0; i < listValue.Count - 7; i++)
                            {
                                if (listValue[i] == listValue[i + 3])
                                {
                                    indexBegin = i;
                                    break;
                                }
                            }
                            if (indexBegin >= 0)
                            {
                                int indexCheck = -1;

                                for (int i = indexBegin + 4; i < listValue.Count - 3; i++)
                                {
                                    if (listValue[i] == listValue[i + 3])
                                    {
                                        indexCheck = i;
                                        break;
                                    }
                                }
                                // One four of a kind alone is no answer: nothing is suggested.
                                if (indexCheck > indexBegin)
                                {
                                    listChoose.AddRange(new List<int>() { indexBegin, indexBegin + 1, indexBegin + 2, indexBegin + 3 });
                                    listChoose.AddRange(new List<int>() { indexCheck, indexCheck + 1, indexCheck + 2, indexCheck + 3 });
                                }
                            }
                        }


                    }
                    else
                    {
                        int indexBegin = -1;
                        // Finds the first group of countValue equal values that is higher than the
                        // last group's value; in a sorted list such a group shows as two equal
                        // ends. For example, against a pair of 6s, hand values [4, 6, 6, 8, 8, 8]
                        // give index 3, so indexes 3 and 4, the first two of the triple, are
                        // chosen.
                        for (int i = 0; i < listValue.Count - countValue + 1; i++)
                        {
                            if (listValue[i] <= lastThrowValue[0])
                            {
                                continue;
                            }
                            if (listValue[i] == listValue[i + countValue - 1])
                            {
                                indexBegin = i;
                                break;
                            }

                        }
                        if (indexBegin >= 0)
                        {
                            for (int i = indexBegin; i < indexBegin + countValue; i++)
                            {
                                listChoose.Add(i);
                            }
                        }
                    }

                }
                // Suggested cards are selected and every other card is deselected; play is then
                // enabled and the selection button shown.
                if (listChoose.Count > 0)
                {
                    for (int i = 0; i < copyOfList.Count; i++)
                    {
                        Card card = _cards[copyOfList[i] - 9].GetComponent<Card>();
                        if (listChoose.Contains(i))
                        {
                            card.wasSelected = true;
                        }
                        else
                        {
                            card.wasSelected = false;
                        }
                    }
                    _btnBoChon.SetActive(true);
                    _btnDanhBai.GetComponent<Button>().interactable = true;
                }
            }
            // The hand is laid out again even without a suggestion, which lifts any selected
            // cards.
            MoveUserCardToPos(0);
        }

        ///<summary>
        /// Player leave room
        ///</summary>
        public void PlayerLeaveRoom()
        {
            Debug.Log("Player leave room: " + regLeave);
            // A seat in a running hand cannot leave at once. The dialog toggles regLeave instead,
            // and the leave happens when GameWaitPlayer or GameWaiting finds it set.
            if (_players[0].NoPlayer <= _totalPlayer)
            {
                if (_gameState == GameState.DANG_CHOI || _gameState == GameState.CHO_BAO_SAM)
                {
                    string message = "Bạn đăng ký rời bàn khi hết ván?";
                    if (regLeave)
                    {
                        message = "Bạn hủy đăng ký rời bàn?";
                    }

                    modalPanel.Show(message,
                            string.Empty,
                            false, "ĐỒNG Ý", "HUỶ", RegLeaveOk_OnClick, RegLeaveCancel_OnClick);
                    return;
                }
            }
            // Waiters, and players between hands, leave at once: the listeners are removed, the
            // leave request is sent and the lobby loads.
            reset();
            sfs.Send(new Sfs2X.Requests.LeaveRoomRequest());

            AutoFade.LoadLevel("Syrevia Lobby");
        }

        /**
         * Game đợi thêm người chơi
         * */
        private void GameWaitPlayer()
        {
            // A registered leave is carried out here, in the first waiting state after the hand.
            if (regLeave)
            {
                PlayerLeaveRoom();
                return;
            }
            // The state must be set before WaitPlayer starts, because its loop runs only while the
            // state stays CHO_THEM_NGUOI.
            _gameState = GameState.CHO_THEM_NGUOI;
            //Clear
            for (int i = 1; i < _players.Length; i++)
            {
                // Every other seat view is emptied while the table waits for more players.
                if (_players[i].IsActive() == true)
                {
                    _players[i].Leave();
                }
            }
            _btnReady.SetActive(false);
            ClearBoard();
            StartCoroutine(WaitPlayer());
        }

        /**
         * Game chuẩn bị chơi
         * */
        private void GameWaiting(SFSObject pars)
        {
            // A registered leave is carried out here instead of preparing for the next hand.
            if (regLeave)
            {
                PlayerLeaveRoom();
                return;
            }
            _gameState = GameState.CHO_CHOI;
            _noPlayer = pars.GetInt("noPlayer");
            //Danh sách những thằng đủ điều kiện
            ISFSArray noPlayerList = pars.GetSFSArray("noPlayerList");
            
            // Nobody is in a hand yet, so every listed user counts as a waiter and seat numbers
            // wrap over that count.
            _totalPlayer = 0;
            _totalWaiter = noPlayerList.Count;
            //Thông tin những người chơi
            for (int i = 0; i < noPlayerList.Count; i++)
            {
                ISFSObject userInfo = noPlayerList.GetSFSObject(i);
                int noPlayer = userInfo.GetInt("noPlayer");
                //Tìm index của nó từ vị trí đầu bàn
                int playerIndex = SetPlayerIndex(noPlayer, _totalWaiter);
                _players[playerIndex].SetActive(true);
                _players[playerIndex].SetPlayerInfo(userInfo.GetUtfString("userID"),
                                             userInfo.GetUtfString("userName"),
                                             userInfo.GetUtfString("displayName"),
                                             userInfo.GetDouble("userCash"),
                                             userInfo.GetUtfString("userAvatar"),
                                             userInfo.GetInt("sex"),
                                             userInfo.GetInt("vipID"),
                                             userInfo.GetDouble("star"),
                                             false);
                _players[playerIndex].SetPlayerExtraInfo(noPlayer, false, false, false);
            }
            // When the listed seat numbers are 1 to Count, they fill indexes 0 to Count - 1, so
            // the remaining seat views are cleared.
            for (int i = noPlayerList.Count; i < _players.Length; i++)
            {
                _players[i].Leave();
            }

            //Phần hiển thị
            _btnReady.SetActive(true);
            // The owner's button starts the game once canStart passes; everyone else starts out
            // not ready.
            if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue() == true)
            {
                _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                _btnReady.GetComponent<Button>().interactable = canStart();
            }
            else
            {
                _btnReady.GetComponent<Button>().interactable = true;
                _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
            }
        }

        /**
         * Game bắt đầu (Bắt đầu chia bài cho người chơi)
         * */
        private void GameStart(SFSObject pars)
        {
            // Dealing starts the declaration phase. The waiter and pass counts reset, and seat
            // numbers wrap over totalPlayer.
            _gameState = GameState.CHO_BAO_SAM;
            _noPlayer = pars.GetInt("noPlayer");
            _totalPlayer = pars.GetInt("totalPlayer");
            _totalWaiter = 0;
            _totalBoLuot = 0;
            //Danh sách những thằng đủ điều kiện
            ISFSArray noPlayerList = pars.GetSFSArray("noPlayerList");
            //Thông tin những người chơi
            for (int i = 0; i < noPlayerList.Count; i++)
            {
                ISFSObject userInfo = noPlayerList.GetSFSObject(i);
                int noPlayer = userInfo.GetInt("noPlayer");
                //Tìm index của nó từ vị trí đầu bàn
                int playerIndex = SetPlayerIndex(noPlayer, _totalPlayer);
                _players[playerIndex].SetActive(true);
                _players[playerIndex].SetPlayerInfo(userInfo.GetUtfString("userID"),
                                             userInfo.GetUtfString("userName"),
                                             userInfo.GetUtfString("displayName"),
                                             userInfo.GetDouble("userCash"),
                                             userInfo.GetUtfString("userAvatar"),
                                             userInfo.GetInt("sex"),
                                             userInfo.GetInt("vipID"),
                                             userInfo.GetDouble("star"),
                                             true);
                _players[playerIndex].SetPlayerExtraInfo(noPlayer, false, false, false);
                // Every player other than the local one shows a face-down card back.
                if (_noPlayer != noPlayer)
                {
                    _players[playerIndex].cardBack.SetActive(true);
                }
            }
            // Seat views beyond the dealt players are cleared.
            for (int i = noPlayerList.Count; i < _players.Length; i++)
            {
                _players[i].Leave();
            }
            
            // The deal replaces the local hand. Each card id is shown, marked as held and
            // unselected, and the hand is then sorted and laid out.
            _players[0].CardInHand = pars.GetIntArray("cardInHand").ToList();
            //Trả bài
            for (int i = 0; i < _players[0].CardInHand.Count; i++)
            {
                int c = _players[0].CardInHand[i];
                _cards[c - 9].SetActive(true);
                _cards[c - 9].transform.position = new Vector3(0, 0);
                Card card = _cards[c - 9].GetComponent<Card>();
                card.cardState = CardState.IN_USER;
                card.inUser = true;
                card.wasSelected = false;
            }
            _players[0].CardInHand.Sort();
            Commons.SoundPlay(Audios.AUDIO_CHIA_BAI, mainAudioSource);
            Commons.Vibrate();
            MoveUserCardToPos(0);

            // The declaration countdown starts from the server's remaining time.
            _timeRemain = pars.GetFloat("timeRemain");

            _btnReady.SetActive(false);
            _btnKhongSam.SetActive(true);
            _btnSam.SetActive(true);
        }

        /**
        * Game bắt đầu lượt người chơi
        * */
        private void GamePlaying(SFSObject pars)
        {
            //Stop count down
            
            for (int i = 0; i < _players.Length; i++)
            {
                // Clearing every timer ends the declaration timers before the first turn starts.
                _players[i].progressTimer.fillAmount = 0;
            }
            _curNoPlayer = pars.GetInt("curNoPlayer");
            _timeRemain = pars.GetFloat("timeRemain");
            _gameState = GameState.DANG_CHOI;
            // The first player is offered only play, because the table is empty and passing is not
            // allowed, which matches Update's automatic rule.
            if (_noPlayer == _curNoPlayer)
            {
                _btnDanhBai.SetActive(true);
                Commons.Vibrate();
            }
        }

        /**
         * Game kết thúc
         * */
        private void GameFinished(SFSObject pars)
        {
            //Count number of game to screen iap
            if (_players[0].IsReady == true)
            {
                GameUserData.SetInt(sfs.CurrentZone, GameUserData.GetInt(sfs.CurrentZone, 0) + 1);
            }

            // KET_THUC stops Update's countdown and makes ShowCashAffect use the WIN style.
            _gameState = GameState.KET_THUC;
            ISFSArray userAffectArr = pars.GetSFSArray("userAffect");
            for (int i = 0; i < userAffectArr.Count; i++)
            {
                ISFSObject userAffect = userAffectArr.GetSFSObject(i);
                int noPlayer = userAffect.GetInt("noPlayer");
                int playerIndex = GetPlayerIndex(noPlayer);

                //Hiển thị bài
                if (userAffect.ContainsKey("cardInHand"))
                {
                    // A revealed hand replaces the seat's CardInHand; a seat without cardInHand
                    // keeps its current list.
                    _players[playerIndex].CardInHand = userAffect.GetIntArray("cardInHand").ToList();
                }

                _players[playerIndex].UserCash = userAffect.GetDouble("userCash");
                string messageAffect = userAffect.GetUtfString("userMessageAffect");
                double cashAffect = userAffect.GetDouble("userCashAffect");
                ShowCashAffect(playerIndex, messageAffect, cashAffect);

                //Tắt hiển thị bài mặt úp
                _players[playerIndex].cardBack.SetActive(false);
                for(int j = 0; j < _players[playerIndex].CardInHand.Count; j++)
                {
                    int card = _players[playerIndex].CardInHand[j];
                    // Other seats' cards appear at their seat before being laid out there. The
                    // local cards are only flagged as no longer held.
                    if (noPlayer != _noPlayer)
                    {
                        _cards[card - 9].SetActive(true);
                        _cards[card - 9].transform.position = _players[playerIndex].transform.position;
                    }
                    else
                    {
                        Card c = _cards[card - 9].GetComponent<Card>();
                        c.inUser = false;
                    }
                }
                // Lays out each affected seat's revealed cards at its own position.
                MoveUserCardToPos(playerIndex);
            }

            _btnDanhBai.SetActive(false);
            _btnBoLuot.SetActive(false);
            _btnBoChon.SetActive(false);
            _btnKhongSam.SetActive(false);
            _btnSam.SetActive(false);
            // The table list is emptied but its cards stay visible. Setting _isBoardClear to false
            // lets the next ClearBoard hide them.
            _cardThrowList.Clear();
            _isBoardClear = false;

            //Xóa thông tin người chơi
            for (int i = 0; i < _totalPlayer; i++)
            {
                // Game info is cleared on the indexes below _totalPlayer, which the hand's seats
                // occupy after the seat mapping.
                if (_players[i].IsActive() == true)
                {
                    _players[i].ClearGameInfo();
                }
            }
        }

        /**
         * Hiển thị Onlines gift
         * */
        private void OnlineGiftStart(SFSObject pars)
        {
            // Starts the online gift display from the server's data, the same way LoadCurrentGame
            // does.
            ISFSObject data = pars.GetSFSObject("onlineGiftInfo");
            onlineGift.Init(data);
        }

        #endregion          
             

        #region Render logic

        /**
         * Dọn dẹp bàn chơi
         * */
        public void ClearBoard()
        {
            // Does its work once per finished hand. GameFinished re-arms it by setting
            // _isBoardClear to false, and until then later calls return at once.
            if (_isBoardClear == true)
            {
                return;
            }
            else
            {
                _isBoardClear = true;
                //Trả bài
                for (int i = 0; i < 52; i++)
                {
                    // All 52 cards return to the origin, hidden, with their borders turned off.
                    _cards[i].transform.position = new Vector3(0, 0);
                    Card card = _cards[i].GetComponent<Card>();
                    card.Border.gameObject.SetActive(false);
                    _cards[i].SetActive(false);
                }
            }
        }

        /**
         * Di chuyển bài đến vị trí player
         * */
        public void MoveUserCardToPos(int playerIndex)
        {
            // Lays out a seat's CardInHand in list order. The local seat gets a wide fan, seats 1
            // and 4 a vertical column, and seats 2 and 3 a horizontal row, each centred on the
            // seat.
            Vector3 scale = new Vector3(0.35f, 0.35f);
            //2 4 3 1
            switch (playerIndex)
            {
                case 0:
                    scale = new Vector3(0.6f, 0.6f);
                    int count = _players[0].CardInHand.Count;//13
                    float lengthToDisplay = 10;
                    // Spreads the local hand over 10 units, with spacing capped at 1.4. 13 cards
                    // give 10 / 12 = 0.83, and 5 cards would give 2.5, so they are capped. One
                    // card divides by zero, which for floats gives infinity and is also capped;
                    // zero cards skip the loop.
                    float delta = lengthToDisplay/(count - 1);
                    if (delta > 1.4f)
                    {
                        delta = 1.4f;
                    }
                    Vector3 newPos = new Vector3(-5, -3);
                    
                    for (int i = 0; i < count; i++)
                    {
                        int c = _players[0].CardInHand[i];
                        _cards[c - 9].transform.localScale = scale;
                        // The sorting order follows the position, so each card overlaps the one to
                        // its left.
                        _cards[c - 9].GetComponent<Card>().orderInLayer = i;
                        Card card = _cards[c - 9].GetComponent<Card>();
                        // Selected cards sit 0.5 units higher than the rest.
                        if (!card.wasSelected)
                        {
                            card.MoveCard(newPos, scale, false);
                        }
                        else
                        {
                            card.MoveCard(new Vector3(newPos.x, newPos.y + 0.5f), scale, false);
                        }
                        newPos.x = newPos.x + delta;
                    }
                    break;
                case 1:
                case 4:
                    newPos = Commons.CenterPosOfRectTransform( _players[playerIndex].GetComponent<RectTransform>());
                    float height = 0.6f;
                    // Starts (n - 1) × 0.3 above the centre and steps down by 0.6, so 3 cards sit
                    // at +0.6, 0 and -0.6.
                    newPos.y = newPos.y + (_players[playerIndex].CardInHand.Count - 1) * height / 2;
                    
                    for (int i = 0; i < _players[playerIndex].CardInHand.Count; i++)
                    {
                        int c = _players[playerIndex].CardInHand[i];
                        _cards[c - 9].GetComponent<Card>().orderInLayer = i;
                        _cards[c - 9].transform.localScale = scale;
                        Card card = _cards[c - 9].GetComponent<Card>();
                        card.MoveCard(newPos, scale, false);
                        newPos.y = newPos.y - height;
                    }
                    break;
                case 2:
                case 3:
                    newPos = Commons.CenterPosOfRectTransform(_players[playerIndex].GetComponent<RectTransform>());
                    float width = 0.4f;
                    // Starts (n - 1) × 0.2 left of the centre and steps right by 0.4, so 3 cards
                    // sit at -0.4, 0 and +0.4.
                    newPos.x = newPos.x - (_players[playerIndex].CardInHand.Count - 1) * width / 2;
                    for (int i = 0; i < _players[playerIndex].CardInHand.Count; i++)
                    {
                        int c = _players[playerIndex].CardInHand[i];
                        _cards[c - 9].transform.localScale = scale;
                        _cards[c - 9].GetComponent<Card>().orderInLayer = i;
                        Card card = _cards[c - 9].GetComponent<Card>();
                        card.MoveCard(newPos, scale, false);
                        newPos.x = newPos.x + width;
                    }
                    break;
            }
        }

        /**
         * Danh bài
         * */
        public void MoveThrowCardToPos(List<int> cardThrow, string message)
        {
            float delta = 0.6f;
            Vector3 scale = new Vector3(0.35f, 0.35f);
            // Each throw lands at a random spot with x from -2 to 0 and y from -0.5 to 1, so
            // stacked throws stay visibly offset.
            Vector3 newPos = new Vector3(UnityEngine.Random.Range(-2f, 0f), UnityEngine.Random.Range(-0.5f, 1f));
            // The layer base is 20 per earlier throw, so the list must already hold this throw;
            // for example, the third throw draws from 40 upward, above the first two.
            int cardOrder = (_cardThrowList.Count - 1) * 20;

            //Đảo vị trí
            if (GetPairType(cardThrow) == PairType.DOC)
            {
                // GetPairType has just sorted cardThrow in place. For a run holding a 2 (id above
                // 56), cards with ids above 52 are rotated from the end to the front, so a run
                // that wraps past value 13 shows them first. PlayerDanhBai and LoadCurrentGame
                // pass the list held in _cardThrowList, so the stored throw is reordered as well.
                if (cardThrow[cardThrow.Count - 1] > 56)
                {
                    //Đưa Pija về đầu
                    while (cardThrow[cardThrow.Count - 1] > 52)
                    {
                        int value = cardThrow[cardThrow.Count - 1];
                        cardThrow.RemoveAt(cardThrow.Count - 1);
                        cardThrow.Insert(0, value);
                    }
                }
            }

            for (int i = 0; i < cardThrow.Count; i++)
            {
                //Makup vị trí trình diễn
                int c = cardThrow[i];
                _cards[c - 9].transform.localScale = scale;
                _cards[c - 9].GetComponent<Card>().orderInLayer = cardOrder + i;
                Card card = _cards[c - 9].GetComponent<Card>();
                card.MoveCard(newPos, scale, false);

                newPos.x = newPos.x + delta;
            }
            if (message.Length > 0)
            {
                // After the loop, x equals start + n × 0.6. Subtracting (n - 1) × 0.3 puts the
                // text at start + (n + 1) × 0.3; for example, 3 cards starting at x = -1 put the
                // text at 0.2.
                newPos.x = newPos.x - (cardThrow.Count - 1) * delta / 2;
                StartCoroutine(Commons.TextFallDown(message, newPos, new Vector3(2, 2), 1.0f, true, true, 1));
            }
        }
        #endregion

        #region Utility logic

        /**
         * Tìm vị trí
         * */
        private int SetPlayerIndex(int curNoPlayer, int totalPlayer)
        {
            // 2 3 4 1
            int playerIndex = curNoPlayer - _noPlayer;
            if (playerIndex < 0)
            {
                playerIndex = playerIndex + totalPlayer;
            }
            return playerIndex;
        }

        /**
         * Tìm vị trí người chơi
         * */
        public int GetPlayerIndex(int curNoPlayer)
        {
            // A linear search by seat number that returns -1 when no seat view holds that number.
            for (int i = 0; i < _players.Length; i++)
            {
                if (_players[i].NoPlayer == curNoPlayer)
                {
                    return i;
                }
            }
            return -1;
        }

        /**
         * Tìm vị trí người chơi
         * */
        public int GetPlayerIndex(string userName)
        {
            // A linear search by user name. A sender with no seat, such as the server, gets -1.
            for (int i = 0; i < _players.Length; i++)
            {
                if (_players[i].UserName == userName)
                {
                    return i;
                }
            }
            return -1;
        }

        /**
        * Kiểm tra danh sách user chọn
        * */
        public bool CanThrow(List<int> cardThrow)
        {
            // Checks the local selection against the throw rules kept on the client. chanThoi2 is
            // reset first so that it only reflects this call.
            chanThoi2 = false;
            if (cardThrow.Count == 0)
            {
                return false;
            }

            // Unless the whole hand is played, at least one card that is not a 2 must stay in
            // hand. For example, hand [20, 58, 59] with [20] selected leaves only 2s and is
            // refused with chanThoi2 set, while throwing all three skips this check.
            if (cardThrow.Count < _players[0].CardInHand.Count)
            {
                bool leavesOnlyTwos = true;
                foreach (int c in _players[0].CardInHand)
                {
                    if (!cardThrow.Contains(c))
                    {
                        if (c <= 56)
                        {
                            leavesOnlyTwos = false;
                            break;
                        }
                    }
                }
                if (leavesOnlyTwos)
                {
                    chanThoi2 = true;
                    return false;
                }
            }

            //Đánh lần đầu
            if (_cardThrowList.Count == 0)
            {
                //Đánh đơn
                if (cardThrow.Count == 1)
                {
                    // When leading, a single card is always accepted.
                    return true;
                }
                //Đánh sảnh
                else if (GetPairType(cardThrow) != PairType.RAC)
                {
                    // Any combination that GetPairType classifies as a run or an equal group may
                    // also lead; anything else falls through to the final false.
                    return  true;
                }
            }
            //Đánh vòng 2
            else
            {
                // Otherwise the selection must beat the newest throw on the table.
                List<int> lastCardThrow = _cardThrowList[_cardThrowList.Count - 1];
                //Vòng trước đánh đơn
                if (lastCardThrow.Count == 1)
                {
                    //Trước 2 giá trị < 13
                    int lastCardValue = (int)System.Math.Ceiling(lastCardThrow[0] / 4f);
                    //nếu lastcard là 2 thì phải đánh tứ quý
                    if (lastCardValue == 15)
                    {
                        // A single 2 can only be beaten by four cards of equal value.
                        if (cardThrow.Count != 4)
                        {
                            return false;
                        }
                        else if (GetPairType(cardThrow) != PairType.NGANG)
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        // Against any other single, only one card may follow, with a strictly
                        // higher value. Suit does not count, so ids 20 and 19 (both value 5)
                        // cannot beat each other, while 25 (value 7) beats 20.
                        if (cardThrow.Count > 1)
                        {
                            return false;
                        }
                        int cardThrowValue = (int)System.Math.Ceiling(cardThrow[0] / 4f);
                        // A 2 may not be played against a single as the player's last card.
                        if(_players[0].CardInHand.Count == 1 && cardThrowValue == 15)
                        {//chặn bài heo cuối cùng:
                            return false;
                        }
                        //Phải đánh lá lớn hơn lá trước
                        if (lastCardValue >= cardThrowValue)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                //Vòng trước đánh đôi | tứ quý
                else
                {
                    // GetPairType sorts lastCardThrow in place, so lastCardThrow[0] is its lowest
                    // id; a lowest id above 56 means the whole group is 2s.
                    PairType lastPairType = GetPairType(lastCardThrow);
                    //Chặt 2
                    if (lastPairType == PairType.NGANG && lastCardThrow[0] > 56)
                    {
                        // A group of 2s of any size is answered only by eight cards forming two
                        // four of a kinds, checked on unwrapped values.
                        if (cardThrow.Count != 8)
                        {
                            return false;
                        }
                        List<int> values = GetOrgListValue(cardThrow);
                        if (values[0] != values[3] ||  values[4] != values[7])
                        {
                            return false;
                        }
                        return true;
                    }

                    // Otherwise the answer must have the same size and the same GetPairType as the
                    // last throw.
                    if (cardThrow.Count != lastCardThrow.Count)
                    {
                        return false;
                    }
                    PairType pairType = GetPairType(cardThrow);
                    if (pairType != lastPairType)
                    {
                        return false;
                    }

                    //Tính toán 2 đầu : vòng này phải > vòng trước
                    List<int> lastListValue = GetListValue(lastCardThrow);
                    List<int> listValue = GetListValue(cardThrow);
                    
                    // The two throws are compared on their highest wrapped value: a run through a
                    // 2 such as values [14, 15, 3] counts as 1, 2, 3, with a top of 3. A pair of
                    // 7s beats a pair of 6s, and 6-7-8 beats 5-6-7.
                    if (listValue[listValue.Count - 1] <= lastListValue[lastListValue.Count - 1])
                    {
                        return false;
                    }


                    return true;
                }
            }
            return false;            
        }

        /**
         * Tìm kiểu đôi, sảnh, rác
         * */
        private PairType GetPairType(List<int> cardList)
        {
            // Classifies using wrapped values from GetListValue, which sorts cardList in place. A
            // single card counts as RAC here, so callers test single throws by their count.
            if (cardList.Count == 1)
            {
                return PairType.RAC;
            }
            List<int> listValue = GetListValue(cardList);
            //Nếu là đôi
            if (listValue[0] == listValue[1])
            {
                // When the first two values are equal, 2 to 4 cards of one value are NGANG, as in
                // [8, 8, 8]. Five or more cards, or a mismatch within a triple or a quad, give
                // RAC.
                if (listValue.Count > 4)
                {
                    return PairType.RAC;
                }

                if(listValue.Count == 3)
                {
                    if ( listValue[0] != listValue[2] )
                    {
                        return PairType.RAC;
                    }
                }
                if (listValue.Count == 4)
                {
                    if (listValue[0] != listValue[2] || listValue[0] != listValue[3])
                    {
                        return PairType.RAC;
                    }
                }
                return PairType.NGANG;
            }
            //Nếu là sảnh
            else if (listValue[listValue.Count - 1] == 15 || listValue.Count == 2)
            {
                // Two different values never make a run, and a run that still ends in 15 after
                // wrapping is refused. A run starting at 3 has already had its 14s and 15s
                // lowered.
                return PairType.RAC;
            }
            else
            {
                // Otherwise every step must be exactly +1: [4, 5, 6] is DOC, while [4, 5, 7] is
                // RAC.
                for (int i = 0; i < listValue.Count - 1; i++)
                {
                    if (listValue[i] + 1 != listValue[i + 1])
                    {
                        return PairType.RAC;
                    }
                }
                return PairType.DOC;
            }
        }

        /**
         * Hàm này dùng tính giá trị lá bài so với J
         * */
        private List<int> GetListValue(List<int> cardList)
        {
            // Sorts the caller's list in place before converting, mapping each id to its value
            // ceil(id / 4), from 3 to 15.
            cardList.Sort();
            List<int> listValue = new List<int>();
            //Chuyển qua giá trị phù hợp
            for (int i = 0; i < cardList.Count; i++)
            {
                int value = (int)System.Math.Ceiling(cardList[i] / 4f);
                listValue.Add(value);
            }
            // When the lowest value is 3 and the highest is above 13, trailing 14s and 15s drop by
            // 13 to 1 and 2 and the list is re-sorted, so [3, 4, 14, 15] becomes [1, 2, 3, 4]. The
            // loop stops at the first value of 13 or less, and the 3 at index 0 guarantees there
            // is one.
            if (listValue[0] == 3 && listValue[listValue.Count - 1] > 13)
            {
                for (int i = listValue.Count - 1; listValue[i] > 13; i--)
                {
                    listValue[i] = listValue[i] - 13;
                }
                listValue.Sort();
            }
            return listValue;
        }

        /**
         * Hàm này dùng tính giá trị lá bài so với 2
         * */
        private List<int> GetOrgListValue(List<int> cardList)
        {
            // The same conversion without the wrap, so a 2 keeps value 15; this also sorts
            // cardList in place.
            cardList.Sort();
            List<int> listValue = new List<int>();
            //Chuyển qua giá trị phù hợp
            for (int i = 0; i < cardList.Count; i++)
            {
                int value = (int)System.Math.Ceiling(cardList[i] / 4f);
                listValue.Add(value);
            }
            
            return listValue;
        }

        /// <summary>
        /// Like GetListValue, except only 15s move. With a lowest value of 3 they become 2, so [3,
        /// 4, 15] becomes [2, 3, 4], while 14s stay as they are.
        /// </summary>
        private List<int> GetListValueBegin2(List<int> cardList)
        {
            cardList.Sort();
            List<int> listValue = new List<int>();
            //Chuyển qua giá trị phù hợp
            for (int i = 0; i < cardList.Count; i++)
            {
                int value = (int)System.Math.Ceiling(cardList[i] / 4f);
                listValue.Add(value);
            }
            if (listValue[0] == 3 && listValue[listValue.Count - 1] == 15)
            {
                for (int i = listValue.Count - 1; listValue[i] == 15; i--)
                {
                    listValue[i] = listValue[i] - 13;
                }
                listValue.Sort();
            }
            return listValue;
        }
        private void ShowCashAffect(int playerIndex, string messageAffect, double cashAffect)
        {
            // A gain uses the WIN style once the hand has finished and EARN_CASH during play. Zero
            // or a loss uses LOSE for the local seat and NOTHING for the others. The message is
            // shown only when it is not empty, and seat 0 hears a win or lose sound, so a zero
            // change sounds like a loss.
            if (cashAffect > 0)
            {
                if (messageAffect.Length > 0)
                {
                    if (_gameState == GameState.KET_THUC)
                    {
                        _players[playerIndex].ShowAffect(messageAffect, PlayerAffectType.WIN);
                    }
                    else
                    {
                        _players[playerIndex].ShowAffect(messageAffect, PlayerAffectType.EARN_CASH);
                    }
                }
                //play audio
                if(playerIndex == 0)
                {
                    Commons.SoundPlay(Audios.AUDIO_WINNER, mainAudioSource);
                }
            }
            else
            {
                if (messageAffect.Length > 0)
                {
                    if (playerIndex == 0)
                    {
                        _players[playerIndex].ShowAffect(messageAffect, PlayerAffectType.LOSE);
                    }
                    else
                    {
                        _players[playerIndex].ShowAffect(messageAffect, PlayerAffectType.NOTHING);
                    }
                }
                //play audio
                if (playerIndex == 0)
                {
                    Commons.SoundPlay(Audios.AUDIO_LOSE, mainAudioSource);
                }
            }
            // The amount itself is passed to the seat in every case, with or without a message.
            _players[playerIndex].ShowCashAffect(cashAffect);
        }

        /*
         * Người chơi nhận được điểm exp
         * */
        private IEnumerator PlayerEarnExp(SFSObject pars)
        {
            double exp = pars.GetDouble("expEarn");
            // Nothing is shown for zero or negative experience.
            if (exp <= 0)
            {
                yield break;
            }

            // The experience text appears one second after the command is processed.
            yield return new WaitForSeconds(1.0f);

            //Tạo mới
            GameObject objectEffect = (GameObject)Instantiate(Resources.Load("Prefaps/GameEffect/GameExp"));
            objectEffect.GetComponent<Text>().text = string.Format("+{0:N0} exp", exp);
            objectEffect.transform.position = Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>());

            //Nếu thêm vào message manager nó nằm ở canvas overlay
            GameObject messageManager = GameObject.FindGameObjectWithTag("MessageManager");
            // Parenting to MessageManager moves the text onto that object's canvas. It starts 10
            // units above the avatar centre and rises another 40 over two seconds.
            objectEffect.transform.SetParent(messageManager.transform);
            objectEffect.transform.localPosition = new Vector3(objectEffect.transform.localPosition.x, objectEffect.transform.localPosition.y + 10);

            Vector3 newPos = objectEffect.transform.localPosition;
            newPos = new Vector3(newPos.x, objectEffect.transform.localPosition.y + 40);
            objectEffect.transform.localScale = new Vector3(1, 1, 1);

            StartCoroutine(Commons.MoveObjectToLocalPos(objectEffect, newPos, new Vector3(1, 1), 2.0f, true, true, 1));

            bool isLevelUp = pars.GetBool("isLevelUp");
            // A level-up adds LEVEL UP text one second later and, 1.5 seconds after that, the cash
            // bonus and new balance, about 3.5 seconds after the command. All of this runs outside
            // the command queue.
            if (!isLevelUp)
            {
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
                StartCoroutine(Commons.TextFallDown("LEVEL UP", 
                                                    Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>()), 
                                                    new Vector3(1.5f, 1.5f), 
                                                    1.0f, true, true, 1.0f));

                yield return new WaitForSeconds(1.5f);

                ShowCashAffect(0, string.Empty, pars.GetDouble("userCashAffect"));
                //Cập nhật tiền
                _players[0].UserCash = pars.GetDouble("userCash");
            }
        }

        #endregion

        #region Text logic

        /**
         * Hiển thị thông báo
         * */
        private IEnumerator WaitPlayer()
        {
            // startAnim begins at -1, so the first few frames each advance one step until it
            // catches up with countTime. After that a step fires every 0.2 seconds, cycling
            // through one, two and three dots and back to none.
            int dot = 0; //0..3
            float countTime = 0;
            float startAnim = -1;
            string baseText = "Chờ thêm người để chơi";
            while (_gameState == GameState.CHO_THEM_NGUOI)
            {
                countTime = countTime + Time.deltaTime;
                if (startAnim + 0.2f < countTime)
                {
                    startAnim = startAnim + 0.2f;
                    dot++;
                    if (dot > 3)
                    {
                        dot = 0;
                    }
                    if (dot == 0)
                    {
                        baseText = "Chờ thêm người để chơi";
                    }
                    else
                    {
                        baseText = baseText + ".";
                    }
                    _txtWaitPlayer.text = baseText;
                }
                yield return null;
            }
            // The notice is cleared once the state changes.
            _txtWaitPlayer.text = "";
            yield break;
        }
        #endregion

        private void PublicMessage(string msg)
        {
            // Server notices appear near the top centre for three seconds.
            Vector3 newPos = new Vector3(0, 4);
            StartCoroutine(Commons.ShowMessage(msg, newPos, 3.0f)); //timer
        }

        private void RegLeaveOk_OnClick()
        {
                
            // The same dialog both registers and cancels a leave, so this toggles the flag, and
            // the confirmation text follows the new value.
            regLeave = !regLeave;
            string message = "Đăng ký rời bàn thành công";
            if (!regLeave)
            {
                message = "Hủy đăng ký rời bàn thành công";
            }
            PublicMessage(message);
        }

        /// <summary>
        /// The cancel choice leaves regLeave unchanged.
        /// </summary>
        private void RegLeaveCancel_OnClick()
        {
        }
    }
}
