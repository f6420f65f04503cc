/*
 * Runs one client table of a two-seat board game over a SmartFox connection. Awake checks that a
 * connection exists, registers event handlers and sends PLAYER_ENTER_ROOM. Server replies come
 * into ResponseReceived: a GAME_STATE snapshot is applied at once by LoadCurrentGame, while most
 * other commands go into eventList. DoQueueCommand then runs the queued commands through DoCommand
 * one at a time, and only after the snapshot has loaded. Shared state is _gameState, the _players
 * seats and BanCo's static fields; seat 0 holds the local player's side, or DO when playPhe is
 * KHONG_CO. Update runs the clocks during DANG_CHOI, and FixedUpdate pumps sfs.ProcessEvents so
 * that the handlers run on the main thread.
 */
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X;
using Scripts.Network;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine;
using Syrevia.Utility;
using System.Linq;
using UnityEngine.SceneManagement;
using System;

namespace Syrevia.CoTuong
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Both _board and _boardCanMove are scaled by ScaleBoard and handed to BanCo.Init, so the
        /// layer drawn over the board keeps lining up with the pieces.
        /// </summary>
        public GameObject _board;
        public GameObject _boardCanMove;
        public GameObject _btnReady;
        public GameObject _xinHoaButtonHolder;
        public GameObject _xinThuaButtonHolder;
        public Text _txtWaitPlayer;
        public Text _txtTableName;
        public Animator _animator;
        public GameObject _playerChatAnim;
        public OnlineGift onlineGift;
        public GameObject DisableOnReview;

        /// <summary>
        /// Code throughout reads _players[0] and _players[1] directly and finds the opponent as 1 -
        /// index, so the inspector array needs at least two entries in seat order.
        /// </summary>
        public Player[] _players;

        /// <summary>
        /// Set from each snapshot and by the command handlers. Update, WaitPlayer and
        /// KeepConnection each poll it to decide whether to keep running.
        /// </summary>
        public GameState _gameState;
        /// <summary>
        /// Taken from the last GAME_STATE snapshot. GameWaiting reuses this stored value when it
        /// reseats players, because its own reply does not carry one.
        /// </summary>
        public float _timeWaiting;
        /// <summary>
        /// ClearBoard sets this flag and returns early once it is set. Nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool _isBoardClear;
        /// <summary>
        /// Toggled by RegLeaveOk_OnClick. GameWaitPlayer and GameWaiting check it and leave the
        /// room instead of setting up the next game.
        /// </summary>
        private bool regLeave = false;

        private SmartFox sfs;

        private String currencyCode;
        /// <summary>
        /// False until LoadCurrentGame finishes. Commands that arrive before the first GAME_STATE
        /// stay in eventList until then.
        /// </summary>
        private bool isLoadGameDone;

        /// <summary>
        /// Holds the coroutine last started by DoQueueCommand, which yields on it before it starts
        /// the next one. Coroutines that a command starts itself, such as PlayerEarnExp, are not
        /// waited for.
        /// </summary>
        private Coroutine eventProcess = null;
        /// <summary>
        /// First-in, first-out queue of server commands. Entries are added at the end and taken
        /// from index 0.
        /// </summary>
        private List<QueueEvent> eventList;

        public ModalPanel modalPanel;

        private void Awake()
        {
            // Keeps Update and FixedUpdate running while the app is in the background, so the
            // clocks keep counting and network events keep being processed.
            Application.runInBackground = true;
            isLoadGameDone = false;
            Waiting.Start();
            // If there is no initialized connection, the scene switches to Login and the return
            // skips every registration below. sfs then stays null, and FixedUpdate checks for
            // that.
            if (ConnectionManager.IsInitialized)
            {
                sfs = ConnectionManager.Connection;
            }
            else
            {
                AutoFade.LoadLevel("Login");
                return;
            }

            //UserDisconnect, UserReconnect
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
            sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
            sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
            sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            // Every server-side game command arrives through EXTENSION_RESPONSE and is routed by
            // ResponseReceived.
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

            // The queue and its consumer coroutine are created before PlayerEnterRoom sends its
            // request, so any reply has a list to land in.
            eventList = new List<QueueEvent>();
            StartCoroutine(DoQueueCommand());

            // The room's currency code is read once and copied to every seat.
            currencyCode = ((UserVariable)sfs.LastJoinedRoom.GetVariable("currencyCode")).GetStringValue();
            for (int i = 0; i < _players.Length; i++)
            {
                _players[i].CurrencyCode = currencyCode;
            }

            modalPanel = ModalPanel.Instance();
            modalPanel.Opacity = 0.2f;
            modalPanel.isCanvasOverlay = true;

            var userInfoInGame = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
            userInfoInGame.GameName = Config.SFS_ZONE_CO_TUONG;

            // ScaleBoard waits for the end of the frame, so it reads RectTransform sizes after the
            // first layout pass.
            StartCoroutine(ScaleBoard());

            // The board is initialized before the enter-room request goes out, so BanCo's piece
            // tables exist when the snapshot places pieces.
            BanCo.Init(this._board.transform, this._boardCanMove.transform);
            PlayerEnterRoom();
            Waiting.Start();

            // Until the app-review flag reports finished, the DisableOnReview object is hidden.
            if (!GameUserData.IsAppReviewFinished())
            {
                DisableOnReview.gameObject.SetActive(false);
            }

            HUDCanvas.Hide();
        }
 
        /// <summary>
        /// Runs only during DANG_CHOI and counts down the clocks of the seat whose side is in
        /// BanCo.curPhe. A TimeTurn of -1 means no turn clock is running for that seat.
        /// </summary>
        private void Update()
        {
            if (_gameState != GameState.DANG_CHOI) 
            {
                return;
            }
            int index = GetPlayerIndex(BanCo.curPhe);

            if (_players[index].TimeTurn == -1)
            {
                return;
            }

            // Clamps an overshoot to exactly 0. Example: TimeTurn 0.01 minus deltaTime 0.02 gives
            // -0.01, which is not -1, so the next frame sets it to 0.
            if (_players[index].TimeTurn <= 0 && _players[index].TimeTurn > -1)
            {
                _players[index].TimeTurn = 0;
            }

            // Only the local player's own timeout sends PLAYER_XIN_THUA. Setting -1 first stops
            // the same request from going out again on the next frame. On the opponent's turn the
            // clock keeps being decremented and clamped back to 0 until the server's move arrives.
            if ((BanCo.curPhe == BanCo.playPhe) && (_players[index].TimeTurn == 0))
            {
                _players[index].TimeTurn = -1;
                PlayerChiuThua();
            }
            else
            {
                // The whole-game clock TimePlay is decremented in step with the turn clock and is
                // later overwritten by server values on each move.
                _players[index].TimeTurn -= Time.deltaTime;
                _players[index].TimePlay -= Time.deltaTime;
            }
        }

        /// <summary>
        /// ProcessEvents dispatches queued SmartFox events here, so every handler in this class
        /// runs on Unity's main thread at the fixed-update rate.
        /// </summary>
        private void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }
        /// <summary>
        /// Replies with status false are dropped without any UI. SYREVIA_MESSAGE and GAME_STATE are
        /// handled at once; every other command is queued so it is applied in arrival order after
        /// the game state has loaded.
        /// </summary>
        private void ResponseReceived(BaseEvent evt)
        {
            // Any extension reply ends the waiting indicator started in Awake or by
            // OnConnectionRetry.
            Waiting.Stop();

            String cmd = (String)evt.Params["cmd"];
            Sfs2X.Entities.Data.SFSObject pars = (Sfs2X.Entities.Data.SFSObject)evt.Params["params"];

            if (!pars.GetBool("status"))
            {
                return;
            }

            // Server text messages are shown in a modal with a single close button. They are not
            // queued.
            if (cmd == "SYREVIA_MESSAGE")
            {
                string title = pars.GetUtfString("title");
                string message = pars.GetUtfString("message");

                modalPanel.Show(message, title, false, "Đóng", (UnityAction)null);
            } else if (cmd == "GAME_STATE")
            {
                // GAME_STATE bypasses the queue because the queue waits on isLoadGameDone, which
                // only LoadCurrentGame sets.
                LoadCurrentGame(pars);
            }
            else
            {
                eventList.Add(new QueueEvent(cmd, pars));
            }
        }

        /// <summary>
        /// Drops every listener and loads Login directly with SceneManager rather than AutoFade.
        /// </summary>
        private void OnConnectionLost(BaseEvent evt)
        {
            reset();
            SceneManager.LoadScene("Login");
        }

        /// <summary>
        /// After a reconnect, the full game state is requested again. LoadCurrentGame then rebuilds
        /// seats, board and clocks from the reply.
        /// </summary>
        private void OnConnectionResume(BaseEvent evt)
        {
            //UserReconnect
            ExtensionRequest request = new ExtensionRequest("GAME_STATE", new SFSObject(), sfs.LastJoinedRoom);
            sfs.Send(request);
        }

        /// <summary>
        /// Shows the waiting indicator while SmartFox retries. The next extension reply stops it.
        /// </summary>
        private void OnConnectionRetry(BaseEvent evt)
        {
            //UserDisconnect
            Waiting.Start();
        }

        /// <summary>
        /// A sender with no seat (index -1) has the text shown as a floating table message. For
        /// seated senders, the chat animation child at the same index as the seat is used, so that
        /// child order has to match _players.
        /// </summary>
        private void OnPublicMessage(BaseEvent evt)
        {
            User sender = (User)evt.Params["sender"];
            string message = (string)evt.Params["message"];
            SFSObject data = (SFSObject)evt.Params["data"];

            bool isIcon = data.GetBool("isIcon");

            int index = GetPlayerIndex(sender.Name);
            if (index < 0)
            {
                PublicMessage(message);
                return;
            }

            if (isIcon)
            {
                _playerChatAnim.transform.GetChild(index).position = Commons.CenterPosOfRectTransform(_players[index].imgAvatar.GetComponent<RectTransform>());
                // For icon messages, the message text itself is used as the Animator trigger name.
                _playerChatAnim.transform.GetChild(index).GetComponent<Animator>().SetTrigger(message);
            }
            else
            {
                StartCoroutine(Commons.ShowChat(message, _players[index].gameObject, 2f));
            }
        }

        /// <summary>
        /// Acts only when the local user holds seat 0 and seat 1 is empty. The newcomer is then
        /// shown in seat 1 with side KHONG_CO and a waiting time of 0 until a later server state
        /// assigns a side.
        /// </summary>
        private void OnUserEnterRoom(BaseEvent evt)
        {
            if (this._players[0].UserName == sfs.MySelf.Name)
            {
                if (!_players[1].IsActive())
                {
                    User user = (User)evt.Params["user"];
                    _players[1].SetActive(true);
                    _players[1].SetPlayerInfo(user, false);
                    _players[1].SetPlayerExtraInfo(ePhe.KHONG_CO, 0);
                }
            }
        }

        /// <summary>
        /// Other users who leave outside DANG_CHOI have their seat cleared by name. During play the
        /// seats are left as they are. If the local user is the one removed, ForceLeaveRoom runs.
        /// </summary>
        private void OnUserExitRoom(BaseEvent evt)
        {
            var user = (User)evt.Params["user"];
            if (user != sfs.MySelf)
            {
                if (_gameState != GameState.DANG_CHOI)
                {
                    if (_players[0].UserName == user.Name)
                    {
                        _players[0].Leave();
                    }
                    else if (_players[1].UserName == user.Name)
                    {
                        _players[1].Leave();
                    }
                }
            }
            else
            {
                StartCoroutine(ForceLeaveRoom());
            }
        }

        /// <summary>
        /// RemoveAllEventListeners clears every listener on the connection, not only the ones Awake
        /// added. It is called before each scene change away from the table.
        /// </summary>
        private void reset()
        {
            sfs.RemoveAllEventListeners();
        }

        /// <summary>
        /// Checks the queue every frame and starts at most one command per frame, in arrival order.
        /// Example: three commands that arrived before the snapshot start on three consecutive
        /// frames once isLoadGameDone is true.
        /// </summary>
        IEnumerator DoQueueCommand()
        {
            while (true)
            {
                if (eventList.Count > 0 && isLoadGameDone)
                {
                    if (eventProcess != null)
                    { 
                        yield return eventProcess;
                    }

                    // The head entry is read before RemoveAt(0), so the command and its parameters
                    // are captured before they leave the list.
                    eventProcess = StartCoroutine(DoCommand(eventList[0].Command, eventList[0].Params));
                    eventList.RemoveAt(0);
                }
                yield return null;
            }
        }

        /// <summary>
        /// Maps a command name to its handler. Names that are not listed, and a null name, do
        /// nothing. Most handlers finish synchronously, so the coroutine ends after one frame.
        /// </summary>
        IEnumerator DoCommand(String cmd, SFSObject pars)
        {
            if (cmd != null)
            {
                switch (cmd)
                {
                    case "PLAYER_MOVE":
                        {
                            PlayerMove(pars);
                            break;
                        }
                    case "PLAYER_XIN_HOA":
                        {
                            PlayerXinHoa();
                            break;
                        }
                    case "PLAYER_TU_CHOI_HOA":
                        {
                            PlayerTuChoiHoa();
                            break;
                        }
                    case "GAME_WAIT_PLAYER":
                        {
                            GameWaitPlayer();
                            break;
                        }
                    case "GAME_WAITING":
                        {
                            GameWaiting(pars);
                            break;
                        }
                    case "GAME_START":
                        {
                            GameStart(pars);
                            break;
                        }
                    case "GAME_FINISH":
                        {
                            GameFinished(pars);
                            break;
                        }
                    case "PLAYER_READY":
                        {
                            PlayerReady(pars);
                            break;
                        }
                    case "PLAYER_EARN_EXP":
                        {
                            // PLAYER_EARN_EXP starts its own coroutine, so the queue moves on
                            // while its timed effects are still playing.
                            StartCoroutine(PlayerEarnExp(pars));
                            break;
                        }
                    case "PLAYER_CHANGE_CASH":
                        {
                            PlayerChangeCash(pars);
                            break;
                        }
                    case "ONLINE_GIFT_START":
                        {
                            OnlineGiftStart(pars);
                            break;
                        }
                    case "PLAYER_CHANGE_STATE":
                        {
                            // Friend-list commands are passed straight to UserFriends with fields
                            // read from the reply.
                            UserFriends.UpdateFriendState(pars.GetUtfString("userId"), pars.GetInt("state"));
                            break;
                        }
                    case "FRIEND_REQUEST_NOTIFY":
                        {
                            UserFriends.AddFriendRequest(pars.GetUtfString("userId"), pars.GetUtfString("username"), pars.GetUtfString("displayName"), pars.GetFloat("star"), pars.GetUtfString("avatar"), pars.GetInt("state"));
                            break;
                        }
                    case "USER_RELATIONSHIP_UPDATE":
                        {
                            UserFriends.ChangeUserRelation(pars.GetUtfString("userId"), pars.GetInt("action"));
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            yield return null;
        }

        /// <summary>
        /// Sends an empty request to the last joined room. Its reply, handled in ResponseReceived,
        /// drives the first setup.
        /// </summary>
        private void PlayerEnterRoom()
        {
            ExtensionRequest request = new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom);
            sfs.Send(request);
        }

        /// <summary>
        /// Rebuilds the whole table from a server snapshot. isLoadGameDone is cleared at the start
        /// and set at the end, so DoQueueCommand starts nothing while the rebuild runs.
        /// </summary>
        private void LoadCurrentGame(SFSObject pars)
        {
            isLoadGameDone = false;
            bool isNhanh = ((UserVariable)sfs.LastJoinedRoom.GetVariable("Nhanh")).GetBoolValue();
            if (isNhanh)
            {
                // The title shows the room id and a stake formatted with N0. Example: room 12 and
                // gameCash 5000 give B12 and 5,000, with the digit-group separator taken from the
                // current culture.
                _txtTableName.text = string.Format("Cờ tướng - B{0} - Nhanh - cược {1:N0}", sfs.LastJoinedRoom.Id, pars.GetDouble("gameCash"));
            }
            else
            {
                _txtTableName.text = string.Format("Cờ tướng - B{0} - Chậm - cược {1:N0}", sfs.LastJoinedRoom.Id, pars.GetDouble("gameCash"));
            }

            _timeWaiting = pars.GetFloat("timeWaiting");
            _gameState = (GameState)pars.GetInt("gameState");

            var chat = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chat.SetQuickChatList(pars.GetUtfStringArray("quickChatList").ToList());

            // playPhe is set before the seating loop because SetPlayerIndex reads it to decide
            // which seat each side takes.
            BanCo.playPhe = (ePhe)pars.GetInt("phe");
            BanCo.curPhe = (ePhe)pars.GetInt("curPhe");

            ISFSArray playerList = pars.GetSFSArray("playerInGame");
            for (int i = 0; i < playerList.Count; i++)
            {
                ISFSObject playerInfo = playerList.GetSFSObject(i);
                ePhe phe = (ePhe)playerInfo.GetInt("phe");
                int playerIndex = SetPlayerIndex(phe);
                _players[playerIndex].SetActive(true);
                _players[playerIndex].SetPlayerInfo(playerInfo.GetUtfString("userID"),
                                                    playerInfo.GetUtfString("userName"),
                                                    playerInfo.GetUtfString("displayName"),
                                                    playerInfo.GetDouble("userCash"),
                                                    playerInfo.GetUtfString("userAvatar"),
                                                    playerInfo.GetInt("sex"),
                                                    playerInfo.GetInt("vipID"),
                                                    playerInfo.GetDouble("star"),
                                                    playerInfo.GetBool("isReady"));
                _players[playerIndex].SetPlayerExtraInfo(phe, _timeWaiting);
            }

            // For a game in progress, the board and both capture trays are cleared before the
            // snapshot's pieces and captures are applied, so nothing from the previous view
            // remains.
            if (_gameState == GameState.DANG_CHOI)
            {
                // A snapshot after a resumed connection replaces the board, trays and clocks held.
                BanCo.ResetBanCo();
                _players[0].ClearGameInfo();
                _players[1].ClearGameInfo();

                // Server clocks are keyed by side. When seat 0 is DEN, seat 1 gets the DO time,
                // and the other way around.
                if (_players[0].Phe == ePhe.DEN)
                {
                    _players[1].TimePlay = pars.GetFloat("timeRemainDo");
                    _players[0].TimePlay = pars.GetFloat("timeRemainDen");
                }
                else
                {
                    _players[0].TimePlay = pars.GetFloat("timeRemainDo");
                    _players[1].TimePlay = pars.GetFloat("timeRemainDen");
                }

                ISFSArray banCo = pars.GetSFSArray("banCo");
                for (int i = 0; i < banCo.Count; i++)
                {
                    ISFSObject quanCoInfo = banCo.GetSFSObject(i);
                    ePhe phe = (ePhe)quanCoInfo.GetInt("phe");
                    eQuanCo quanCo = (eQuanCo)quanCoInfo.GetInt("quanCo");
                    int thuTu = quanCoInfo.GetInt("thuTu");
                    int hang = quanCoInfo.GetInt("hang");
                    int cot = quanCoInfo.GetInt("cot");

                    // SetQuanCo mirrors the coordinates when the local side is DEN, so the
                    // snapshot uses the server's orientation.
                    SetQuanCo(phe, quanCo, cot, hang, thuTu);
                }

                ISFSArray quanBiAnList = pars.GetSFSArray("quanBiAnList");
                for (int i = 0; i < quanBiAnList.Count; i++)
                {
                    ISFSObject quanBiAn = quanBiAnList.GetSFSObject(i);
                    ePhe phe = (ePhe)quanBiAn.GetInt("phe");
                    eQuanCo quanCo = (eQuanCo)quanBiAn.GetInt("quanCo");
                    // A captured piece of one side goes into the tray of the opposite seat.
                    // Example: a captured DO piece while the local player is DO (seat 0) is added
                    // to seat 1.
                    int playerIndex = 1 - GetPlayerIndex(phe);
                    _players[playerIndex].AddQuanAn(quanCo);
                }

                int index = GetPlayerIndex(BanCo.curPhe);
                // Only the side to move gets a running turn clock. The other seat's TimeTurn is
                // left as it is.
                _players[index].TimeTurn = pars.GetFloat("timeRemain");
                _players[index].turnActive.gameObject.SetActive(true);

                // The draw and resign buttons appear only for a seated player. Spectators have
                // playPhe KHONG_CO.
                if (BanCo.playPhe != ePhe.KHONG_CO)
                {
                    _xinHoaButtonHolder.SetActive(true);
                    _xinThuaButtonHolder.SetActive(true);
                }

                // Starts the periodic keep-alive, which stops once _gameState leaves DANG_CHOI.
                StartCoroutine(KeepConnection());
            }
            else if (_gameState == GameState.CHO_CHOI)
            {
                // In CHO_CHOI, a seated player gets the ready button, and its label follows seat
                // 0's ready flag from the snapshot.
                if (BanCo.playPhe != ePhe.KHONG_CO)
                {
                    _btnReady.SetActive(true);

                    if (_players[0].IsReady)
                    {
                        _btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
                    }
                    else
                    {
                        _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                    }
                }
                else
                {
                    _btnReady.SetActive(false);
                }
            }
            else if (_gameState == GameState.CHO_THEM_NGUOI)
            {
                GameWaitPlayer();
            }

            // The online gift block is optional in the snapshot and is initialized only when
            // present.
            if (pars.ContainsKey("onlineGiftInfo"))
            {
                onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
            }

            isLoadGameDone = true;
        }

        /// <summary>
        /// Finds the seat whose user name matches and updates its ready flag. If no seat matches,
        /// nothing changes.
        /// </summary>
        private void PlayerReady(SFSObject pars)
        {
            string userName = pars.GetUtfString("userName");
            bool isReady = pars.GetBool("isReady");
            for (int i = 0; i < 2; i++)
            {
                if (_players[i].UserName == userName)
                {
                    _players[i].IsReady = isReady;

                    //neu la player clietn thi xoa ban co
                    if (i == 0)
                    {
                        // Only seat 0's change touches the ready button and calls ClearBoard.
                        _btnReady.gameObject.SetActive(true);

                        if (_players[0].IsReady)
                        {
                            _btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
                        }
                        else
                        {
                            _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                        }

                        ClearBoard();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sends a resign request with an empty payload. It uses its own local connection reference
        /// from ConnectionManager rather than the field.
        /// </summary>
        private void PlayerChiuThua()
        {
            ISFSObject data = SFSObject.NewInstance();

            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_XIN_THUA", data, sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Applies one server-confirmed move. Any local selection and its highlighted targets are
        /// cleared first, so they do not stay on screen after the board changes.
        /// </summary>
        private void PlayerMove(SFSObject pars)
        {
            if (BanCo.QuanCoSelected != null)
            {
                BanCo.QuanCoSelected.Select(false);
                BanCo.QuanCoSelected = null;
                BanCo.ResetCanMove();
            }

            ePhe phe = (ePhe)pars.GetInt("phe");
            eQuanCo quanCo = (eQuanCo)pars.GetInt("quanCo");
            int thuTu = pars.GetInt("thuTu");
            int hang = pars.GetInt("toHang");
            int cot = pars.GetInt("toCot");

            int index = GetPlayerIndex(phe);

            // The board is drawn from the local side. For DEN both axes are mirrored on the
            // 9-column by 10-row grid. Example: server cot 0, hang 0 becomes local cot 8, hang 9.
            if (BanCo.playPhe == ePhe.DEN)
            {
                hang = 9 - hang;
                cot = 8 - cot;
            }

            cPhe pheTable = null;
            if (phe == ePhe.DO)
            {
                pheTable = BanCo.PheDo;
            }
            else
            {
                pheTable = BanCo.PheDen;
            }

            QuanCo quanCoMove = null;
            // thuTu picks which copy of a piece type is meant, as an index into that side's piece
            // array. There is only one TUONG, so no index is used for it.
            switch (quanCo)
            {
                case eQuanCo.TUONG:
                    quanCoMove = pheTable.qTuong;
                    break;

                case eQuanCo.SY:
                    quanCoMove = pheTable.qSy[thuTu];
                    break;

                case eQuanCo.TINH:
                    quanCoMove = pheTable.qTinh[thuTu];
                    break;

                case eQuanCo.XE:
                    quanCoMove = pheTable.qXe[thuTu];
                    break;

                case eQuanCo.PHAO:
                    quanCoMove = pheTable.qPhao[thuTu];
                    break;

                case eQuanCo.MA:
                    quanCoMove = pheTable.qMa[thuTu];
                    break;

                case eQuanCo.TOT:
                    quanCoMove = pheTable.qTot[thuTu];
                    break;

                default:
                    break;
            }

            if (quanCoMove != null)
            {
                int fromCot = quanCoMove.Cot;
                int fromHang = quanCoMove.Hang;

                // The target square is read before MoveTo, so the piece standing there is credited
                // to the mover's capture tray.
                if (BanCo.ViTri[cot, hang].TenQuanCo != eQuanCo.KHONG_CO)
                {
                    _players[index].AddQuanAn(BanCo.ViTri[cot, hang].TenQuanCo);
                }
                
                quanCoMove.MoveTo(cot, hang);

                BanCo.SetLastMove(fromCot, fromHang, cot, hang);
            }
            // The mover's own general is no longer marked as threatened. The opponent's general is
            // marked only when the reply contains chieuTuong.
            pheTable.qTuong.IsEatThreaten = false;
            if (pars.ContainsKey("chieuTuong"))
            {
                StartCoroutine(Commons.TextPopUp("CHIẾU TƯỚNG", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(1.5f, 1.5f), 1f, true, true, 1f));
                if (phe == ePhe.DO)
                {
                    BanCo.PheDen.qTuong.IsEatThreaten = true;
                }
                else
                {
                    BanCo.PheDo.qTuong.IsEatThreaten = true;
                }
            }
            else
            {
                if (phe == ePhe.DO)
                {
                    BanCo.PheDen.qTuong.IsEatThreaten = false;
                }
                else
                {
                    BanCo.PheDo.qTuong.IsEatThreaten = false;
                }
            }

            if (_players[0].Phe == ePhe.DEN)
            {
                _players[1].TimePlay = pars.GetFloat("timeRemainDo");
                _players[0].TimePlay = pars.GetFloat("timeRemainDen");
            }
            else
            {
                _players[0].TimePlay = pars.GetFloat("timeRemainDo");
                _players[1].TimePlay = pars.GetFloat("timeRemainDen");
            }

            // The mover's turn clock is set to -1, which Update treats as stopped. The turn then
            // passes to the other side and its seat gets the server's remaining time.
            _players[index].TimeTurn = -1;
            _players[index].turnActive.gameObject.SetActive(false);

            if (phe == ePhe.DO)
            {
                BanCo.curPhe = ePhe.DEN;
            }
            else
            {
                BanCo.curPhe = ePhe.DO;
            }

            _players[1-index].TimeTurn = pars.GetFloat("timeRemain");
            _players[1-index].turnActive.gameObject.SetActive(true);

            // The device vibrates only when the turn has just passed to the local side.
            if (BanCo.playPhe == BanCo.curPhe)
            {
                Commons.Vibrate();
            }

            // moveToDrawRequest counts down by one per move and stops at 0.
            if (BanCo.moveToDrawRequest > 0)
            {
                BanCo.moveToDrawRequest--;
            }
        }

        /// <summary>
        /// The agree and decline buttons send PLAYER_DONG_Y_HOA or PLAYER_TU_CHOI_HOA through
        /// DongYHoa and TuChoiHoa.
        /// </summary>
        private void PlayerXinHoa()
        {
            modalPanel.Show("Đối thủ xin hòa!", string.Empty, false, "ĐỒNG Ý", "HUỶ", DongYHoa, TuChoiHoa);
        }

        private void PlayerTuChoiHoa()
        {
            modalPanel.Show("Đối thủ từ chối hòa!");
        }

        /// <summary>
        /// Updates the cash of the seat for the given side, then shows the change animation and the
        /// server's message text.
        /// </summary>
        private void PlayerChangeCash(SFSObject pars)
        {
            ePhe phe = (ePhe)pars.GetInt("phe");
            int playerIndex = GetPlayerIndex(phe);
            double cashAffect = pars.GetDouble("userCashAffect");
            string messageAffect = pars.GetUtfString("userMessageAffect");

            if (playerIndex >= 0)
            {
                _players[playerIndex].UserCash = pars.GetDouble("userCash");
            }
            
            ShowCashAffect(playerIndex, cashAffect);
            PublicMessage(messageAffect);
        }

        /// <summary>
        /// Hides the ready button, waits 3 seconds, then drops every listener and loads the lobby.
        /// It is used when the server removes the local user from the room.
        /// </summary>
        IEnumerator ForceLeaveRoom()
        {
            _btnReady.SetActive(false);
            yield return new WaitForSeconds(3f);
            reset();
            AutoFade.LoadLevel("Syrevia Lobby");
        }

        /// <summary>
        /// A seated player in DANG_CHOI cannot leave straight away. The dialog instead registers,
        /// or cancels, a leave for the end of the game. In any other case listeners are removed, a
        /// leave request is sent and the lobby loads.
        /// </summary>
        public void PlayerLeaveRoom()
        {
            if (BanCo.playPhe != ePhe.KHONG_CO && _gameState == GameState.DANG_CHOI)
            {
                var message = "Bạn đăng ký rời bàn khi hết ván?";
                if (regLeave)
                {
                    message = "Bạn hủy đăng ký rời bàn?";
                }
                modalPanel.Show(message, string.Empty, false, "ĐỒNG Ý", "HUỶ", RegLeaveOk_OnClick, RegLeaveCancel_OnClick);
            }
            else
            {
                reset();
                sfs.Send(new LeaveRoomRequest());
                AutoFade.LoadLevel("Syrevia Lobby");
            }
        }

        /// <summary>
        /// With a leave registered, the player leaves now. Otherwise seat 1 is emptied and the
        /// state is set before WaitPlayer starts, because WaitPlayer loops only while the state is
        /// CHO_THEM_NGUOI.
        /// </summary>
        private void GameWaitPlayer()
        {
            if (regLeave)
            {
                PlayerLeaveRoom();
            }
            else
            {
                if (_players[1].IsActive())
                {
                    _players[1].Leave();
                }
                _gameState = GameState.CHO_THEM_NGUOI;
                _btnReady.SetActive(false);
                ClearBoard();
                StartCoroutine(WaitPlayer());
            }
        }

        /// <summary>
        /// Reseats both players for the next game with every ready flag reset to false. A
        /// registered leave takes priority and skips all of this.
        /// </summary>
        private void GameWaiting(SFSObject pars)
        {
            if (regLeave)
            {
                PlayerLeaveRoom();
                return;
            }

            _gameState = GameState.CHO_CHOI;
            BanCo.playPhe = (ePhe)pars.GetInt("phe");

            ISFSArray playerList = pars.GetSFSArray("playerList");
            // Tracks which seats the reply filled, so the loop below can empty the rest.
            bool[] seated = new bool[_players.Length];
            for (int i = 0; i < playerList.Count; i++)
            {
                ISFSObject playerInfo = playerList.GetSFSObject(i);
                ePhe phe = (ePhe)playerInfo.GetInt("phe");
                int playerIndex = SetPlayerIndex(phe);
                seated[playerIndex] = true;
                _players[playerIndex].SetActive(true);
                _players[playerIndex].SetPlayerInfo(playerInfo.GetUtfString("userID"),
                                                    playerInfo.GetUtfString("userName"),
                                                    playerInfo.GetUtfString("displayName"),
                                                    playerInfo.GetDouble("userCash"),
                                                    playerInfo.GetUtfString("userAvatar"),
                                                    playerInfo.GetInt("sex"),
                                                    playerInfo.GetInt("vipID"),
                                                    playerInfo.GetDouble("star"),
                                                    false);
                _players[playerIndex].SetPlayerExtraInfo(phe, _timeWaiting);
            }

            // Seats no one in the list took are emptied. With two players listed, nothing is emptied.
            for (int i = 0; i < _players.Length; i++)
            {
                if (!seated[i])
                    _players[i].Leave();
            }

            if (BanCo.playPhe != ePhe.KHONG_CO)
            {
                _btnReady.SetActive(true);
                _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
            }
            else
            {
                _btnReady.SetActive(false);
            }
        }

        /// <summary>
        /// Starts a new game. Board and trays are reset, both sides are set, the clocks are loaded
        /// by side, and pieces are placed through SetQuanCo with the same mirroring as in the
        /// snapshot.
        /// </summary>
        private void GameStart(SFSObject pars)
        {
            BanCo.ResetBanCo();
            _players[0].ClearGameInfo();
            _players[1].ClearGameInfo();
            _gameState = GameState.DANG_CHOI;
            BanCo.playPhe = (ePhe)pars.GetInt("phe");
            BanCo.curPhe = (ePhe)pars.GetInt("curPhe");

            if (_players[0].Phe == ePhe.DEN)
            {
                _players[1].TimePlay = pars.GetFloat("timeRemainDo");
                _players[0].TimePlay = pars.GetFloat("timeRemainDen");
            }
            else
            {
                _players[0].TimePlay = pars.GetFloat("timeRemainDo");
                _players[1].TimePlay = pars.GetFloat("timeRemainDen");
            }

            // BanCo.timePlayer takes seat 0's starting game time.
            BanCo.timePlayer = _players[0].TimePlay;

            int index = GetPlayerIndex(BanCo.curPhe);
            _players[index].TimeTurn = pars.GetFloat("timeRemain");
            _players[index].turnActive.gameObject.SetActive(true);

            ISFSArray banCo = pars.GetSFSArray("banCo");
            for (int i = 0; i < banCo.Count; i++)
            {
                ISFSObject quanCoInfo = banCo.GetSFSObject(i);
                ePhe phe = (ePhe)quanCoInfo.GetInt("phe");
                eQuanCo quanCo = (eQuanCo)quanCoInfo.GetInt("quanCo");
                int thuTu = quanCoInfo.GetInt("thuTu");
                int hang = quanCoInfo.GetInt("hang");
                int cot = quanCoInfo.GetInt("cot");

                SetQuanCo(phe, quanCo, cot, hang, thuTu);
            }

            _btnReady.gameObject.SetActive(false);

            if (BanCo.playPhe != ePhe.KHONG_CO)
            {
                _xinHoaButtonHolder.SetActive(true);
                _xinThuaButtonHolder.SetActive(true);
            }

            if (BanCo.playPhe == BanCo.curPhe)
            {
                Commons.Vibrate();
            }

            // Each game start begins a new keep-alive loop. The previous loop ends once the state
            // leaves DANG_CHOI.
            StartCoroutine(KeepConnection());
        }

        /// <summary>
        /// Shows the result and applies the final cash changes. A per-zone counter in GameUserData
        /// grows by one when seat 0 was ready.
        /// </summary>
        private void GameFinished(SFSObject pars)
        {
            if (_players[0].IsReady)
            {
                GameUserData.SetInt(sfs.CurrentZone, GameUserData.GetInt(sfs.CurrentZone, 0) + 1);
            }

            _xinHoaButtonHolder.SetActive(false);
            _xinThuaButtonHolder.SetActive(false);
            ePhe phe = (ePhe)pars.GetInt("phe");

            // A phe of KHONG_CO is shown as a draw. Otherwise, a spectator sees the winner's side,
            // and a seated player sees win or lose by comparing with playPhe.
            if (phe == ePhe.KHONG_CO)
            {
                StartCoroutine(Commons.TextFallDown("HÒA", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1f, true, true, 1f));
            }
            else
            {
                if (BanCo.playPhe == ePhe.KHONG_CO)
                {
                    // While spectating the result is named by color: "ĐỎ THẮNG" when red wins.
                    StartCoroutine(Commons.TextFallDown(((phe == ePhe.DO) ? "ĐỎ" : "ĐEN") + " THẮNG", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1f, true, true, 1f));

                }
                else if (BanCo.playPhe == phe)
                {
                    StartCoroutine(Commons.TextFallDown("THẮNG", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1f, true, true, 1f));
                }
                else
                {
                    StartCoroutine(Commons.TextFallDown("THUA", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1f, true, true, 1f));
                }
            }

            // The optional userAffect list carries each side's new cash and its change. Each entry
            // is mapped to a seat through GetPlayerIndex.
            if (pars.ContainsKey("userAffect"))
            {
                ISFSArray userAffectList = pars.GetSFSArray("userAffect");
                for (int i = 0; i < userAffectList.Count; ++i)
                {
                    ISFSObject userAffect = userAffectList.GetSFSObject(i);
                    ePhe userPhe = (ePhe)userAffect.GetInt("phe");
                    int playerIndex = GetPlayerIndex(userPhe);
                    _players[playerIndex].UserCash = userAffect.GetDouble("userCash");
                    double cashAffect = userAffect.GetDouble("userCashAffect");
                    ShowCashAffect(playerIndex, cashAffect);
                }
            }

            // KET_THUC is set last. Update stops the clocks on the next frame. KeepConnection
            // checks the state only before each 60-second wait, so one more keep-alive can still
            // be sent.
            _gameState = GameState.KET_THUC;
        }

        /// <summary>
        /// Passes the gift block from the reply to the OnlineGift component.
        /// </summary>
        private void OnlineGiftStart(SFSObject pars)
        {
            ISFSObject giftInfo = pars.GetSFSObject("onlineGiftInfo");
            onlineGift.Init(giftInfo);
        }

        #region private function
        /// <summary>
        /// Sets _isBoardClear the first time it is called. Later calls return at once.
        /// </summary>
        public void ClearBoard()
        {
            if (_isBoardClear)
            {
                return;
            }
            _isBoardClear = true;
        }

        /// <summary>
        /// Sends the draw acceptance with an empty payload.
        /// </summary>
        private void DongYHoa()
        {
            ISFSObject data = SFSObject.NewInstance();

            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_DONG_Y_HOA", data, sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Sends the draw refusal with an empty payload.
        /// </summary>
        private void TuChoiHoa()
        {
            ISFSObject data = SFSObject.NewInstance();

            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_TU_CHOI_HOA", data, sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Shows one piece at a square given in server orientation, mirrored for DEN as in
        /// PlayerMove. A piece type not in the switch is ignored.
        /// </summary>
        private void SetQuanCo(ePhe phe, eQuanCo ten, int cot, int hang, int thutu)
        {
            if (BanCo.playPhe == ePhe.DEN)
            {
                hang = 9 - hang;
                cot = 8 - cot;
            }

            cPhe pheTable = null;
            if (phe == ePhe.DO)
            {
                pheTable = BanCo.PheDo;
            }
            else
            {
                pheTable = BanCo.PheDen;
            }

            switch (ten)
            {
                case eQuanCo.TUONG:
                    pheTable.qTuong.Show(cot, hang);
                    break;

                case eQuanCo.SY:
                    pheTable.qSy[thutu].Show(cot, hang);
                    break;

                case eQuanCo.TINH:
                    pheTable.qTinh[thutu].Show(cot, hang);
                    break;

                case eQuanCo.XE:
                    pheTable.qXe[thutu].Show(cot, hang);
                    break;

                case eQuanCo.PHAO:
                    pheTable.qPhao[thutu].Show(cot, hang);
                    break;

                case eQuanCo.MA:
                    pheTable.qMa[thutu].Show(cot, hang);
                    break;

                case eQuanCo.TOT:
                    pheTable.qTot[thutu].Show(cot, hang);
                    break;
            }
        }

        /// <summary>
        /// Maps a side to a seat. For a spectator, DO goes to 0 and any other value to 1. For a
        /// seated player, the own side goes to 0 and any other value to 1. It never returns -1.
        /// </summary>
        private int SetPlayerIndex(ePhe phe)
        {
            if (BanCo.playPhe == ePhe.KHONG_CO)
            {
                if (phe == ePhe.DO)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (BanCo.playPhe == phe)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Uses the same mapping as SetPlayerIndex, so reading a seat finds the same seat that
        /// seating chose. The result is only 0 or 1.
        /// </summary>
        public int GetPlayerIndex(ePhe phe)
        {
            if (BanCo.playPhe == ePhe.KHONG_CO)
            {
                if (phe == ePhe.DO)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (BanCo.playPhe == phe)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Searches the seats by user name and returns -1 when no seat matches. OnPublicMessage
        /// relies on that -1.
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
        /// Forwards to the seat's own cash-change display. playerIndex is used directly as the
        /// array index.
        /// </summary>
        private void ShowCashAffect(int playerIndex, double cashAffect)
        {
            _players[playerIndex].ShowCashAffect(cashAffect);
        }

        /// <summary>
        /// After 1 second, an Elo popup is spawned from Resources over seat 0. Example: expEarn 25
        /// shows "+25 Elo", and -12 shows "-12 Elo", with the minus coming from the number itself.
        /// </summary>
        private IEnumerator PlayerEarnExp(SFSObject pars)
        {
            double exp = pars.GetDouble("expEarn");

            yield return new WaitForSeconds(1f);
            GameObject expEffect = (GameObject)Instantiate(Resources.Load("Prefaps/GameEffect/GameExp"));
            if (exp >= 0)
            {
                expEffect.GetComponent<Text>().text = string.Format("+{0:N0} Elo", exp);
            }
            else
            {
                expEffect.GetComponent<Text>().text = string.Format("{0:N0} Elo", exp);
            }
            
            expEffect.transform.position = Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>());
            GameObject messageManager = GameObject.FindGameObjectWithTag("MessageManager");
            // Reparenting to MessageManager happens before the local offsets, so the 10-unit lift
            // and the 40-unit rise are measured in that parent's space.
            expEffect.transform.SetParent(messageManager.transform);
            expEffect.transform.localPosition = new Vector3(expEffect.transform.localPosition.x, expEffect.transform.localPosition.y + 10f);
            Vector3 oldPos = expEffect.transform.localPosition;
            Vector3 newPos = new Vector3(oldPos.x, expEffect.transform.localPosition.y + 40f);
            expEffect.transform.localScale = new Vector3(1f, 1f, 1f);

            StartCoroutine(Commons.MoveObjectToLocalPos(expEffect, newPos, new Vector3(1f, 1f), 2f, true, true, 1f));

            bool isLevelUp = pars.GetBool("isLevelUp");
            // On a level-up, the text follows 1 second later. After another 1.5 seconds, seat 0's
            // cash change and new total from the same reply are applied.
            if (isLevelUp)
            {
                yield return new WaitForSeconds(1f);
                StartCoroutine(Commons.TextFallDown("LEVEL UP", Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>()), new Vector3(1.5f, 1.5f), 1f, true, true, 1f));

                yield return new WaitForSeconds(1.5f);
                ShowCashAffect(0, pars.GetDouble("userCashAffect"));
                _players[0].UserCash = pars.GetDouble("userCash");
            }
        }

        /// <summary>
        /// Fits the board inside its parent. Example: parent 1080 by 1600 and board 900 by 1000
        /// give wscale 1.2 and hscale 1.6, so the scale is 1.2 and the board just fills the width.
        /// </summary>
        IEnumerator ScaleBoard()
        {
            yield return new WaitForEndOfFrame();

            float pH = _board.transform.parent.GetComponent<RectTransform>().rect.height;
            float pW = _board.transform.parent.GetComponent<RectTransform>().rect.width;
            float h = _board.transform.GetComponent<RectTransform>().rect.height;
            float w = _board.transform.GetComponent<RectTransform>().rect.width;

            float hscale = pH / h;
            float wscale = pW / w;

            // The board is fitted into its parent both ways: it scales to the smaller ratio.
            float scale = Mathf.Min(wscale, hscale);
            _board.transform.localScale = new Vector3(scale, scale, scale);
            _boardCanMove.transform.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>
        /// Cycles "Chờ thêm người để chơi" with zero to three trailing dots, one step per 0.2 s.
        /// lastStep starts at -1, so the first several frames each advance a step until the timer
        /// catches up. The text is cleared once the state changes.
        /// </summary>
        IEnumerator WaitPlayer()
        {
            int dot = 0;
            float elapsed = 0;
            float lastStep = -1;

            string str = "Chờ thêm người để chơi";
            while (_gameState == GameState.CHO_THEM_NGUOI)
            {
                elapsed += Time.deltaTime;
                if (lastStep + 0.2f < elapsed)
                {
                    lastStep += 0.2f;
                    dot += 1;
                    if (dot > 3)
                    {
                        dot = 0;
                    }
                    if (dot == 0)
                    {
                        str = "Chờ thêm người để chơi";
                    }
                    else
                    {
                        str = str + ".";
                    }
                    _txtWaitPlayer.text = str;
                }
                yield return null;
            }

            _txtWaitPlayer.text = string.Empty;
            yield break;
        }

        /// <summary>
        /// Sends an empty KeepConnection request to the room every 60 seconds while a game is in
        /// progress.
        /// </summary>
        IEnumerator KeepConnection()
        {
            float keepTime = 60f;
            while(_gameState == GameState.DANG_CHOI)
            {
                yield return new WaitForSeconds(keepTime);
                ExtensionRequest request = new ExtensionRequest("KeepConnection", new SFSObject(), sfs.LastJoinedRoom);
                sfs.Send(request);
            }
            yield break;
        }

        /// <summary>
        /// Shows a floating message at local position (0, 0) for 3 seconds. Chat from unseated
        /// users and cash messages use it.
        /// </summary>
        public void PublicMessage(string msg)
        {
            Vector3 startPos = new Vector3(0, 0);
            StartCoroutine(Commons.ShowMessage(msg, startPos, 3f));
        }

        /// <summary>
        /// The same dialog is used to register and to cancel a leave, so confirming it flips
        /// regLeave and reports which one happened.
        /// </summary>
        private void RegLeaveOk_OnClick()
        {
            regLeave = !regLeave;
            var message = "Đăng ký rời bàn thành công";
            if (!regLeave)
            {
                message = "Hủy đăng ký rời bàn thành công";
            }
            PublicMessage(message);
        }

        /// <summary>
        /// Declining the dialog leaves regLeave unchanged.
        /// </summary>
        private void RegLeaveCancel_OnClick()
        {
        }
        #endregion
    }
}
