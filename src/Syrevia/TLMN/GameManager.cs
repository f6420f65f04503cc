/*
 * Runs one table of the TLMN card game in a Unity scene. It takes SmartFox extension responses,
 * applies them to the seat views and to 52 pooled card objects, and sends the local player's
 * requests. SmartFox events are dispatched from FixedUpdate. ResponseReceived applies server
 * messages and GAME_STATE snapshots at once and queues every other command; DoQueueCommand then
 * runs the queue one DoCommand at a time, but only after LoadCurrentGame has finished. Server seat
 * numbers are rotated into slot indices so that slot 0 is always the local player. Card numbers 9
 * to 60 map to ranks 3 to 15 by ceil(n / 4) and drive both CanThrow and GuideCardToThrow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Invitation;
using Sfs2X.Core;
using Syrevia.Utility;
using Sfs2X.Requests;
using Scripts.Network;
using System;
using System.Linq;
using Audios = Syrevia.SamLoc.Audios;

namespace Syrevia.TLMN
{
    /// <summary>
    /// Needs a SmartFox connection that is already open and a joined room that has the currencyCode
    /// and DemLa variables. Without a connection, Awake sends the player back to Login.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// _btnReady doubles as the owner's start button. LoadCurrentGame, PlayerReady, GameWaiting
        /// and the room enter/exit handlers all rewrite its label and interactable state.
        /// </summary>
        public GameObject _btnReady;
        /// <summary>
        /// Shown on the local player's turn. It is interactable only while a card is selected or
        /// after GuideCardToThrow has applied a hint.
        /// </summary>
        public GameObject _btnDanhBai;
        public GameObject _btnBoChon;
        /// <summary>
        /// PlayerBoLuot hides this button when the table has just been cleared at the start of the
        /// local turn, and shows it while a throw is on the table.
        /// </summary>
        public GameObject _btnBoLuot;
        public Text _txtGameCash;
        public Text _txtTableName;
        public Text _txtWaitPlayer;
        public GameObject _deck;

        /// <summary>
        /// _cards[n - 9] is the object for card number n, from 9 to 60. Awake fills all 52 slots,
        /// and the same objects are shown, hidden and moved for every hand instead of being
        /// recreated.
        /// </summary>
        public GameObject[] _cards;

        public Animator _animator;
        public GameObject _playerChatAnim;
        public OnlineGift onlineGift;
        public GameObject DisableOnReview;

        // index: 0 -> totalPlayer - 1
        public Player[] _players;

        /// <summary>
        /// Set from snapshots and GAME_* commands. Update runs the timer only in DANG_CHOI, and
        /// MoveUserCardToPos and ShowCashAffect behave differently in DANG_CHOI and KET_THUC.
        /// </summary>
        public GameState _gameState;

        /// <summary>
        /// Seat numbers 1 to _totalPlayer are seated players and higher numbers are waiters.
        /// LoadCurrentGame, OnUserExitRoom and PlayerLeaveRoom use this to tell them apart.
        /// </summary>
        public int _totalPlayer;
        public int _totalWaiter;
        /// <summary>
        /// The local player's server seat number, which SetPlayerIndex rotates around. _curNoPlayer
        /// is the seat whose turn it is.
        /// </summary>
        public int _noPlayer;
        /// <summary>
        /// Full turn length, used to scale the progress bar. _timeRemain counts down in Update and
        /// is parked at -1 once the turn has expired.
        /// </summary>
        public int _timeWaiting;
        public float _timeRemain;
        public int _curNoPlayer;
        /// <summary>
        /// Counts BoLuot events since the table was last cleared. When it reaches _totalPlayer - 1,
        /// PlayerBoLuot clears the table.
        /// </summary>
        private int _totalBoLuot;

        // Lưu danh sách các lần đánh bài
        private List<List<int>> _cardThrowList;
        /// <summary>
        /// Guards ClearBoard so it runs once per game. GameFinished sets it back to false.
        /// </summary>
        public bool _isBoardClear;

        //Đăng ký rời bàn.
        private bool regLeave = false;

        /// <summary>
        /// The only audio source handed to SettingDialog. Every sound in this class plays through
        /// it.
        /// </summary>
        private AudioSource mainAudioSource;
        #region Members
        /// <summary>
        /// Shared connection taken from ConnectionManager. reset removes every listener from it,
        /// which stops all handlers in this class.
        /// </summary>
        private SmartFox sfs;
        /// <summary>
        /// Read from the room in Awake and copied to every seat slot.
        /// </summary>
        private string currencyCode;
        #endregion
        /// <summary>
        /// False until LoadCurrentGame finishes. DoQueueCommand holds every queued command while it
        /// is false.
        /// </summary>
        private bool isLoadGameDone;
        /// <summary>
        /// Coroutine of the command that is running now. DoQueueCommand waits on it before starting
        /// the next one.
        /// </summary>
        private Coroutine eventProcess;
        /// <summary>
        /// First-in, first-out list of commands from ResponseReceived, consumed from index 0.
        /// </summary>
        private List<QueueEvent> eventList;

        /// <summary>
        /// Result dialog. GameFinished adds one itemDemLa row per affected seat under panelDemLa,
        /// and ExitTableKetQua destroys the rows again.
        /// </summary>
        public GameObject demLaDialog;
        public GameObject itemDemLa;
        public Transform panelDemLa;

        /// <summary>
        /// The table's gameCash from the last snapshot, printed on each result row.
        /// </summary>
        public double _mucCuoc;
        public float _soLaThua = 0f;
        public double _ketQua;
        public float _tenNguoiChoi;
        /// <summary>
        /// Reused for every result row in GameFinished, so afterwards it holds the note of the last
        /// row built.
        /// </summary>
        public string _ghiChu;

        public ModalPanel modalPanel;

        /// <summary>
        /// Order matters. Without a connection it loads Login and returns before anything else is
        /// set up, leaving sfs null so FixedUpdate skips ProcessEvents. Otherwise listeners, the
        /// queue, the seats and the card pool are all ready before PLAYER_ENTER_ROOM is sent.
        /// </summary>
        private void Awake()
        {
            // Keeps the game loop, and with it ProcessEvents, running while the app is not
            // focused.
            Application.runInBackground = true;

            // Khoi tao
            isLoadGameDone = false;

            // Check request server.
            Waiting.Start();

            // Kiem tra neu da co ket noi
            if (ConnectionManager.IsInitialized)
            {
                sfs = ConnectionManager.Connection;
            }
            else
            {
                // Return to login scene, disconnection or timeout
                AutoFade.LoadLevel("Login");
                return;
            }

            // Config Event.
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            // On resume the client asks for a fresh GAME_STATE snapshot; on retry it shows the
            // waiting indicator again.
            sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
            sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);

            // Chat and room enter/exit events update seats and the owner's start button directly,
            // without going through the command queue.
            sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
            sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);

            // Event Extension
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

            // The queue must exist before the first response arrives. The coroutine polls it every
            // frame.
            eventList = new List<QueueEvent>();
            StartCoroutine(DoQueueCommand());

            // The room's currencyCode variable must exist, otherwise this call fails
            // during Awake.
            currencyCode = sfs.LastJoinedRoom.GetVariable("currencyCode").GetStringValue();
            // Every slot gets the room currency, active or not.
            for (int i = 0; i < _players.Length; ++i)
            {
                _players[i].CurrencyCode = currencyCode;
            }

            GetUserInfoInGame getUserInfoInGame = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
            getUserInfoInGame.GameName = Config.SFS_ZONE_TLMN;

            mainAudioSource = GetComponent<AudioSource>();

            // Replaces SettingDialog's list, so settings changes act on this scene's single audio
            // source.
            List<AudioSource> audioSourcelst = new List<AudioSource>();
            audioSourcelst.Add(mainAudioSource);
            SettingDialog.audioSourceList = audioSourcelst;

            // Builds all 52 cards once. Slot i holds card number i + 9, so every lookup elsewhere
            // subtracts 9. Example: card 60 lives in _cards[51].
            _cards = new GameObject[52];
            for (int i = 0; i < 52; ++i)
            {
                _cards[i] = (GameObject)Instantiate(Resources.Load("Prefaps/TLMN/Card"));
                _cards[i].name = "card " + (i + 1);
                _cards[i].transform.SetParent(_deck.transform);
                _cards[i].transform.position = new Vector3(0, 0);
                _cards[i].transform.localScale = new Vector3(0.4f, 0.4f, 1);

                Card cardTmp = _cards[i].GetComponent<Card>();
                // Rank is ceil(n / 4). Cards 9 to 12 are rank 3, 13 to 16 rank 4, and 57 to 60
                // rank 15.
                cardTmp.cardNumber = i + 9;
                cardTmp.orderInLayer = i;

                // Hidden until dealt, thrown or revealed.
                _cards[i].SetActive(false);
            }

            _cardThrowList = new List<List<int>>();

            // Tạo popup dùng cho client
            modalPanel = ModalPanel.Instance();
            modalPanel.Opacity = 0.2f;
            modalPanel.isCanvasOverlay = true;

            // Thông báo cho server là đã sẵn sàng chơi game.
            PlayerEnterRoom();

            //Cờ check tắt các tính năng introduce, profile, banker. (Mục đích review)
            if (!GameUserData.IsAppReviewFinished())
            {
                // Hides the DisableOnReview object while GameUserData reports the review flag as
                // not finished.
                DisableOnReview.SetActive(false);
            }

            HUDCanvas.Hide();
        }

        /// <summary>
        /// Does nothing outside DANG_CHOI. Otherwise it counts the turn down, fires at most one
        /// automatic action per turn, and redraws the current seat's progress bar.
        /// </summary>
        private void Update()
        {
            if (_gameState != GameState.DANG_CHOI)
            {
                return;
            }

            _timeRemain -= Time.deltaTime;
            // The first frame that reaches zero or just below it snaps to exactly 0. Values at or
            // below -1 are left alone, so the block below does not repeat. Example: 0.01 - 0.02 =
            // -0.01 becomes 0, then -1 in the same frame.
            if (_timeRemain <= 0 && _timeRemain > -1)
            {
                _timeRemain = 0;
            }

            if (_timeRemain == 0)
            {
                // -1 marks this turn as handled until a server command sets a new _timeRemain.
                _timeRemain = -1;

                // Only the local player's own turn sends a request. Other seats just see their bar
                // drain.
                if (_noPlayer == _curNoPlayer)
                {
                    // With no throw on the table, PlayerAutoDanhBai sends the first card of the
                    // sorted hand. Otherwise PlayerAutoBoLuot is sent.
                    if (_cardThrowList.Count == 0)
                    {
                        PlayerAutoDanhBai();
                    }
                    else
                    {
                        PlayerAutoBoLuot();
                    }
                }
            }

            // GetPlayerIndex returns -1 for a seat that no slot shows, and then no bar is drawn.
            int playerIndex = GetPlayerIndex(_curNoPlayer);
            if (playerIndex >= 0)
            {
                Commons.TimerCountDown(_players[playerIndex].progressTimer, _timeWaiting, _timeRemain);
            }
        }

        /// <summary>
        /// SmartFox holds incoming events until ProcessEvents is called, so every listener in this
        /// class runs here, on Unity's main thread, once per fixed step.
        /// </summary>
        private void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }

        /// <summary>
        /// Every extension response stops the waiting indicator, even one whose status is false.
        /// Such a response is then dropped without any other action.
        /// </summary>
        void ResponseReceived(BaseEvent evt)
        {
            // Hide "waiting server" message
            Waiting.Stop();

            // Get response data
            string cmd = (string)evt.Params["cmd"];
            SFSObject pars = (SFSObject)evt.Params["params"];

            bool success = pars.GetBool("status");
            if (!success)
            {
                // handle error or other signals
                return;
            }

            // Thong bao tu server
            if (cmd == "SYREVIA_MESSAGE")
            {
                // The title and message are shown as a popup at once, without waiting for the
                // queue.
                string title = pars.GetUtfString("title");
                string message = pars.GetUtfString("message");

                modalPanel.Show(message, title);

                return;
            }

            // Snapshots bypass the queue. They are applied at once even while earlier commands are
            // still waiting, and LoadCurrentGame then opens the queue.
            if (cmd == "GAME_STATE")
            {
                LoadCurrentGame(pars);
                return;
            }

            // Them vao event queue.
            eventList.Add(new QueueEvent(cmd, pars));
        }

        /// <summary>
        /// Listeners are removed first, so no handler reacts to the dead connection during the
        /// scene change.
        /// </summary>
        private void OnConnectionLost(BaseEvent evt)
        {
            //Chuyển scene
            reset();

            UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        }

        private void OnConnectionResume(BaseEvent evt)
        {
            // The answer arrives as GAME_STATE, which ResponseReceived applies directly to rebuild
            // the whole table.
            sfs.Send(new ExtensionRequest("GAME_STATE", new SFSObject(), sfs.LastJoinedRoom));
        }

        private void OnConnectionRetry(BaseEvent evt)
        {
            // Check request server.
            Waiting.Start();
        }

        /// <summary>
        /// Messages from users without a seat go to PublicMessage at the top of the screen. A
        /// seated sender gets either an icon animation or a chat bubble on their seat for 2
        /// seconds.
        /// </summary>
        private void OnPublicMessage(BaseEvent evt)
        {
            User sender = (User)evt.Params["sender"];
            string message = (string)evt.Params["message"];
            ISFSObject data = (SFSObject)evt.Params["data"];

            // When isIcon is true for a seated sender, the message text itself is used as the
            // animator trigger name.
            bool isIcon = data.GetBool("isIcon");

            int index = GetPlayerIndex(sender.Name);
            if (index < 0)
            {
                PublicMessage(message);
                return;
            }

            if (isIcon)
            {
                //Hiển thị hiệu ứng
                _playerChatAnim.transform.GetChild(index).position = Commons.CenterPosOfRectTransform(_players[index].GetComponent<RectTransform>());
                // The chat animation object has one child per slot index. The child is moved to
                // the sender's seat centre before the trigger fires.
                _playerChatAnim.transform.GetChild(index).GetComponent<Animator>().SetTrigger(message);
            }
            else
            {
                // Hiển thị tin nhắn
                StartCoroutine(Commons.ShowChat(message, _players[index].gameObject, 2f));
            }
        }

        /// <summary>
        /// Puts a new user into the first inactive slot from index 1 up, because slot 0 is the
        /// local player. It stops without changes if an earlier slot already shows that name or
        /// every slot is active. The user becomes a waiter with the first free seat number above
        /// _totalPlayer.
        /// </summary>
        private void OnUserEnterRoom(BaseEvent evt)
        {
            User user = (User)evt.Params["user"];

            for (int i = 1; i < _players.Length; ++i)
            {
                if (_players[i].UserName == user.Name)
                {
                    break;
                }
                else if (!_players[i].IsActive())
                {
                    _players[i].SetActive(true);

                    int noPlayer = _totalPlayer + 1;
                    // Example: _totalPlayer 2 with seats 1, 2 and 3 already stored gives seat 4.
                    // GetPlayerIndex searches every slot by its stored NoPlayer, including
                    // inactive slots.
                    while (GetPlayerIndex(noPlayer) != -1)
                    {
                        noPlayer++;
                    }

                    _players[i].SetPlayerInfo(user);
                    _players[i].SetPlayerExtraInfo(noPlayer, false, false);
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

        /// <summary>
        /// When another user leaves: a seated player (seat number at most _totalPlayer) in a
        /// running game stays on screen, and the method returns early, skipping the owner refresh.
        /// Anyone else is removed and counted off _totalWaiter. When the local user leaves,
        /// ForceLeaveRoom goes to the lobby.
        /// </summary>
        private void OnUserExitRoom(BaseEvent evt)
        {
            User user = (User)evt.Params["user"];
            if (user != sfs.MySelf)
            {
                // Only the first four slots are searched.
                for (int i = 0; i < 4; ++i)
                {
                    if (_players[i].UserName == user.Name)
                    {
                        if (_gameState == GameState.DANG_CHOI && _players[i].NoPlayer <= _totalPlayer)
                        {
                            return;
                        }

                        _totalWaiter--;

                        _players[i].Leave();
                    }
                }

                // A departure can make every remaining slot ready, so the owner's start button is
                // re-evaluated.
                if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
                {
                    _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                    _btnReady.GetComponent<Button>().interactable = canStart();
                }
            }
            else
            {
                StartCoroutine(ForceLeaveRoom());
            }
        }

        /// <summary>
        /// Called before every scene change away from this table: connection lost, voluntary leave
        /// and forced leave.
        /// </summary>
        private void reset()
        {
            // Remove các event.
            sfs.RemoveAllEventListeners();
        }

        // Xu ly event tu Server gui xuong.
        IEnumerator DoQueueCommand()
        {
            // Runs for the life of the component. A command starts only when the queue is
            // non-empty and a snapshot has been loaded. If the previous command's coroutine is
            // still running, it is awaited first, so commands run strictly in arrival order. At
            // most one command starts per frame.
            while (true)
            {
                if (eventList.Count > 0 && isLoadGameDone)
                {
                    if (eventProcess != null)
                    {
                        // Yielding a Coroutine waits until it finishes. A coroutine that has
                        // already finished resumes at once.
                        yield return eventProcess;
                    }

                    eventProcess = StartCoroutine(DoCommand(eventList[0].Command, eventList[0].Params));
                    eventList.RemoveAt(0);
                }
                yield return null;
            }
        }

        #region Message Processing Methods
        /// <summary>
        /// Maps a queued command name to its handler. Almost every handler is synchronous, so the
        /// queue only waits until the next frame. Unknown names are ignored.
        /// </summary>
        IEnumerator DoCommand(string cmd, SFSObject pars)
        {
            switch (cmd)
            {
                case "GAME_STATE":
                    LoadCurrentGame(pars);
                    break;
                case "PLAYER_DANH_BAI":
                    PlayerDanhBai(pars);
                    break;
                case "PLAYER_BO_LUOT":
                    PlayerBoLuot(pars);
                    break;
                case "GAME_WAIT_PLAYER":
                    GameWaitPlayer();
                    break;
                case "GAME_WAITING":
                    GameWaiting(pars);
                    break;
                case "GAME_START":
                    GameStart(pars);
                    break;
                case "GAME_FINISH":
                    GameFinished(pars);
                    break;
                case "PLAYER_READY":
                    PlayerReady(pars);
                    break;
                case "PLAYER_EARN_EXP":
                    // Started as a separate coroutine, so its delays of one second and more do not
                    // hold the queue. Later commands can run while the exp effect plays.
                    StartCoroutine(PlayerEarnExp(pars));
                    break;
                case "PLAYER_CHANGE_CASH":
                    PlayerChangeCash(pars);
                    break;
                case "ONLINE_GIFT_START":
                    OnlineGiftStart(pars);
                    break;

                case "PLAYER_CHANGE_STATE":
                    // Friend-list commands are forwarded to UserFriends with their fields read
                    // straight from the params.
                    UserFriends.UpdateFriendState(pars.GetUtfString("userId"), pars.GetInt("state"));
                    break;

                case "FRIEND_REQUEST_NOTIFY":
                    UserFriends.AddFriendRequest(pars.GetUtfString("userId"), pars.GetUtfString("username"), pars.GetUtfString("displayName"), pars.GetFloat("star"), pars.GetUtfString("avatar"), pars.GetInt("state"));
                    break;

                case "USER_RELATIONSHIP_UPDATE":
                    UserFriends.ChangeUserRelation(pars.GetUtfString("userId"), pars.GetInt("action"));
                    break;

                default:
                    break;
            }

            yield return null;
        }
        #endregion

        /// <summary>
        /// Sent once from Awake with empty params, telling the server this client is in the room.
        /// </summary>
        private void PlayerEnterRoom()
        {
            sfs.Send(new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Rebuilds the table from a GAME_STATE snapshot. It sets the title and bet, timers, quick
        /// chat and SMS settings and every seat; in DANG_CHOI it also rebuilds the local hand and
        /// every throw on the table. It does not run through the queue. It ends by setting
        /// isLoadGameDone, which releases the commands waiting in DoQueueCommand.
        /// </summary>
        private void LoadCurrentGame(SFSObject pars)
        {
            isLoadGameDone = false;

            // The DemLa room variable picks the title form here. GameFinished reads it again to
            // decide whether the result dialog is shown.
            bool isDemLa = sfs.LastJoinedRoom.GetVariable("DemLa").GetBoolValue();
            if (isDemLa)
            {
                _txtTableName.text = string.Format("TLMN - B{0} - đếm lá - cược {1:N0}",
                    sfs.LastJoinedRoom.Id,
                    pars.GetDouble("gameCash"));
            }
            else
            {
                _txtTableName.text = string.Format("TLMN - B{0} - nhất ăn tất - cược {1:N0}",
                   sfs.LastJoinedRoom.Id,
                   pars.GetDouble("gameCash"));
            }
            _mucCuoc = pars.GetDouble("gameCash");

            _timeWaiting = pars.GetInt("timeWaiting");
            // The integer from the snapshot is cast directly to GameState.
            _gameState = (GameState)pars.GetInt("gameState");

            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chatManager.SetQuickChatList(pars.GetUtfStringArray("quickChatList").ToList<string>());

            QuickSMS.number = pars.GetUtfString("smsNumber");
            QuickSMS.content = pars.GetUtfString("smsContent");

            _noPlayer = pars.GetInt("noPlayer");
            _totalPlayer = pars.GetInt("totalPlayer");
            _totalWaiter = pars.GetInt("totalWaiter");
            // The pass count is rebuilt from the snapshot below, not added to the old one.
            _totalBoLuot = 0;
            // So are the played cards: the snapshot's table replaces the old one.
            foreach (List<int> cardThrow in _cardThrowList)
            {
                // Every card of every old throw is hidden before the list is emptied, so nothing
                // from the previous table stays on screen.
                cardThrow.ForEach(card => _cards[card - 9].SetActive(false));
            }
            _cardThrowList.Clear();

            ISFSArray arrPlayerInGame = pars.GetSFSArray("playerInGame");
            for (int i = 0; i < arrPlayerInGame.Count; ++i)
            {
                ISFSObject player = arrPlayerInGame.GetSFSObject(i);

                int playerNoPlayer = player.GetInt("noPlayer");
                // Seats are rotated over players plus waiters, so the local player lands on slot
                // 0. Example: local seat 3 with 4 people puts seat 1 on slot 2.
                int curIndex = SetPlayerIndex(playerNoPlayer, _totalPlayer + _totalWaiter);

                _players[curIndex].SetActive(true);

                // Seat numbers above _totalPlayer are waiters. They get no ready flag, no card
                // back and no BoLuot flag.
                if (playerNoPlayer <= _totalPlayer)
                {
                    _players[curIndex].SetPlayerInfo(
                        player.GetUtfString("userID"), //user_id
                        player.GetUtfString("userName"), //user_name
                        player.GetUtfString("displayName"),
                        player.GetDouble("userCash"), //cash
                        player.GetUtfString("userAvatar"), //avatar
                        player.GetInt("sex"), //Gioi tinh.
                        player.GetInt("vipID"),
                        player.GetDouble("star"),
                        player.GetBool("isReady"));

                    _players[curIndex].SetPlayerExtraInfo(playerNoPlayer, player.GetBool("isConfirm"), player.GetBool("boLuot"));

                    // Other seated players in a running game show a card back, because only the
                    // local hand is sent.
                    if (_gameState == GameState.DANG_CHOI && playerNoPlayer != _noPlayer)
                    {
                        _players[curIndex].cardBack.SetActive(true);
                    }

                    // Rebuilding the BoLuot count from the snapshot keeps PlayerBoLuot's clearing
                    // threshold in step with the table.
                    if (_players[curIndex].BoLuot)
                    {
                        _totalBoLuot++;
                    }
                }
                else
                {
                    // Waiter.
                    _players[curIndex].SetPlayerInfo(
                        player.GetUtfString("userID"), //user_id
                        player.GetUtfString("userName"), //user_name
                        player.GetUtfString("displayName"),
                        player.GetDouble("userCash"), //cash
                        player.GetUtfString("userAvatar"), //avatar
                        player.GetInt("sex"), //Gioi tinh.
                        player.GetInt("vipID"),
                        player.GetDouble("star"),
                        false);

                    _players[curIndex].SetPlayerExtraInfo(playerNoPlayer, false, false);
                }
            }

            if (_gameState == GameState.DANG_CHOI)
            {
                // Restarts the Update countdown from the server's remaining time.
                _timeRemain = pars.GetFloat("timeRemain");
                _curNoPlayer = pars.GetInt("curNoPlayer");

                // Only a seated local player gets a hand. A waiter watching a running game gets
                // none.
                if (_noPlayer <= _totalPlayer)
                {
                    // Marks the local player as taking part, which GameFinished checks before
                    // increasing the stored zone counter.
                    _players[0].IsReady = true;

                    // Mã bài.
                    _players[0].CardInHand = pars.GetIntArray("cardInHand").ToList<int>();
                    for (int i = 0; i < _players[0].CardInHand.Count; ++i)
                    {
                        int index = _players[0].CardInHand[i];

                        // Cards start at the origin, and MoveUserCardToPos then animates them into
                        // the hand.
                        _cards[index - 9].SetActive(true);
                        _cards[index - 9].transform.position = new Vector3(0, 0);
                        Card cardTmp = _cards[index - 9].GetComponent<Card>();
                        cardTmp.cardState = CardState.IN_USER;
                        cardTmp.inUser = true;
                        cardTmp.wasSelected = false;
                    }
                    // The hand is sorted before it is laid out, as at the deal.
                    _players[0].CardInHand.Sort();
                    MoveUserCardToPos(0);

                    // On the local turn the play button is visible but not interactable until a
                    // card is selected.
                    if (_noPlayer == _curNoPlayer)
                    {
                        _btnDanhBai.SetActive(true);
                        _btnDanhBai.GetComponent<Button>().interactable = false;

                        _btnBoLuot.SetActive(true);
                    }
                }

                // Lay gan cac la bai.
                ISFSArray arrCardThrowList = pars.GetSFSArray("cardThrowList");
                // Each entry is one throw, in order. The last entry is what CanThrow and
                // GuideCardToThrow compare against, and each throw gets a higher draw depth than
                // the one before.
                for (int i = 0; i < arrCardThrowList.Count; ++i)
                {
                    List<int> cardThrowList = arrCardThrowList.GetIntArray(i).ToList<int>();

                    for (int j = 0; j < cardThrowList.Count; ++j)
                    {
                        _cards[cardThrowList[j] - 9].SetActive(true);
                        _cards[cardThrowList[j] - 9].transform.position = new Vector3(0, 0);
                    }

                    _cardThrowList.Add(cardThrowList);
                    MoveThrowCardToPos(cardThrowList, string.Empty);
                }
            }
            else if (_gameState == GameState.CHO_CHOI)
            {
                // In CHO_CHOI the owner's button starts the game once canStart allows it; for
                // everyone else it toggles ready.
                _btnReady.SetActive(true);

                // Nếu là chủ bàn thì sẽ hiển thị nút bắt đầu.
                if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
                {
                    _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                    _btnReady.GetComponent<Button>().interactable = canStart();
                }
                else
                {
                    _btnReady.GetComponent<Button>().interactable = true;

                    // Là người chơi
                    if (_players[0].IsReady)
                    {
                        _btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
                    }
                    else
                    {
                        _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                    }
                }
            }
            else if (_gameState == GameState.CHO_THEM_NGUOI)
            {
                // Xóa toàn bộ các nước.
                GameWaitPlayer();
            }

            // Online gift state is restored only when the snapshot carries it.
            if (pars.ContainsKey("onlineGiftInfo"))
            {
                onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
            }

            isLoadGameDone = true;
        }

        /// <summary>
        /// Used only for the owner's start button. It counts active slots and set ready flags over
        /// slot 1 and up, leaving out the local player. A start is allowed when the two counts
        /// match and at least one other slot is active. Example: two active and both ready gives
        /// true; two active and one ready gives false.
        /// </summary>
        private bool canStart()
        {
            int allPlayerCount = 0;
            int hasReadyPlayerCount = 0;
            for (int i = 1; i < _players.Length; i++)
            {
                if (_players[i].IsActive())
                {
                    allPlayerCount++;
                }

                if (_players[i].IsReady)
                {
                    hasReadyPlayerCount++;
                }
            }

            return allPlayerCount == hasReadyPlayerCount && allPlayerCount > 0;
        }

        /// <summary>
        /// Applies one PLAYER_READY change to the slot with that user name. For the local player's
        /// own change, the button label is refreshed and ClearBoard removes the last game's cards.
        /// For the owner, the button's interactable state is recomputed after any change.
        /// </summary>
        private void PlayerReady(SFSObject pars)
        {
            string userName = pars.GetUtfString("userName");
            bool isReady = pars.GetBool("isReady");

            for (int i = 0; i < _players.Length; i++)
            {
                if (_players[i].UserName == userName)
                {
                    _players[i].IsReady = isReady;

                    if (i == 0)
                    {
                        _btnReady.SetActive(true);
                        // The owner keeps the start label here. Its interactable state is set
                        // after the loop, once the new ready flag is stored.
                        if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
                        {
                            _btnReady.GetComponentInChildren<Text>().text = "BẮT ĐẦU";
                        }
                        else
                        {
                            _btnReady.GetComponent<Button>().interactable = true;

                            // Là người chơi
                            if (_players[0].IsReady)
                            {
                                _btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
                            }
                            else
                            {
                                _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                            }
                        }
                        // Because of _isBoardClear, this clears the cards only the first time
                        // after a game.
                        ClearBoard();
                    }

                    break;
                }
            }

            if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
            {
                _btnReady.GetComponent<Button>().interactable = canStart();
            }
        }

        /// <summary>
        /// Sent when the turn timer runs out on an empty table. CardInHand is sorted at the deal
        /// and after a snapshot, and removals keep that order, so this sends the lowest card
        /// number.
        /// </summary>
        private void PlayerAutoDanhBai()
        {
            List<int> card = new List<int>();
            card.Add(_players[0].CardInHand[0]);

            ISFSObject pars = SFSObject.NewInstance();
            pars.PutIntArray("cardThrow", card.ToArray());

            sfs.Send(new ExtensionRequest("PLAYER_DANH_BAI", pars, sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Sent with empty params when the turn timer runs out while a throw is on the table.
        /// </summary>
        private void PlayerAutoBoLuot()
        {
            ISFSObject pars = SFSObject.NewInstance();
            sfs.Send(new ExtensionRequest("PLAYER_BO_LUOT", pars, sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Applies one play. The thrown cards become the new top throw, leave the local hand if the
        /// thrower is local, and move to the table; the turn then passes to curNoPlayer with a new
        /// timer. When the turn reaches the local player, the play button is enabled only if a card
        /// is still selected, and GuideCardToThrow preselects a hint.
        /// </summary>
        private void PlayerDanhBai(SFSObject pars)
        {
            Commons.SoundPlay(Audios.AUDIO_HA_BAI, mainAudioSource);

            // Them vao la danh bai.
            _curNoPlayer = pars.GetInt("noPlayer");

            List<int> cardThrow = pars.GetIntArray("cardThrow").ToList<int>();
            _cardThrowList.Add(cardThrow);

            // The thrower's slot is taken before _curNoPlayer is overwritten with the next seat,
            // so the timer reset below clears the thrower's bar rather than the next player's.
            int userIndex = GetPlayerIndex(_curNoPlayer);
            if (_noPlayer == _curNoPlayer)
            {
                for (int i = 0; i < cardThrow.Count; ++i)
                {
                    //Xóa đi vị trí để Move
                    _players[0].CardInHand.Remove(cardThrow[i]);

                    // NO_NEED and inUser false stop the thrown card being handled as part of the
                    // hand.
                    Card cardTmp = _cards[cardThrow[i] - 9].GetComponent<Card>();
                    cardTmp.cardState = CardState.NO_NEED;
                    cardTmp.inUser = false;
                    cardTmp.wasSelected = false;
                }

                _btnDanhBai.SetActive(false);
                _btnBoChon.SetActive(false);
                _btnBoLuot.SetActive(false);
                // Closes the gaps left by the removed cards.
                MoveUserCardToPos(0);
                Commons.Vibrate();
            }
            else
            {
                for (int i = 0; i < cardThrow.Count; ++i)
                {
                    // Another player's cards appear at that player's seat and are then moved to
                    // the table, so the throw animates out of the thrower.
                    _cards[cardThrow[i] - 9].transform.position = _players[userIndex].transform.position;
                    _cards[cardThrow[i] - 9].SetActive(true);
                }
            }

            // userMessageAffect is optional. Without it, no text is shown over the throw.
            string message = string.Empty;
            if (pars.ContainsKey("userMessageAffect"))
            {
                message = pars.GetUtfString("userMessageAffect");
            }

            //Tien hanh draw
            MoveThrowCardToPos(cardThrow, message);

            // Reset toan bo timer sau moi lan danh luot/danh bai.
            _players[userIndex].progressTimer.fillAmount = 0;

            // noPlayer and curNoPlayer are separate keys: the first is who played, this one is
            // whose turn comes next.
            _curNoPlayer = pars.GetInt("curNoPlayer");
            _timeRemain = pars.GetFloat("timeRemain");

            //Neu mình đánh bài
            if (_noPlayer == _curNoPlayer && _players[0].CardInHand.Count > 0)
            {
                _btnDanhBai.SetActive(true);

                // Kiểm tra xem có lá nào được chọn không?
                bool isBtnDanhBai = false;
                // A selection made before this command arrived is kept and can be sent straight
                // away.
                for (int i = 0; i < _players[0].CardInHand.Count; ++i)
                {
                    Card cardTmp = _cards[_players[0].CardInHand[i] - 9].GetComponent<Card>();            
                    if (cardTmp.wasSelected)
                    {
                        isBtnDanhBai = true;
                        break;
                    }
                }

                _btnDanhBai.GetComponent<Button>().interactable = isBtnDanhBai;
                _btnBoChon.SetActive(isBtnDanhBai);
                _btnBoLuot.SetActive(true);

                // Cân nhắc đoạn này.
                GuideCardToThrow();
            }
        }

        /// <summary>
        /// Applies one BoLuot. Any cash changes it carries are shown, the seat is flagged, and the
        /// local controls are reset if the seat is local. After _totalPlayer - 1 such events the
        /// table is cleared and the flags reset. Example: in a four-seat game the third event
        /// clears it; in a two-seat game the first does. The turn then moves to curNoPlayer.
        /// </summary>
        private void PlayerBoLuot(SFSObject pars)
        {
            _curNoPlayer = pars.GetInt("noPlayer");

            // userAffect lists seats whose cash changed with this event. Each gets its new balance
            // and an amount effect without a message.
            if (pars.ContainsKey("userAffect"))
            {
                ISFSArray arrPlayers = pars.GetSFSArray("userAffect");
                for (int i = 0; i < arrPlayers.Count; ++i)
                {
                    ISFSObject player = arrPlayers.GetSFSObject(i);
                    int noPlayer = player.GetInt("noPlayer");
                    int curIndex = GetPlayerIndex(noPlayer);

                    _players[curIndex].UserCash = player.GetDouble("userCash");

                    double curCashAffect = player.GetDouble("userCashAffect");
                    ShowCashAffect(curIndex, string.Empty, curCashAffect);
                }
            }

            int userIndex = GetPlayerIndex(_curNoPlayer);
            _players[userIndex].BoLuot = true;

            if (_noPlayer == _curNoPlayer)
            {
                _btnDanhBai.SetActive(false);
                _btnBoChon.SetActive(false);
                _btnBoLuot.SetActive(false);

                // Update lai vi tri va bo chon tat ca card.
                foreach (var card in _players[0].CardInHand)
                {
                    // Selections are cleared so no card stays raised in the relaid hand.
                    _cards[card - 9].GetComponent<Card>().wasSelected = false;
                }

                MoveUserCardToPos(0);
            }

            _totalBoLuot++;
            if (_totalBoLuot >= _totalPlayer - 1)
            {
                // Every thrown card is hidden again; its object stays in _cards for the next deal.
                for (int i = 0; i < _cardThrowList.Count; ++i)
                {
                    for (int j = 0; j < _cardThrowList[i].Count; ++j)
                    {
                        _cards[_cardThrowList[i][j] - 9].SetActive(false);
                    }
                }

                _cardThrowList.Clear();

                // Khoi tao toan bo boLuot neu thoa dieu kien.
                for (int i = 0; i < _totalPlayer; ++i)
                {
                    // Seat numbers 1 to _totalPlayer are the seated players, so waiters' flags are
                    // not touched.
                    int noPlayer = i + 1;

                    int tmpIndex = GetPlayerIndex(noPlayer);

                    _players[tmpIndex].BoLuot = false;
                }

                _totalBoLuot = 0;
            }

            // Reset toan bo timer sau moi lan danh luot/danh bai.
            _players[userIndex].progressTimer.fillAmount = 0;

            _curNoPlayer = pars.GetInt("curNoPlayer");
            _timeRemain = pars.GetFloat("timeRemain");
            if (_noPlayer == _curNoPlayer && _players[0].CardInHand.Count > 0)
            {
                _btnDanhBai.SetActive(true);

                // Kiểm tra xem có lá nào được chọn không?
                bool isBtnDanhBai = false;
                for (int i = 0; i < _players[0].CardInHand.Count; ++i)
                {
                    Card cardTmp = _cards[_players[0].CardInHand[i] - 9].GetComponent<Card>();
                    if (cardTmp.wasSelected)
                    {
                        isBtnDanhBai = true;
                        break;
                    }
                }

                _btnDanhBai.GetComponent<Button>().interactable = isBtnDanhBai;
                _btnBoChon.SetActive(isBtnDanhBai);

                // With the table just cleared there is no throw to answer. The BoLuot button is
                // hidden, and GuideCardToThrow, which reads the last throw, is not called.
                if (_cardThrowList.Count > 0)
                {
                    _btnBoLuot.SetActive(true);

                    // Cân nhắc đoạn này.
                    GuideCardToThrow();
                }
                else
                {
                    _btnBoLuot.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Updates one seat's balance and shows the change together with the server's message,
        /// which is read here without checking that it exists.
        /// </summary>
        private void PlayerChangeCash(SFSObject pars)
        {
            int noPlayer = pars.GetInt("noPlayer");
            int playerIndex = GetPlayerIndex(noPlayer);

            double cashAffect = pars.GetDouble("userCashAffect");

            _players[playerIndex].UserCash = pars.GetDouble("userCash");

            string message = pars.GetUtfString("userMessageAffect");
            ShowCashAffect(playerIndex, message, cashAffect);
        }

        /// <summary>
        /// Runs when the local user is reported as leaving the room. It hides the ready button,
        /// waits three seconds, removes the listeners and loads the lobby.
        /// </summary>
        private IEnumerator ForceLeaveRoom()
        {
            _btnReady.SetActive(false);
            yield return new WaitForSeconds(3);
            reset();
            AutoFade.LoadLevel("Syrevia Lobby");
        }

        /// <summary>
        /// Looks for cards in the local hand that could answer the last throw. If any are found, it
        /// selects exactly those cards and enables the play button. It works on a sorted copy of
        /// the hand; the positions returned index that copy and are mapped to card objects through
        /// cardGroup. When nothing is found, the current selection is left as it was. A single card
        /// below rank 15 gets no hint.
        /// </summary>
        private void GuideCardToThrow()
        {
            //Tạo bản copy và sort lại. Không đụng vào cardHand.
            List<int> cardGroup = new List<int>(_players[0].CardInHand);
            cardGroup.Sort();

            List<int> viTri = new List<int>();
            List<int> cardThrowCurList = _cardThrowList[_cardThrowList.Count - 1];
            // Sorts the stored top throw in place, so later reads of _cardThrowList see it sorted.
            cardThrowCurList.Sort();
            int size = cardThrowCurList.Count;

            // Bắt đầu xem có gì tương thích.
            if (size == 1)
            {
                // Card numbers above 56 are rank 15. Against a single rank-15 card it first tries
                // three consecutive pairs from the lowest card, then four cards of one rank.
                if (cardThrowCurList[0] > 56)
                {
                    // Đánh 2.
                    viTri = ListIndexOfDoiThong(cardGroup, 3, 0);

                    // Nếu không có đôi thông thì xem 4 bích, tép, nhép có không.
                    if (viTri.Count == 0)
                    {
                        int tuQuyIndex = IndexOfTuQuy(cardGroup);
                        if (tuQuyIndex >= 0)
                        {
                            // IndexOfTuQuy returns the first of four adjacent cards of equal rank
                            // in the sorted copy, so the set is that position and the next three.
                            viTri = new List<int>() { tuQuyIndex, tuQuyIndex + 1, tuQuyIndex + 2, tuQuyIndex + 3 };
                        }
                    }
                }
            }
            else
            {
                /**
                Bản chất xếp hạng của sám, tứ q hay đôi thông cũng đều là xếp hạng theo card cao nhất
                Vì vậy:
                Muốn tìm sảm thì xem card cao nhất.
                Muốn tìm tứ q thì xem có tướng ứng không
                Muốn tìm đôi thông thì xem thử trùng nhau ...
                */
                PairType pairType = GetPairType(cardThrowCurList);
                // A pair or triple of rank 15 is on the table. A triple gets no hint and returns
                // before the hand is relaid. A pair is answered with four cards of one rank, or
                // else four consecutive pairs.
                if (pairType == PairType.NGANG && cardThrowCurList[0] > 56)
                {
                    // Đi chú, ko cần tìm
                    if (size > 2)
                    {
                        return;
                    }

                    int tuQuyIndex = IndexOfTuQuy(cardGroup);
                    if (tuQuyIndex >= 0)
                    {
                        viTri = new List<int>() { tuQuyIndex, tuQuyIndex + 1, tuQuyIndex + 2, tuQuyIndex + 3 };
                    }
                    else
                    {
                        viTri = ListIndexOfDoiThong(cardGroup, 4, 0);
                    }
                }
                else if (pairType == PairType.DOI_THONG)
                {
                    // Asks for the same number of pairs with a higher top card; size / 2 is the
                    // pair count, so six cards means three pairs. If three pairs cannot be
                    // matched, four pairs above the same top card are tried.
                    viTri = ListIndexOfDoiThong(cardGroup, size / 2, cardThrowCurList[size - 1]);

                    // Dau ra la 3 doi thong, nhung hien tai 4 doi thong
                    if (viTri.Count == 0 && size == 6)
                    {
                        viTri = ListIndexOfDoiThong(cardGroup, 4, cardThrowCurList[size - 1]);
                    }
                }
                else if (pairType == PairType.DOC)
                {
                    // A run of the same length whose top card beats the table's top card number.
                    viTri = ListIndexOfDoc(cardGroup, size, cardThrowCurList[size - 1]);
                }
                else if (pairType == PairType.NGANG)
                {
                    // A set of the same size, all of one rank, with a higher top card.
                    viTri = ListIndexOfNgang(cardGroup, size, cardThrowCurList[size - 1]);
                }
            }

            if (viTri.Count > 0)
            {
                // The selection is rewritten across the whole hand, so any earlier selection
                // outside the hint is cleared.
                for (int i = 0; i < cardGroup.Count; ++i)
                {
                    Card cardTmp = _cards[cardGroup[i] - 9].GetComponent<Card>();
                    if (viTri.Contains(i))
                    {
                        cardTmp.wasSelected = true;
                    }
                    else
                    {
                        cardTmp.wasSelected = false;
                    }
                }

                _btnBoChon.SetActive(true);
                _btnDanhBai.SetActive(true);
                _btnDanhBai.GetComponent<Button>().interactable = true;
            }

            // Relays the hand so that selected cards are drawn raised.
            MoveUserCardToPos(0);
        }

        // TÌM TỨ QUÝ
        private int IndexOfTuQuy(List<int> cardList)
        {
            // Finds four cards of one rank. With sorted ranks, value[i] == value[i + 3] means
            // positions i to i + 3 all share a rank. It returns the first such i, or -1, and fewer
            // than four cards gives -1. Example: ranks 3, 5, 5, 5, 5, 9 give 1. GetListValue sorts
            // cardList in place, so the index refers to the sorted order.
            if (cardList.Count < 4)
            {
                return -1;
            }

            List<int> cardValue = GetListValue(cardList);

            int kq = -1;

            // The bound stops at the last window of four cards.
            for (int i = 0; i < cardValue.Count - 3; ++i)
            {
                if (cardValue[i] == cardValue[i + 3])
                {
                    kq = i;
                    break;
                }
            }

            if (kq < 0) return -1;

            return kq;
        }

        // TÌM ĐÔI THÔNG.
        private List<int> ListIndexOfDoiThong(List<int> cardList, int size, int maxValue)
        {
            // Returns positions in the sorted cardList of size consecutive pairs, searching around
            // the first card above maxValue, or an empty list. maxValue is a card number, and 0
            // lets any card start the search. Fewer than 2 * size cards returns empty at once.
            // Example: size 3, maxValue 0, ranks 3,3,4,4,5,5,7 gives 0,1 then 2,3 then 4,5, and
            // the scan stops at six positions.
            if (cardList.Count / 2 < size)
            {
                return new List<int>();
            }

            List<int> cardValue = GetListValue(cardList);

            // Lay len vi tri can dam, sau do giam xuong.
            int pos = -1;
            for (int i = 0; i < cardList.Count; ++i)
            {
                // cardList has just been sorted by GetListValue, so pos is the lowest card that
                // beats maxValue.
                if (cardList[i] > maxValue)
                {
                    pos = i;
                    break;
                }
            }

            if (pos < 0)
            {
                return new List<int>();
            }

            int doiThongPos = pos;
            if (doiThongPos < 0)
            {
                doiThongPos = 0;
            }
            else
            {
                // Steps back from pos while the rank equals pos's rank, so the scan starts no
                // later than the first card of that rank.
                while (doiThongPos > 0)
                {
                    if (cardValue[doiThongPos] == cardValue[pos])
                    {
                        doiThongPos--;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // Kiểm tra
            if (doiThongPos + size * 2 > cardValue.Count)
            {
                // Too few cards remain from the start position to hold size pairs.
                return new List<int>();
            }

            List<int> viTri = new List<int>();
            for (int i = doiThongPos; i < cardValue.Count - 1; ++i)
            {
                if (viTri.Count == size * 2)
                {
                    break;
                }

                // A pair at i. If its rank is more than one above the last pair's rank, the run
                // restarts with this pair.
                if (cardValue[i] == cardValue[i + 1])
                {
                    if (viTri.Count > 0 && cardValue[viTri[viTri.Count - 1]] + 1 < cardValue[i])
                    {
                        viTri.Clear();
                    }

                    viTri.Add(i);
                    viTri.Add(i + 1);
                    // Skips the pair's second card and any further cards of the same rank, so
                    // three of a rank count as one pair.
                    i++;

                    while (i < cardValue.Count - 1 && cardValue[viTri[viTri.Count - 1]] == cardValue[i + 1])
                    {
                        i++;
                    }
                }
                else
                {
                    // A rank with a single card breaks the run, and the scan stops once too few
                    // cards remain for size pairs.
                    viTri.Clear();

                    if (i + size * 2 > cardValue.Count)
                    {
                        break;
                    }
                }
            }

            if (viTri.Count < size * 2)
            {
                //Có size đôi nhưng kích thước không đủ
                return new List<int>();
            }

            // A run of pairs cannot reach the top rank.
            if (cardValue[viTri[viTri.Count - 1]] == 15)
            {
                return new List<int>();
            }

            // If the card at pos is higher than the last chosen card, the last chosen position is
            // replaced by pos.
            if (cardList[viTri[viTri.Count - 1]] < cardList[pos])
            {
                viTri[viTri.Count - 1] = pos;
            }

            return viTri;
        }

        //TÌM SẢNH
        private List<int> ListIndexOfDoc(List<int> cardList, int size, int maxValue)
        {
            // Returns positions in the sorted cardList of size cards of consecutive ranks,
            // searching near the first card above maxValue that is not rank 15, or an empty list.
            // Example: cards 13, 17, 21, 25, 29 (ranks 4 to 8) against a three-card run topped by
            // card 20. pos is card 21 at index 2, the start walks back to 0, and the result is 0,
            // 1, 2: ranks 4 to 6, topped by 21.
            if (cardList.Count < size)
            {
                return new List<int>();
            }

            List<int> cardValue = GetListValue(cardList);

            // Lay len vi tri can dam, sau do giam xuong.
            int pos = -1;
            for (int i = 0; i < cardList.Count; ++i)
            {
                // Rank-15 cards, numbers 57 and up, are never taken as the starting point.
                if (cardList[i] > maxValue && cardList[i] < 57)
                {
                    pos = i;
                    break;
                }
            }

            if (pos < 0)
            {
                return new List<int>();
            }

            int docPos = pos;
            if (docPos < 0)
            {
                docPos = 0;
            }
            else
            {
                while (docPos > 0)
                {
                    // Walks back while the rank is at least pos's rank minus size - 1, the lowest
                    // rank a run ending at pos could start from.
                    if (cardValue[docPos] >= cardValue[pos] - size + 1)
                    {
                        docPos--;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // If the walk stopped on a rank too low to join such a run, it steps forward one.
            if (cardValue[docPos] <= cardValue[pos] - size)
            {
                docPos++;
            }

            if (docPos + size > cardValue.Count)
            {
                return new List<int>();
            }

            List<int> viTri;
            viTri = new List<int>() { docPos };
            for (int i = docPos; i < cardValue.Count - 1; ++i)
            {
                if (viTri.Count == size)
                {
                    break;
                }

                // A rank one higher extends the run, an equal rank is skipped, and any gap
                // restarts the run at the next card.
                if (cardValue[i] + 1 == cardValue[i + 1])
                {
                    viTri.Add(i + 1);
                    continue;
                }
                else if (cardValue[i] == cardValue[i + 1])
                {
                    continue;
                }

                viTri = new List<int>
                {
                    i + 1
                };

                if (i + size > cardValue.Count)
                {
                    break;
                }
            }


            // A run shorter than size, or one that reaches rank 15, is rejected.
            if (viTri.Count < size || cardValue[viTri[viTri.Count - 1]] == 15)
            {
                return new List<int>();
            }

            // If the card at pos is higher than the run's last card, pos takes the last place.
            if (cardList[viTri[viTri.Count - 1]] < cardList[pos])
            {
                viTri[viTri.Count - 1] = pos;
            }

            return viTri;
        }

        //TÌM NGANG
        private List<int> ListIndexOfNgang(List<int> cardList, int size, int maxValue)
        {
            // Returns positions of size cards of one rank in the sorted cardList, searching from
            // just below the first card above maxValue, or an empty list. Example: against a pair
            // topped by card 20, hand cards 18, 19, 22, 23 (ranks 5, 5, 6, 6). pos is 2, the start
            // is 1, the first window of two equal ranks begins at 2, and the result is 2, 3.
            if (cardList.Count < size)
            {
                return new List<int>();
            }

            List<int> cardValue = GetListValue(cardList);
            int pos = -1;
            for (int i = 0; i < cardList.Count; ++i)
            {
                if (cardList[i] > maxValue)
                {
                    pos = i;
                    break;
                }
            }
            if (pos < 0)
            {
                return new List<int>();
            }

            // Starts one before pos and walks back over cards that share pos's rank. When pos is 0
            // the start is 0.
            int ngangPos = pos - 1;
            if (ngangPos < 0)
            {
                ngangPos = 0;
            }
            else
            {
                while (ngangPos > 0)
                {
                    if (cardValue[ngangPos] == cardValue[pos])
                    {
                        ngangPos--;
                    }
                    else
                    {
                        break;
                    }
                }
            }


            if (ngangPos + size > cardValue.Count)
            {
                return new List<int>();
            }


            int viTriBatDau = -1;
            for (int i = ngangPos; i < cardValue.Count - size + 1; ++i)
            {
                // In sorted ranks, a window's first and last entries are equal only when the whole
                // window is one rank.
                if (cardValue[i] == cardValue[i + size - 1])
                {
                    viTriBatDau = i;
                    break;
                }
            }

            if (viTriBatDau < 0)
            {
                return new List<int>();
            }
            else
            {
                List<int> viTri = new List<int>();
                for (int i = 0; i < size; ++i)
                {
                    viTri.Add(i + viTriBatDau);
                }


                // If the card at pos is higher than the set's last card, pos takes the last place.
                if (cardList[viTri[viTri.Count - 1]] < cardList[pos])
                {
                    viTri[viTri.Count - 1] = pos;
                }

                return viTri;
            }
        }

        /// <summary>
        /// Entry point for the leave control. A seated player in a running game only toggles
        /// regLeave through a confirm dialog, and GameWaitPlayer or GameWaiting performs the leave
        /// later. Anyone else leaves at once.
        /// </summary>
        public void PlayerLeaveRoom()
        {
            if (_players[0].NoPlayer <= _totalPlayer && _gameState == GameState.DANG_CHOI)
            {
                string message = "Bạn đăng ký rời bàn khi hết ván?";
                // A second press while registered offers to cancel the registration instead.
                if (regLeave)
                {
                    message = "Bạn hủy đăng ký rời bàn?";
                }

                modalPanel.Show(message, string.Empty, false, "ĐỒNG Ý", "HUỶ", regLeaveOk_OnClick, regLeaveCancel_OnClick);
            }
            else
            {
                // Listeners go first, so none of this scene's handlers react to events arriving
                // during the leave.
                reset();
                sfs.Send(new LeaveRoomRequest());
                AutoFade.LoadLevel("Syrevia Lobby");
            }
        }

        /// <summary>
        /// Enters CHO_THEM_NGUOI. It empties every other slot, hides the ready button, clears the
        /// board and starts the dot animation. A registered leave takes over instead, and then
        /// nothing else changes.
        /// </summary>
        private void GameWaitPlayer()
        {
            // Leave room neu da dk leave_room
            if (regLeave)
            {
                PlayerLeaveRoom();
                return;
            }

            // Set before WaitPlayer starts, because its loop runs only while the state is
            // CHO_THEM_NGUOI.
            _gameState = GameState.CHO_THEM_NGUOI;

            for (int i = 1; i < _players.Length; ++i)
            {
                if (_players[i].IsActive())
                {
                    _players[i].Leave();
                }
            }

            _btnReady.SetActive(false);
            ClearBoard();

            StartCoroutine(WaitPlayer());
        }

        /// <summary>
        /// Enters CHO_CHOI from the server's list. Everyone listed is shown as a waiter with no
        /// ready flag: _totalPlayer becomes 0 and _totalWaiter the list size. A registered leave
        /// takes over instead.
        /// </summary>
        private void GameWaiting(SFSObject pars)
        {
            if (regLeave)
            {
                PlayerLeaveRoom();
                return;
            }

            _gameState = GameState.CHO_CHOI;

            _noPlayer = pars.GetInt("noPlayer");
            ISFSArray arrPlayers = pars.GetSFSArray("noPlayerList");

            _totalPlayer = 0;
            _totalWaiter = arrPlayers.Count;

            for (int i = 0; i < arrPlayers.Count; ++i)
            {
                ISFSObject player = arrPlayers.GetSFSObject(i);

                int noPlayer = player.GetInt("noPlayer");
                // With n users on seats 1 to n, SetPlayerIndex maps them onto slots 0 to n - 1.
                // That is why the loop below can empty every slot from n up.
                int curIndex = SetPlayerIndex(noPlayer, _totalWaiter);
                _players[curIndex].SetActive(true);

                _players[curIndex].SetPlayerInfo(
                    player.GetUtfString("userID"), //user_id
                    player.GetUtfString("userName"), //user_name
                    player.GetUtfString("displayName"),
                    player.GetDouble("userCash"), //cash
                    player.GetUtfString("userAvatar"), //avatar.
                    player.GetInt("sex"), //Gioi tinh.
                    player.GetInt("vipID"),
                    player.GetDouble("star"),
                    false);

                _players[curIndex].SetPlayerExtraInfo(noPlayer, false, false);
            }

            for (int i = arrPlayers.Count; i < _players.Length; ++i)
            {
                _players[i].Leave();
            }

            // Non-owners always start from the SẴN SÀNG label, since every listed user was just
            // reset to not ready.
            _btnReady.SetActive(true);

            // Nếu là chủ bàn thì sẽ hiển thị nut bắt đầu.
            if (sfs.MySelf.ContainsVariable("Owner") && sfs.MySelf.GetVariable("Owner").GetBoolValue())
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

        /// <summary>
        /// Starts DANG_CHOI from the deal. Every listed user becomes seated and ready, all but the
        /// local player show card backs, unused slots are emptied, and the local hand is dealt,
        /// sorted and laid out. Turn and timer come from curNoPlayer and timeRemain. On the local
        /// turn only the play button is shown, disabled until something is selected.
        /// </summary>
        private void GameStart(SFSObject pars)
        {
            _gameState = GameState.DANG_CHOI;

            _noPlayer = pars.GetInt("noPlayer");
            _totalPlayer = pars.GetInt("totalPlayer");
            _totalWaiter = 0;
            // A new game starts with no BoLuot events counted.
            _totalBoLuot = 0;

            ISFSArray arrPlayers = pars.GetSFSArray("noPlayerList");
            for (int i = 0; i < arrPlayers.Count; ++i)
            {
                ISFSObject player = arrPlayers.GetSFSObject(i);

                int noPlayer = player.GetInt("noPlayer");
                int curIndex = SetPlayerIndex(noPlayer, _totalPlayer);

                _players[curIndex].SetActive(true);

                _players[curIndex].SetPlayerInfo(
                    player.GetUtfString("userID"), //user_id
                    player.GetUtfString("userName"), //user_name
                    player.GetUtfString("displayName"),
                    player.GetDouble("userCash"), //cash
                    player.GetUtfString("userAvatar"), //avatar.
                    player.GetInt("sex"), //Gioi tinh.
                    player.GetInt("vipID"),
                    player.GetDouble("star"),
                    true);

                _players[curIndex].SetPlayerExtraInfo(noPlayer, false, false);

                if (_noPlayer != noPlayer)
                {
                    _players[curIndex].cardBack.SetActive(true);
                }
            }

            for (int i = arrPlayers.Count; i < _players.Length; ++i)
            {
                _players[i].Leave();
            }

            //Chi lay card neu mà la nguoi choi.
            _players[0].CardInHand = pars.GetIntArray("cardInHand").ToList<int>();
            for (int i = 0; i < _players[0].CardInHand.Count; ++i)
            {
                int index = _players[0].CardInHand[i];

                _cards[index - 9].SetActive(true);
                _cards[index - 9].transform.position = new Vector3(0, 0);
                Card cardTmp = _cards[index - 9].GetComponent<Card>();
                cardTmp.cardState = CardState.IN_USER;
                cardTmp.inUser = true;
                cardTmp.wasSelected = false;
            }
            // Sorting puts the lowest card number first, which PlayerAutoDanhBai relies on, and
            // lays the hand out left to right by card number.
            _players[0].CardInHand.Sort();

            Commons.SoundPlay(Audios.AUDIO_CHIA_BAI, mainAudioSource);
            MoveUserCardToPos(0);

            _curNoPlayer = pars.GetInt("curNoPlayer");
            _timeRemain = pars.GetFloat("timeRemain");

            _gameState = GameState.DANG_CHOI;
            _btnReady.SetActive(false);
            if (_noPlayer == _curNoPlayer)
            {
                _btnDanhBai.SetActive(true);
                _btnDanhBai.GetComponent<Button>().interactable = false;

                Commons.Vibrate();
            }
        }

        /// <summary>
        /// Shows the result. For each seat in userAffect it reveals the hand if one was sent, sets
        /// the balance, shows the amount, builds a result row with a note and lays the cards out at
        /// the seat. It then schedules or clears the result dialog, hides the play controls,
        /// empties the throw list and clears each seated slot's game info. Resetting _isBoardClear
        /// lets the next ready or wait clear the cards.
        /// </summary>
        private void GameFinished(SFSObject pars)
        {
            // Adds one to an integer stored in GameUserData under the current zone, only when the
            // local player took part.
            if(_players[0].IsReady)
            {
                GameUserData.SetInt(sfs.CurrentZone, GameUserData.GetInt(sfs.CurrentZone, 0) + 1);
            }

            // Set before ShowCashAffect, so positive amounts with a message show as WIN. It is
            // also set before MoveUserCardToPos, so the local hand uses the end-of-game layout.
            _gameState = GameState.KET_THUC;

            ISFSArray userAffects = pars.GetSFSArray("userAffect");
            for (int i = 0; i < userAffects.Count; ++i)
            {
                ISFSObject user = userAffects.GetSFSObject(i);
                int noPlayer = user.GetInt("noPlayer");
                int curIndex = GetPlayerIndex(noPlayer);

                // Without cardInHand the slot keeps whatever hand it already held; for the local
                // player that is the remaining hand.
                if (user.ContainsKey("cardInHand"))
                {
                    _players[curIndex].CardInHand = user.GetIntArray("cardInHand").ToList<int>();
                }

                _players[curIndex].UserCash = user.GetDouble("userCash");

                string messageAffect = user.GetUtfString("userMessageAffect");
                double curCashAffect = user.GetDouble("userCashAffect");
                ShowCashAffect(curIndex, messageAffect, curCashAffect);

                // The server's message becomes the note. If it is empty, a note is derived from
                // the revealed hand.
                _ghiChu = messageAffect;

                if (string.IsNullOrEmpty(_ghiChu))
                {
                    // Example: 5 cards left gives "Thua 5 lá", and 13 gives "Thua cóng". Four
                    // cards of one rank or three consecutive pairs in the hand replace that note,
                    // and the pairs check runs last.
                    if (_players[curIndex].CardInHand.Count == 0)
                    {
                        _ghiChu = "Thắng";
                    }
                    else if (_players[curIndex].CardInHand.Count > 0 && _players[curIndex].CardInHand.Count < 13)
                    {
                        _ghiChu = "Thua " + _players[curIndex].CardInHand.Count + " lá";
                    }
                    else if (_players[curIndex].CardInHand.Count == 13)
                    {
                        _ghiChu = "Thua cóng";
                    }

                    // Both checks call GetListValue, which sorts the hand in place before it is
                    // laid out.
                    if (IndexOfTuQuy(_players[curIndex].CardInHand) >= 0)
                    {
                        _ghiChu = "Thúi tứ quý";
                    }

                    if (ListIndexOfDoiThong(_players[curIndex].CardInHand, 3, 0).Count > 0)
                    {
                        _ghiChu = "Thúi đôi thông";
                    }
                }

                // rải bài
                for (int j = 0; j < _players[curIndex].CardInHand.Count; ++j)
                {
                    int cardValue = _players[curIndex].CardInHand[j];
                    // Other players' cards appear at their seat and are moved from there. The
                    // local cards are already shown and only lose their highlight scaling.
                    if (noPlayer != _noPlayer)
                    {
                        _cards[cardValue - 9].SetActive(true);
                        _cards[cardValue - 9].transform.position = _players[curIndex].transform.position;
                    }
                    else
                    {
                        Card cardTmp = _cards[cardValue - 9].GetComponent<Card>();
                        cardTmp.inUser = false; // không cho highlight scale nữa
                    }

                    // đặt gợi ý thúi 2 ở đây
                    if (string.IsNullOrEmpty(_ghiChu) && cardValue > 56)
                    {
                        _ghiChu = "Thúi 2";
                        Debug.Log("Thúi 2");
                    }
                }

                // Each row shows the seat's displayed name, the bet, the amount and the note.
                GameObject item = Instantiate(itemDemLa, transform.position, Quaternion.identity);
                item.GetComponent<ItemDemLa>().SetItemDemLa(
                    _players[curIndex].txtDisplayName.text,
                    _mucCuoc.ToString(),
                    curCashAffect.ToString(),
                    _ghiChu,
                    Config.HIGHLIGHT_COLOR
                );
                item.transform.SetParent(panelDemLa, false);

                // Lays the cards out at the seat's side; the local slot uses the KET_THUC row
                // layout.
                MoveUserCardToPos(curIndex);
            }

            // In a DemLa room the dialog opens after 1 second, and after 8 seconds it closes and
            // destroys its rows.
            if (sfs.LastJoinedRoom != null && sfs.LastJoinedRoom.GetVariable("DemLa").GetBoolValue() == true)
            {
                Invoke("TableKetQua", 1);
                Invoke("ExitTableKetQua", 8);
            }
            else
            {
                // Without the result table, its rows are removed at once.
                ExitTableKetQua();
            }

            _btnDanhBai.SetActive(false);
            _btnBoLuot.SetActive(false);
            _btnBoChon.SetActive(false);

            _cardThrowList.Clear();
            _isBoardClear = false;

            // Only slot indices below _totalPlayer are cleared.
            for (int i = 0; i < _totalPlayer; ++i)
            {
                if (_players[i].IsActive())
                {
                    _players[i].ClearGameInfo();
                }
            }
        }

        /// <summary>
        /// Starts the online gift timer from the info the server pushed.
        /// </summary>
        private void OnlineGiftStart(SFSObject pars)
        {
            ISFSObject onlineGiftInfo = pars.GetSFSObject("onlineGiftInfo");

            onlineGift.Init(onlineGiftInfo);
        }

        /// <summary>
        /// Returns all 52 cards to the origin, hides their borders and hides the cards. It runs
        /// once per game; later calls return at once until GameFinished sets _isBoardClear back to
        /// false.
        /// </summary>
        public void ClearBoard()
        {
            if (_isBoardClear)
            return;

            _isBoardClear = true;

            for (int i = 0; i < 52; ++i)
            {
                _cards[i].transform.position = new Vector3(0, 0);
                Card cardTmp = _cards[i].GetComponent<Card>();
                cardTmp.Border.gameObject.SetActive(false);
                _cards[i].SetActive(false);
            }
        }

        /// <summary>
        /// Lays out one slot's CardInHand. Slot 0 is the local player at the bottom, slot 1 the
        /// right side, 2 the top and 3 the left, and card depth follows hand order. Slot 0 is laid
        /// out only in DANG_CHOI and KET_THUC; the other slots always are. Positions are in world
        /// units, some taken from the main camera's screen corners.
        /// </summary>
        public void MoveUserCardToPos(int playerIndex)
        {
            Vector3 scale = new Vector3(.35f, .35f);
            float distance = 0.4f;
            float distanceVertical = 0.6f;

            // 2017/05/02 Resize chieu rong.
            Vector3 worldTopRight = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
            Vector3 worldBottomLeft = Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
            // Screen corners and the top middle converted to world points, used to pin rows and
            // columns near the edges.
            Vector3 worldTopMiddle = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight));    

            switch (playerIndex)
            {
                case 0:
                    if (_gameState == GameState.DANG_CHOI)
                    {
                        scale = new Vector3(.6f, .6f);
   
                        int cardCount = _players[0].CardInHand.Count;

                        float width = 11;
                        // Spreads the hand over 11 units from x = -5, at most 1.4 apart. Example:
                        // 13 cards give 11 / 12 ≈ 0.92 apart, and 5 cards give 2.75, capped to
                        // 1.4. One card divides by zero to float infinity, which is also capped to
                        // 1.4.
                        float distance2 = width / (cardCount - 1);
                        if (distance2 > 1.4f)
                        {
                            distance2 = 1.4f;
                        }

                        Vector3 newPos = new Vector3(-5, -3);

                        for (int i = 0; i < cardCount; ++i)
                        {
                            int index = _players[0].CardInHand[i];

                            _cards[index - 9].transform.localScale = scale;
                            _cards[index - 9].GetComponent<Card>().orderInLayer = i;

                            Card cardTmp = _cards[index - 9].GetComponent<Card>();
                            // Selected cards are drawn 0.5 higher.
                            if (!cardTmp.wasSelected)
                            {
                                cardTmp.MoveCard(newPos, scale);
                            }
                            else
                            {
                                cardTmp.MoveCard(new Vector3(newPos.x, newPos.y + .5f), scale);
                            }

                            newPos.x += distance2;
                        }
                    }
                    else if (_gameState == GameState.KET_THUC)
                    {
                        Vector3 newPos = Commons.CenterPosOfRectTransform(_players[playerIndex].GetComponent<RectTransform>());
                        newPos.y = worldBottomLeft.y + 3;

                        // Centres a row of cards spaced 0.4 apart on the screen's middle x, 3
                        // units above the bottom edge. Example: 5 cards start at middle - 0.8.
                        newPos.x = worldTopMiddle.x - (_players[playerIndex].CardInHand.Count - 1) * distance / 2;

                        for (int i = 0; i < _players[playerIndex].CardInHand.Count; ++i)
                        {
                            int index = _players[playerIndex].CardInHand[i];
                            _cards[index - 9].transform.localScale = scale;
                            _cards[index - 9].GetComponent<Card>().orderInLayer = i;

                            Card cardTmp = _cards[index - 9].GetComponent<Card>();
                            cardTmp.MoveCard(newPos, scale);

                            newPos.x += distance;
                        }
                    }
                    break;
                case 1:
                    //Right side
                    Vector3 newPos1 = Commons.CenterPosOfRectTransform(_players[playerIndex].GetComponent<RectTransform>());
                    // The centring offset is applied first, then x is pinned 3 units inside the
                    // right edge and y lowered by 1. Cards then go downward 0.6 apart.
                    newPos1.y += (_players[playerIndex].CardInHand.Count - 1) * distanceVertical / 2;

                    newPos1.x = worldTopRight.x - 3;
                    newPos1.y = newPos1.y - 1;
                    for (int i = 0; i < _players[playerIndex].CardInHand.Count; ++i)
                    {
                        int index = _players[playerIndex].CardInHand[i];
                        _cards[index - 9].transform.localScale = scale;
                        _cards[index - 9].GetComponent<Card>().orderInLayer = i;

                        Card cardTmp = _cards[index - 9].GetComponent<Card>();
                        cardTmp.MoveCard(newPos1, scale);

                        newPos1.y -= distanceVertical;
                    }
                    break;
                case 3:
                    //Left side
                    Vector3 newPos3 = Commons.CenterPosOfRectTransform(_players[playerIndex].GetComponent<RectTransform>());
                    // Same column as the right side, pinned 3 units inside the left edge.
                    newPos3.y += (_players[playerIndex].CardInHand.Count - 1) * distanceVertical / 2;

                    newPos3.x = worldBottomLeft.x + 3;
                    newPos3.y = newPos3.y - 1;
                    for (int i = 0; i < _players[playerIndex].CardInHand.Count; ++i)
                    {
                        int index = _players[playerIndex].CardInHand[i];
                        _cards[index - 9].transform.localScale = scale;
                        _cards[index - 9].GetComponent<Card>().orderInLayer = i;
                        Card cardTmp = _cards[index - 9].GetComponent<Card>();
                        cardTmp.MoveCard(newPos3, scale);

                        newPos3.y -= distanceVertical;
                    }
                    break;
                case 2:
                    //Top

                    Vector3 newPos2 = Commons.CenterPosOfRectTransform(_players[playerIndex].GetComponent<RectTransform>());

                    distance = 0.4f;
                    // A row spaced 0.4 apart centred on the seat's x, 3 units below the top edge.
                    newPos2.x = newPos2.x - (_players[playerIndex].CardInHand.Count - 1) * distance / 2;
                    newPos2.y = worldTopRight.y - 3;

                    for (int i = 0; i < _players[playerIndex].CardInHand.Count; ++i)
                    {
                        int index = _players[playerIndex].CardInHand[i];
                        _cards[index - 9].transform.localScale = scale;
                        _cards[index - 9].GetComponent<Card>().orderInLayer = i;
                        Card cardTmp = _cards[index - 9].GetComponent<Card>();
                        cardTmp.MoveCard(newPos2, scale);

                        newPos2.x += distance;
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves a throw to a random spot near the table centre, with x in [-2, 0] and y in [-0.5,
        /// 1], cards 0.6 apart at scale 0.35. Each throw's depth starts at (throw count - 1) * 20,
        /// so a later throw draws over the earlier ones.
        /// </summary>
        public void MoveThrowCardToPos(List<int> cardThrow, string message)
        {
            float distance = 0.6f;
            Vector3 scale = new Vector3(.35f, .35f);
            Vector3 newPos = new Vector3(UnityEngine.Random.Range(-2f, 0f), UnityEngine.Random.Range(-0.5f, 1));
            //Tangf orderInLayer de khong BI che.
            int indexThrowView = (_cardThrowList.Count - 1) * 20;

            // GetPairType sorts cardThrow in place, so the cards are always laid out in
            // card-number order.
            if (GetPairType(cardThrow) == PairType.DOC && cardThrow[cardThrow.Count - 1] > 56)
            {
                while (cardThrow[cardThrow.Count - 1] > 52)
                {
                    int cardValue = cardThrow[cardThrow.Count - 1];
                    cardThrow.RemoveAt(cardThrow.Count - 1);
                    cardThrow.Insert(0, cardValue);
                }
            }

            //Display CARD
            for (int i = 0; i < cardThrow.Count; ++i)
            {
                int index = cardThrow[i];
                _cards[index - 9].transform.localScale = scale; // Thay doi scale khi danh bai.
                _cards[index - 9].GetComponent<Card>().orderInLayer = indexThrowView + i;

                Card cardTmp = _cards[index - 9].GetComponent<Card>();
                cardTmp.MoveCard(newPos, scale);

                newPos.x += distance;
            }

            if (message.Length != 0)
            {
                // After the loop x lies past the last card, and stepping back half the spread
                // places the text. Example: 3 cards starting at x = -1 end at 0.8, and the text
                // goes to 0.2.
                newPos.x -= (cardThrow.Count - 1) * distance / 2;

                StartCoroutine(TextFallDown(message, newPos));
            }
        }

        /*
         * VỊ TRÍ NGƯỜI CHƠI, BỊ LỀCH VÌ NOPLAYER.
         * ====> CHUYỂN VỀ VỊ TRÍ 0 LÀ MÌNH.
         * */
        private int SetPlayerIndex(int curNoPlayer, int totalPlayer)
        {
            // Rotates a server seat number into a slot index so that the local seat becomes 0,
            // wrapping by totalPlayer. Example: local seat 3 of 4 sends seat 4 to slot 1, seat 1
            // to slot 2 and seat 2 to slot 3.
            int curIndex = curNoPlayer - _noPlayer;
            if (curIndex < 0)
            {
                curIndex += totalPlayer;
            }

            return curIndex;
        }

        /// <summary>
        /// Linear search by stored seat number, inactive slots included. Returns -1 when no slot
        /// matches.
        /// </summary>
        public int GetPlayerIndex(int curNoPlayer)
        {
            for (int i = 0; i < _players.Length; ++i)
            {
                if (_players[i].NoPlayer == curNoPlayer)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Linear search by user name. Returns -1 for users without a slot, which OnPublicMessage
        /// uses to tell spectators from seated players.
        /// </summary>
        public int GetPlayerIndex(string userName)
        {
            for (int i = 0; i < _players.Length; ++i)
            {
                if (_players[i].UserName == userName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Decides whether the selected cards may be played against the last throw. It compares
        /// card numbers, so within a rank the higher number wins. An empty table accepts a single
        /// card or anything GetPairType does not call RAC; otherwise the throw must beat the top
        /// throw. GetPairType sorts both lists in place.
        /// </summary>
        public bool CanThrow(List<int> cardThrow)
        {
            if (cardThrow.Count == 0) return false;

            if (_cardThrowList.Count == 0)
            {
                if (cardThrow.Count == 1)
                {
                    return true;
                }

                if (GetPairType(cardThrow) != PairType.RAC)
                {
                    return true;
                }
            }
            else
            {
                List<int> CardLockList = _cardThrowList[_cardThrowList.Count - 1];
                // A single card is on the table, and a higher single card always beats it.
                if (CardLockList.Count == 1)
                {
                    int cardLockValue = CardLockList[0];
                    if (cardThrow.Count == 1 && cardThrow[0] > cardLockValue)
                    {
                        return true;
                    }
                    else if (cardLockValue > 56)
                    {
                        /*
                         * Nếu  card lock đánh 1 là 2 hay 3
                         * Cần 1 đôi thông hay 4 bích, 4 tép, 4 nhép.
                         * */

                        PairType cardThrowType = GetPairType(cardThrow);
                        // Against a single rank-15 card, any run of pairs (six cards or more) or
                        // four cards of one rank is accepted.
                        if (cardThrowType == PairType.DOI_THONG)
                        {
                            return true;
                        }
                        else if (cardThrowType == PairType.NGANG && cardThrow.Count == 4)
                        {
                            return true;
                        }

                        return false;
                    }
                    else if (cardThrow.Count > 1)
                    {
                        // Any other multi-card throw cannot answer a single card below rank 15.
                        return false;
                    }
                    else
                    {
                        int cardThrowValue = cardThrow[0];
                        // Equal or lower card numbers lose. Example: 33 cannot beat 33, and 34
                        // beats 33.
                        if (cardLockValue >= cardThrowValue)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else
                {
                    PairType pairType = GetPairType(CardLockList);
                    // A pair or triple of rank 15 is on the table. A triple is never beaten. A
                    // pair falls to four consecutive pairs, to four cards of one rank, or to a set
                    // of equal ranks with a higher top card.
                    if (pairType == PairType.NGANG && CardLockList[0] > 56)
                    {
                        if (CardLockList.Count >= 3)
                        {
                            return false;
                        }

                        PairType cardThrowType = GetPairType(cardThrow);

                        if (cardThrowType == PairType.DOI_THONG && cardThrow.Count == 8)
                        {
                            return true;
                        }
                        else if (cardThrowType == PairType.NGANG && cardThrow.Count == 4)
                        {
                            return true;
                        }
                        else if (cardThrowType == PairType.NGANG && CardLockList[CardLockList.Count - 1] < cardThrow[cardThrow.Count - 1])
                        {
                            return true;
                        }


                        return false;
                    }

                    PairType cardThrowType2 = GetPairType(cardThrow);
                    // Cross-type answers: four cards of one rank beat three consecutive pairs, and
                    // four consecutive pairs beat four cards of one rank.
                    if (pairType == PairType.DOI_THONG && CardLockList.Count == 6 && cardThrowType2 == PairType.NGANG && cardThrow.Count == 4)
                    {
                        return true;
                    }
                    else if (pairType == PairType.NGANG && CardLockList.Count == 4 && cardThrowType2 == PairType.DOI_THONG && cardThrow.Count == 8)
                    {
                        return true;
                    }

                    // Apart from those cases, the types must match.
                    if (cardThrowType2 != pairType)
                    {
                        return false;
                    }

                    // Runs of pairs: more pairs win outright, fewer lose, and equal counts compare
                    // top cards. Example: pairs topped by card 24 beat pairs topped by card 23.
                    if (pairType == PairType.DOI_THONG)
                    {
                        if (cardThrow.Count < CardLockList.Count)
                        {
                            return false;
                        }
                        else if (cardThrow.Count > CardLockList.Count)
                        {
                            return true;
                        }
                        else if (CardLockList[CardLockList.Count - 1] >= cardThrow[cardThrow.Count - 1])
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Sets and runs must be the same size and have a higher top card.
                        if (cardThrow.Count != CardLockList.Count)
                        {
                            return false;
                        }

                        if (CardLockList[CardLockList.Count - 1] >= cardThrow[cardThrow.Count - 1])
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            // Reached only for an empty table with a multi-card RAC.
            return false;
        }

        //Nhận card convert.
        private PairType GetPairType(List<int> cardList)
        {
            // Classifies cards by sorted rank. One card is RAC, and two to four of one rank are
            // NGANG. An even count of six or more forming consecutive pairs below rank 15 is
            // DOI_THONG, and three or more consecutive ranks below 15 are DOC; everything else is
            // RAC. Examples: cards 9, 13, 17 (ranks 3, 4, 5) are DOC; 57, 58 are NGANG; ranks 3,
            // 3, 3, 3, 4, 4 are RAC.
            if (cardList.Count == 1)
            {
                return PairType.RAC;
            }

            List<int> cardValue = GetListValue(cardList);
            // The first two ranks decide the branch: equal means a set or pairs, different means a
            // run.
            if (cardValue[0] == cardValue[1])
            {
                // Kiểm tra đôi thông.
                if (cardValue.Count >= 6 && cardValue.Count % 2 == 0)
                {
                    // Pairs that reach rank 15 are never a DOI_THONG.
                    if (cardValue[cardValue.Count - 1] == 15)
                    {
                        return PairType.RAC;
                    }

                    for (int i = 0; i < (cardValue.Count / 2); ++i)
                    {
                        if (cardValue[i * 2] != cardValue[i * 2 + 1])
                        {
                            return PairType.RAC;
                        }

                        if ((i + 1) * 2 < cardValue.Count)
                        {
                            // Each pair must be exactly one rank above the one before it.
                            if (cardValue[i * 2] + 1 != cardValue[(i + 1) * 2])
                            {
                                return PairType.RAC;
                            }
                        }
                    }

                    //DOI THONG DONE
                    return PairType.DOI_THONG;
                }
                else if (cardValue.Count > 4)
                {
                    // Five or more cards that open with a pair but do not form consecutive pairs
                    // fit nothing.
                    return PairType.RAC;
                }
                else if (cardValue.Count == 3)
                {
                    if (cardValue[0] != cardValue[2])
                    {
                        return PairType.RAC;
                    }
                }
                else if (cardValue.Count == 4)
                {
                    // Four cards must all share a rank.
                    if (cardValue[0] != cardValue[2] || cardValue[0] != cardValue[3])
                    {
                        return PairType.RAC;
                    }
                }

                return PairType.NGANG;
            }
            else
            {
                // Two different ranks, or a run that touches rank 15, are RAC.
                if (cardValue[cardValue.Count - 1] == 15 || cardValue.Count == 2)
                {
                    return PairType.RAC;
                }

                for (int i = 0; i < cardValue.Count - 1; ++i)
                {
                    if (cardValue[i] + 1 != cardValue[i + 1])
                    {
                        return PairType.RAC;
                    }
                }

                return PairType.DOC;
            }
        }

        // Lay ve so cua la bai.
        // 3 4 5 6 => 1 2 3 4
        private List<int> GetListValue(List<int> cardList)
        {
            // Sorts cardList in place, then maps each card number to ceil(n / 4). Example: 9 and
            // 12 give 3, 13 gives 4, 60 gives 15. Callers rely on the side effect, because the
            // returned ranks line up with the now-sorted cardList.
            cardList.Sort();

            List<int> cardValue = new List<int>();
            for (int i = 0; i < cardList.Count; ++i)
            {
                int value = (int)Math.Ceiling(cardList[i] / 4.0f);
                cardValue.Add(value);
            }
            return cardValue;
        }

        /// <summary>
        /// Shows a seat's money change. A positive amount labels the message WIN in KET_THUC and
        /// EARN_CASH otherwise, and plays the winner sound for the local player. Zero or negative
        /// labels it LOSE for the local player and NOTHING for others, and plays the lose sound
        /// locally. An empty message shows no label; the amount is always shown.
        /// </summary>
        private void ShowCashAffect(int playerIndex, string messageAffect, double cashAffect)
        {
            if (cashAffect > 0)
            {
                if (messageAffect.Length > 0)
                {
                    /*	- Ganh bao trắng cào bằng
                        - Ganh bao trắng ăn tiền
                        - Ganh bao trắng đền 3 cây
                        - Thua chót 
                        - Thua trắng cào bằng
                        - Thua trắng ăn tiền
                        - Thua trắng đền 3 cây
                        - Thúi
                    */
                    if (_gameState == GameState.KET_THUC)
                    {
                        _players[playerIndex].ShowAffect(messageAffect, PlayerAffectType.WIN);
                    }
                    else
                    {
                        _players[playerIndex].ShowAffect(messageAffect, PlayerAffectType.EARN_CASH);
                    }

                }

                if (playerIndex == 0)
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

                if (playerIndex == 0)
                {
                    Commons.SoundPlay(Audios.AUDIO_LOSE, mainAudioSource);
                }
            }

            // The amount itself is shown whatever its sign, including zero.
            _players[playerIndex].ShowCashAffect(cashAffect);
        }

        /// <summary>
        /// Runs outside the command queue. Zero or negative exp shows nothing. After 1 second a "+N
        /// exp" text appears 10 units above the local seat and moves 40 units up. If isLevelUp is
        /// set, a LEVEL UP text follows 1 second later, and 1.5 seconds after that the cash bonus
        /// is shown and the balance set.
        /// </summary>
        IEnumerator PlayerEarnExp(SFSObject pars)
        {
            double exp = pars.GetDouble("expEarn");
            if (exp <= 0)
            {
                yield break;
            }

            yield return new WaitForSeconds(1);

            GameObject objectEffect = (GameObject)Instantiate(Resources.Load("Prefaps/GameEffect/GameExp"));
            objectEffect.GetComponent<Text>().text = string.Format("+{0:N0} exp", exp);
            objectEffect.transform.position = Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>());

            GameObject messageManager = GameObject.FindGameObjectWithTag("MessageManager");
            objectEffect.transform.SetParent(messageManager.transform);
            objectEffect.transform.localPosition = new Vector3(objectEffect.transform.localPosition.x, objectEffect.transform.localPosition.y + 10);

            Vector3 newPos = objectEffect.transform.localPosition;
            Vector3 newPos2 = new Vector3(newPos.x, objectEffect.transform.localPosition.y + 40);
            objectEffect.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(Commons.MoveObjectToLocalPos(objectEffect, newPos2, new Vector3(1, 1), 2, true, true));

            bool isLevelUp = pars.GetBool("isLevelUp");
            if (!isLevelUp)
            {
                yield break;
            }

            yield return new WaitForSeconds(1);

            StartCoroutine(Commons.TextFallDown("LEVEL UP", Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>()), new Vector3(1.5f, 1.5f), 1, true, true));

            yield return new WaitForSeconds(1.5f);
            ShowCashAffect(0, string.Empty, pars.GetDouble("userCashAffect"));

            _players[0].UserCash = pars.GetDouble("userCash");
        }

        /// <summary>
        /// Animates the waiting text while the state stays CHO_THEM_NGUOI, and blanks it once the
        /// state changes. Every 0.2 s a dot is added, up to three, and then the text resets.
        /// current2 starts one second behind, so the first few frames each advance once before the
        /// 0.2 s pacing takes over.
        /// </summary>
        IEnumerator WaitPlayer()
        {
            int dot = 0;
            float current = 0;
            float current2 = -1;
            string message = "Chờ thêm người để chơi";
            while (_gameState == GameState.CHO_THEM_NGUOI)
            {
                current += Time.deltaTime;
                if (current2 + 0.2f < current)
                {
                    current2 += 0.2f;
                    dot++;
                    if (dot > 3)
                    {
                        dot = 0;
                    }

                    if (dot == 0)
                    {
                        message = "Chờ thêm người để chơi";
                    }
                    else
                    {
                        message += ".";
                    }

                    _txtWaitPlayer.text = message;
                }

                yield return null;
            }

            _txtWaitPlayer.text = string.Empty;
        }

        // Hiển thị thông điệp khi có người vào phòng.
        private void PublicMessage(string msg)
        {
            // Shows msg at world point (0, 4) through Commons.ShowMessage. Used for senders
            // without a seat and for leave-registration notices.
            Vector3 newPos = new Vector3(0, 4);
            StartCoroutine(Commons.ShowMessage(msg, newPos, 3));
        }

        /// <summary>
        /// Waits 0.1 s, then places a WonCash effect showing msg at pos under the MessageManager
        /// object and hands it to Commons.MoveObjectToPos.
        /// </summary>
        IEnumerator TextFallDown(string msg, Vector3 pos)
        {
            yield return new WaitForSeconds(0.1f);
            GameObject objectEffect = (GameObject)Instantiate(Resources.Load("Prefaps/GameEffect/WonCash"));
            objectEffect.GetComponent<Text>().text = msg;
            objectEffect.transform.position = pos;

            GameObject messageManager = GameObject.FindGameObjectWithTag("MessageManager");
            objectEffect.transform.SetParent(messageManager.transform);

            objectEffect.transform.localScale = new Vector3(48, 48);
            StartCoroutine(Commons.MoveObjectToPos(objectEffect, pos, new Vector3(2, 2), 1, true, true));
        }

        /// <summary>
        /// Toggles the leave registration and confirms it with a public message. The leave itself
        /// happens later in GameWaitPlayer or GameWaiting.
        /// </summary>
        private void regLeaveOk_OnClick()
        {
            regLeave = !regLeave;

            string message = "Đăng ký rời bàn thành công";
            if (!regLeave)
            {
                message = "Hủy đăng ký rời bàn thành công";
            }

            PublicMessage(message);
        }

        /// <summary>
        /// Cancel leaves regLeave unchanged.
        /// </summary>
        private void regLeaveCancel_OnClick()
        {
        }

        #region DEM LA VUI
        /// <summary>
        /// Invoked by name from GameFinished, one second after the result rows are built.
        /// </summary>
        void TableKetQua()
        {
            demLaDialog.SetActive(true);
        }

        /// <summary>
        /// Closes the dialog and destroys every row under panelDemLa. It is called at once, or by
        /// Invoke after 8 seconds in a DemLa room.
        /// </summary>
        public void ExitTableKetQua()
        {
            demLaDialog.SetActive (false);
            foreach (Transform child in panelDemLa) {
                Destroy (child.gameObject);
            }
        }
        #endregion
    }
}
