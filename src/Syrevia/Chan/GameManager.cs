/*
 * Runs the client side of a four-seat card table over a SmartFox connection, turning server
 * extension responses into seats, card animation, countdown rings and action buttons. Awake
 * attaches the listeners, builds a pool of 100 cards indexed by card id and asks to enter the
 * room. LoadCurrentGame applies the GAME_STATE reply at once, while other successful commands are
 * queued and run one at a time by DoQueueCommand through DoCommand. Seat 0 holds the local user,
 * and GetPlayerIndex maps server indices to seats. The flags _starting, _finishing and
 * dangXepDanhSach make the coroutines that change seats wait for each other.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Requests;
using Syrevia.Register;
using Syrevia.Utility;

namespace Syrevia.Chan
{
    /// <summary>
    /// The server sends the game state as an integer that LoadCurrentGame and GameStart cast to
    /// this enum, so the member order fixes the numbers. Inserting or reordering members changes
    /// how those integers are read.
    /// </summary>
    public enum GameState
    {
        WAITING, CARD_DISTRIBUTE, CARD_SORTING, PLAYING, REQUEST_U, STATE_U, ANIMATION, FINISH, START
    };
    //0: Dang cho; 1: Chia bai; 2: Xep bai; 3: Dang choi; 4: Cho U ; 5: Trang thai U; 6: Animation; 7: Ket thuc

    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Count of occupied seats, including the local one. Awake starts it at 1, ThemPlayer adds
        /// to it, exits and GameFinished subtract from it, and XepDanhSachPlayer recounts it. Its
        /// value selects the seat arrangement in ThemPlayer, in OnUserExitRoomDelay and in the
        /// cleanup at the end of XepDanhSachPlayer.
        /// </summary>
        private int _numberOfPlayer;
        /// <summary>
        /// Taken from PARS_TOTAL_PLAYER in GameStart. ChiaBai reads it to choose which dealt piles
        /// to pull away, and whether to rotate the deal panel or move the piles.
        /// </summary>
        private int _numberOfReadyPlayer;
        /// <summary>
        /// Server index of the player that ChiaBai hands the face-up card to. GameStart sets it
        /// from PARS_LAST_WINNER.
        /// </summary>
        private int _lastWinner;
        /// <summary>
        /// Server-side index of the player whose turn it is. Write it through CurrentPlayer so that
        /// the local seat, the ring and the buttons follow.
        /// </summary>
        private int _currentPlayer;
        /// <summary>
        /// Held true by OnUserExitRoomDelay, and from GameResult until GameFinished ends. Together
        /// with _starting it makes seat-changing coroutines and PLAYER_READY wait.
        /// </summary>
        private bool _finishing;
        /// <summary>
        /// Held true by OnUserEnterRoomDelay and for the whole of GameStart, so no seat change runs
        /// while the deal is being laid out.
        /// </summary>
        private bool _starting;
        /// <summary>
        /// Local seat (0 to 3) of _currentPlayer, kept in step by the CurrentPlayer setter. Many
        /// handlers index ListPlayers with it, so it must point at a valid seat before they run.
        /// </summary>
        private int _currentPlayerClient;
        /// <summary>
        /// Seconds used whenever a countdown of zero or less is given or stored.
        /// </summary>
        private const int defaultThinkingTime = 15; 
        /// <summary>
        /// Set from the server's PLAYER_LEAVE reply and cleared on cancel. GameFinished calls
        /// PlayerLeaveRoom when it is still true at the end of a round.
        /// </summary>
        private bool regLeave;
        public GameObject Dock;
        public GameObject DockCard;
        /// <summary>
        /// Card ids shown by XemNoc, replaced whenever a reply carries PARS_LIST_NOC.
        /// </summary>
        public int[] ListDockCard;
        /// <summary>
        /// Pool of 100 card objects built in Awake, where the array position equals the card id.
        /// Layout code moves and shows these objects rather than creating cards, so every card id
        /// used with it must lie in 0 to 99.
        /// </summary>
        public GameObject[] ListCards;
        public GameObject ListCardGroup;
        /// <summary>
        /// Seat views, with index 0 as the local user. Several loops run to 4 and address seats 1
        /// to 3 by number, so the array needs at least four entries.
        /// </summary>
        public Player[] ListPlayers;
        public PLAYER_STATE PlayerState;
        public GameObject ChooseResultDialog;
        //UI
        public OnlineGift onlineGift;
        //U
        public GameObject DisableOnReview;
        /// <summary>
        /// Handle of the last command coroutine started by DoQueueCommand, which waits on it before
        /// starting the next command.
        /// </summary>
        Coroutine cmdEventProcess = null;
        /// <summary>
        /// Handle of the latest enter or exit coroutine. DoQueueCommand waits on it as well, so
        /// queued commands see the seats after the change.
        /// </summary>
        Coroutine baseEventProcess = null;
        /// <summary>
        /// Commands in arrival order, filled by ResponseReceived and drained from the front by
        /// DoQueueCommand.
        /// </summary>
        List<QueueEvent> eventList;
        AudioSource mainAudioSource;
        //Modal
        ModalPanel PanelModal;
        /// <summary>
        /// Target points for local seats 0 to 3 in order. ChiaBai deals to them, and HaBai lays its
        /// rows from the x and y of entry 2.
        /// </summary>
        private Vector3[] _posChiaBai = new Vector3[] {new Vector3(0.0f, -1.75f, 0.0f), new Vector3(2.0f, 0.5f, 0.0f),
                                           new Vector3(0.0f, 2.25f, 0.0f), new Vector3(-2.0f, 0.5f, 0.0f)};
		/// <summary>
		/// _cardScale is the full size used for hand, turning and shown cards.
		/// _scaleDistributeCard, below it, is the smaller size for cards laid in front of seats.
		/// </summary>
		private Vector3 _cardScale = new Vector3(0.15f, 0.15f, 1);
        private Vector3 _posDock = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 _scaleDistributeCard = new Vector3(0.12f, 0.12f, 1);
        private float _openCardPaddingTop = -1.4f;
        /// <summary>
        /// Forces XepDanhSachPlayer to rebuild all seats instead of returning early. Starting it as
        /// true makes the first list received always lay out the table.
        /// </summary>
        private bool _xepLaiPlayer = true;
        private string currencyCode;
        //Cac button
        public GameObject PanelChiaBai;
        public GameObject _btnReady;
        public GameObject _btnBack;
        public GameObject _btnBocBai;
        public GameObject _btnAnBai;
        public GameObject _btnDanhBai;
        public GameObject _btnDuoi;
        public GameObject _btnChiu;
        public GameObject _btnBoChiu;
        public GameObject _btnU;
        public GameObject _btnBoU;
        public GameObject _btnXuongTuDong;
        public GameObject _btnXemNoc;
        //Cac Text Label
        public Text _txtCardRemain;
        public Text _txtGameCash;
        public Text _txtTableInf;
        public Text _txtGa;
        public Image _imgGa;
        //Quickchat
        public ChatManager _chatManager;
        //Animator
        public Animator _animator;
        //Trang thai game
        private GameState _gameState;
        //Thong tin player
        /// <summary>
        /// Get and set property of Current Player
        /// </summary>
        public int CurrentPlayer
        {
            get { return _currentPlayer; }
            set 
            {
                _currentPlayer = value;
                //Setting progress of current player
				ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 0;
                // Maps the server index to a local seat among ready seats. For an index that no
                // seat holds, GetPlayerIndex can return a fallback seat, including 0.
                _currentPlayerClient = GetPlayerIndex(_currentPlayer, true);
                // Outside PLAYING only the seat and the ring change and the buttons are left as
                // they are, which is why GameStart can set the turn during START without showing
                // anything.
                if (_gameState == GameState.PLAYING)
                {
                    // All six action buttons are hidden when the turn is not seat 0, when the
                    // local user is flagged with LoiDuoiNoc, or when seat 0 was returned without
                    // holding the current index, as happens with the fallback in GetPlayerIndex.
                    if (_currentPlayerClient != 0 || ListPlayers[0].LoiDuoiNoc || ListPlayers[0].Index != _currentPlayer)
                    {
                        _btnDanhBai.SetActive(false);
                        _btnAnBai.SetActive(false);
                        _btnBocBai.SetActive(false);
                        _btnDuoi.SetActive(false);
                        _btnChiu.SetActive(false);
                        _btnBoChiu.SetActive(false);
                    }
                    else
                    {
						if (_currentPlayerClient == 0)
						{
							// GET shows eat and draw, hides view-pile, throw and duoi, then
							// vibrates to signal the local turn.
							if (PlayerState == PLAYER_STATE.GET)
							{
								if (_btnXemNoc.activeSelf)
								{
									_btnXemNoc.SetActive(false);
								}

								_btnAnBai.SetActive(true);
								_btnBocBai.SetActive(true);
								if (_btnDanhBai.activeSelf)
								{
									_btnDanhBai.SetActive(false);
								}

								if (_btnDuoi.activeSelf)
								{
									_btnDuoi.SetActive(false);
								}

                                Commons.Vibrate();
							}
							else if (PlayerState == PLAYER_STATE.OPEN)
							{
                                // OPEN adds eat and duoi only while more than one card remains in
                                // the pile; with a _cardRemain of 1 or 0 nothing is shown.
                                // _cardRemain holds whatever CardsRemain last set, so the count
                                // must be updated before the turn when both change.
                                if (_cardRemain > 1)
                                {
                                    _btnAnBai.SetActive(true);
                                    _btnDuoi.SetActive(true);
                                    Commons.Vibrate();
                                }
							}
							else if (PlayerState == PLAYER_STATE.CHIU)
							{
                                // CHIU shows the chiu pair under the same pile condition, but the
                                // four other action buttons are hidden in every case.
                                if (_cardRemain > 1)
                                {
                                    _btnChiu.SetActive(true);
                                    _btnBoChiu.SetActive(true);
                                    Commons.Vibrate();
                                }

                                _btnDanhBai.SetActive(false);
                                _btnBocBai.SetActive(false);
                                _btnAnBai.SetActive(false);
                                _btnDuoi.SetActive(false);
                            }
							else if (PlayerState == PLAYER_STATE.TURN)
							{
								// TURN leaves only the throw button active.
								_btnDanhBai.SetActive(true);
								_btnBocBai.SetActive(false);
								_btnAnBai.SetActive(false);
								_btnDuoi.SetActive(false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Get number of Active player
		/// </summary>
		public int NumberOfActivePlayer
        {
            get
            {
                // Counts seats 0 to 3 that report IsActive, ignoring readiness. For example, the
                // local user plus two others gives 3; the ready-button checks compare this count
                // with 1 and 2.
                int numberOfActive = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (ListPlayers[i].IsActive()) numberOfActive++;
                }

                return numberOfActive;
            }
        }

        /// <summary>
        /// Get current state of game
        /// </summary>
        public GameState getGameState
        {
            get 
            {
                return _gameState;
            }
        }


        private int _cardRemain;

        /// <summary>
        /// Write-only. It keeps _cardRemain and the label together, and the button logic reads only
        /// _cardRemain.
        /// </summary>
        public int CardsRemain
        {
            set
            {
                _cardRemain = value;
                _txtCardRemain.text = value.ToString();
            }
        }

        /// <summary>
        /// Id of the card currently in play, set by GameStart, OpenCard, PlayerThrowCard,
        /// PlayerChoChiu and PlayerChoU. Update runs its ring, ClearBoard resets its scale, and
        /// XepLaBai animates it differently from the other cards.
        /// </summary>
        private int  turningCard;

        /// <summary>
        /// _timeWaiting is the length of the current countdown and _timeRemain is the part left;
        /// Update decrements _timeRemain every frame.
        /// </summary>
        private float _timeWaiting = defaultThinkingTime;
        private float _timeRemain;
        /// <summary>
        /// Set Time Waiting for Waiting and Playing state
        /// </summary>
        public float TimeWaiting
        {
			get
			{
				// Both the getter and the setter replace a value of zero or less with
				// defaultThinkingTime, so setting 0 stores 15 and restarts _timeRemain at 15.
				// Every set restarts the countdown from the new length.
				if(_timeWaiting <= 0)
				{
					return defaultThinkingTime;
				}
				return _timeWaiting;
			}
            set 
            {
                _timeWaiting = value;
				if(_timeWaiting <= 0)
				{
					_timeWaiting = defaultThinkingTime;
				}
				_timeRemain = _timeWaiting;
            }
        }

        /// <summary>
        /// Guard for ClearBoard: when it is true the clear is skipped. Callers that need a real
        /// clear set it to false first, as PLAYER_READY and HaBai do.
        /// </summary>
        public bool _isBoardClear;

        public double GameCash;
        private double tienGa;
        //Huong dan, ga, u 417
        public bool HuongDan;
        public bool CoGa;
        public bool U417;

        /// <summary>
        /// A nonzero amount is stored at once but shown only after the one-second wait in
        /// CapNhatGa, the same length as the CashFly move that GopGa and ChiaGa start just before
        /// setting it.
        /// </summary>
        public double TienGa
        {
            get
            {
                return tienGa;
            }
            set
            {
                // A zero resets the stored amount and the label to "$0" at once.
                if(value == 0)
                {
                    tienGa = 0;
                    _txtGa.text = "$0";
                }
                else
                {
                    tienGa = value;
                    StartCoroutine(CapNhatGa());
                }
            }
        }

        /// <summary>
        /// Reads tienGa when the wait ends, so two updates within one second both display the later
        /// amount.
        /// </summary>
        IEnumerator CapNhatGa()
        {
            yield return new WaitForSeconds(1.0f);
            _txtGa.text = string.Format("${0}", Commons.GetFriendlyNumber(tienGa));
        }
        /// <summary>
        /// Init first
        /// </summary>
        void Awake()
        {
            // Lets the app keep running frames while unfocused, so FixedUpdate keeps dispatching
            // connection events.
            Application.runInBackground = true;
            isLoadGameDone = false;
            // Without an initialized connection the scene goes to Login, and the method returns
            // before any listener, card pool or queue is set up. Otherwise every listener is
            // attached before PlayerEnterRoom sends the enter request at the end of Awake.
            if(ConnectionManager.IsInitialized)
            {
                sfs = ConnectionManager.Connection;
            }
            else
            {
                SceneManager.LoadScene("Login");
                return;
            }

            //Callbacks
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
			sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
			sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
            sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            // The room variable currencyCode must exist. It is passed to every seat and decides
            // which cash variable OnUserEnterRoomDelay reads.
            currencyCode = sfs.LastJoinedRoom.GetVariable("currencyCode").GetStringValue();
            mainAudioSource = GetComponent<AudioSource>();
            // The settings dialog receives only this component's audio source to control.
            List<AudioSource> soundList = new List<AudioSource>();
            soundList.Add(mainAudioSource);
            SettingDialog.audioSourceList = soundList;
            PanelModal = ModalPanel.Instance();
            PanelModal.Style = Syrevia.Utility.ModelStyle.DEFAULT;
            PanelModal.Opacity = 0.2f;

            SettingDialog.Instance().Style = ModelStyle.MAU_XAM;

            // Both tagged objects must be in the scene, since their components are used without a
            // check. Each is told which zone this table belongs to.
            InviteManager inviteManager = GameObject.FindGameObjectWithTag("InviteManager").GetComponent<InviteManager>();
            inviteManager.GameName = Config.SFS_ZONE_CHAN;

            GetUserInfoInGame getUserInfoInGame = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
            getUserInfoInGame.GameName = Config.SFS_ZONE_CHAN;


            // The pile and its top card stay hidden until a round starts or is restored.
            Dock.SetActive(false);
            DockCard.SetActive(false);
            //Chuan bi Player
            for (int i = 0; i < ListPlayers.Length; i++)
            {
                // Every seat starts hidden and not ready. Seats are filled later from enter events
                // and server lists.
                ListPlayers[i].IsReady = false;
                ListPlayers[i].SetActive(false);
                ListPlayers[i].CurrencyCode = currencyCode;
            }
            //Chuan bi cac Card
            ListCards = new GameObject[100];
            // Each card is named card_<i> and given CardId i, so ListCards[id] and the card's own
            // id agree for all later lookups.
            for (int i = 0; i < 100; i++)
            {
                ListCards[i] = (GameObject)Instantiate(Resources.Load("Prefaps/Chan/ChanCard"));
                ListCards[i].name = "card_" + i;
                ListCards[i].transform.SetParent(ListCardGroup.transform);
                ListCards[i].transform.position = _posDock;
                ListCards[i].transform.localScale = _cardScale;

                Card card = ListCards[i].GetComponent<Card>();
                card.CardId = i;
                ListCards[i].SetActive(false);
            }
            //Player info
            _gameState = GameState.WAITING;
            // At first only the local user counts. _lastWinner 0 is the server index used until
            // GameStart supplies one.
            _lastWinner = 0;
            _numberOfPlayer = 1;
            _numberOfReadyPlayer = 0;
            //Init field
            cmd = string.Empty;
            lastCmd = string.Empty;
            lastPlayerClient = 0;
            //Server _currentPlayerIndex = 0 client
            ListPlayers[0].SetActive(true);
            ListPlayers[0].SetPlayerInfo(sfs.MySelf, false);
            ListPlayers[0].SetPlayerExtraInfo(-1, 0);



            // The queue must exist before DoQueueCommand starts. Nothing in it runs until
            // LoadGameDone sets isLoadGameDone after GAME_STATE is applied.
            eventList = new List<QueueEvent>();
            StartCoroutine(DoQueueCommand());
            PlayerEnterRoom();

            // DisableOnReview is hidden while GameUserData reports the app review as not finished.
            if (!GameUserData.IsAppReviewFinished())
            {
                DisableOnReview.SetActive(false);
            }

            HUDCanvas.Hide();
        }

		/// <summary>
		/// Nothing counts down in WAITING. In other states _timeRemain drops by the frame time and
		/// wraps back to the full TimeWaiting when it goes below zero, so the ring restarts instead
		/// of staying empty.
		/// </summary>
		void Update()
		{
            if (_gameState == GameState.WAITING)
                return;
            _timeRemain -= Time.deltaTime;
            if (_timeRemain < 0)
            {
                _timeRemain = TimeWaiting;
            }

            if (_gameState == GameState.PLAYING || _gameState == GameState.FINISH)
            {
                // The turning card's ring runs while the local hand holds fewer than 20 cards, the
                // round is not in FINISH and the local state is not TURN.
                if(ListPlayers[0].CardInHand.Count < 20 && _gameState != GameState.FINISH && PlayerState != PLAYER_STATE.TURN)
                {
                    Commons.TimerCountDown(ListCards[turningCard].GetComponent<Card>().ProgressTimer, TimeWaiting, _timeRemain);
                }
                // In CHIU and CHO_U the current seat's ring is held empty every frame instead of
                // counting down.
                if (PlayerState == PLAYER_STATE.CHIU || PlayerState == PLAYER_STATE.CHO_U)
                {
                    ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 0;
                }
                else
                {
                    Commons.TimerCountDown(ListPlayers[_currentPlayerClient].progressTimer, TimeWaiting, _timeRemain);
                }
            }
        }

        /// <summary>
        /// SmartFox events are dispatched here on the main thread, so every listener in this class
        /// runs inside Unity's frame loop at the fixed time step.
        /// </summary>
        void FixedUpdate()
        {
            if (sfs != null)
                sfs.ProcessEvents();
        }
        #region ResponseReceive
        /// <summary>
        /// Every extension response arrives here, and its params must carry a boolean status. A
        /// false status shows the server's message and restores the buttons for the rejected
        /// action. A true status handles four commands at once and queues the rest.
        /// </summary>
        private void ResponseReceived(BaseEvent evt)
        {
            string command = (string)evt.Params["cmd"];
            SFSObject pars = (SFSObject)evt.Params["params"];
            //Status False
            if (!pars.GetBool("status"))
            {
                string message = pars.GetUtfString(Constants.PARS_MESSAGE);
                if (!string.IsNullOrEmpty(message))
                {
                    StartCoroutine(Commons.ShowMessage(message, new Vector3(0, 0), 3.0f));
                }
                if (command != null)
                {
                    switch (command)
                    {
                        // A rejected ready re-enables the back button after half a second and,
                        // once a round is running, hides the ready button.
                        case "PLAYER_READY":
                            StartCoroutine(EnableBackButton(true, 0.5f));
                            if (_gameState != GameState.WAITING)
                            {
                                _btnReady.SetActive(false);
                            }
                            break;
                        // If entering the room fails, the scene returns to the game list.
                        case "PLAYER_ENTER_ROOM":
                            AutoFade.LoadLevel("Syrevia Games");
                            break;
                        case "PLAYER_ERROR":
                            PlayerError(pars);
                            break;
                        // A rejected eat gives the buttons back under the same conditions as the
                        // CurrentPlayer setter, including the OPEN check for more than one card
                        // left, so the local user can choose again.
                        case "PLAYER_EAT_CARD":
                            if (!ListPlayers[0].LoiDuoiNoc && _currentPlayerClient == 0)
                            {
                                if (PlayerState == PLAYER_STATE.GET)
                                {
                                    _btnAnBai.SetActive(true);
                                    _btnBocBai.SetActive(true);
                                }
                                else if (PlayerState == PLAYER_STATE.OPEN)
                                {
                                    if (_cardRemain > 1)
                                    {
                                        _btnAnBai.SetActive(true);
                                        _btnDuoi.SetActive(true);
                                    }
                                }
                            }
                            break;
                        // A rejected throw shows the throw button again on the local turn.
                        case "PLAYER_THROW_CARD":
                            if (!ListPlayers[0].LoiDuoiNoc && _currentPlayerClient == 0)
                            {
                                _btnDanhBai.SetActive(true);
                            }
                            break;
                        case "PLAYER_U":
                            break;
                        case "PLAYER_BO_U":
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Shows a server message in the modal with a single close button.
                if (command == "SYREVIA_MESSAGE")
                {
                    string title = pars.GetUtfString("title");
                    string message = pars.GetUtfString("message");

                    PanelModal.Show(message, title, false, "Đóng", null);
                }
                //Nhan game state
                else if (command == "GAME_STATE")
                {
                    // GAME_STATE is applied immediately instead of being queued, because the queue
                    // does not run until the load this command starts has finished.
                    LoadCurrentGame(pars);
                }
                else if (command == "PLAYER_LEAVE")
                {
                    // A leave request is carried out at once only while waiting, or when the local
                    // user is not playing this round. Otherwise the request stays stored in
                    // regLeave for GameFinished, and the back button is made usable again.
                    regLeave = pars.GetBool(Constants.PARS_IS_LEAVE);
                    if (regLeave && (_gameState == GameState.WAITING || !ListPlayers[0].IsReady))
                    {
                        ForceLeaveRoom();
                    }
                    else
                    {
                        _btnBack.GetComponent<Button>().interactable = true;
                    }
                }
                else if (command == "FORCE_LEAVE")
                {
                    ForceLeaveRoom();
                }
                else
                {
                    // Every other successful command waits its turn in DoQueueCommand.
                    eventList.Add(new QueueEvent(command, pars));
                }
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Game va server mat ket noi
        /// </summary>
        /// <param name="evt"></param>
        private void OnConnectionLost(BaseEvent evt)
        {
            // Listeners are removed before leaving, so this object stops handling connection
            // events during the scene change.
            reset();
            AutoFade.LoadLevel("Login");
        }

        private void OnConnectionResume(BaseEvent evt)
        {
            Waiting.Stop();
            // After a resume the enter request is sent again, the same request Awake uses to
            // rebuild the table.
            PlayerEnterRoom();
        }

        private void OnConnectionRetry(BaseEvent evt)
        {
            Waiting.Start();
        }
        /// <summary>
        /// Callback at public message
        /// </summary>
        /// <param name="evt"></param>
        private void OnPublicMessage(BaseEvent evt)
        {
            // The data object must carry isIcon. For a sender with no active seat, the text is
            // shown near the top of the screen. For a seated sender, an icon message fires an
            // animator trigger named by the message text over that player's avatar, and plain text
            // appears as a chat bubble on the seat.
            User user = (User)evt.Params["sender"];
            string message = (string)evt.Params["message"];
            ISFSObject data = (ISFSObject)evt.Params["data"];
            bool isIcon = data.GetBool("isIcon");
            // This name lookup ignores readiness, so unready seated users still get their bubble.
            // It returns -1 when no active seat has the name.
            int playerIndex = GetPlayerIndex(user.Name, false);
            if (playerIndex < 0)
            {
                Vector3 pos = new Vector3(0f, 4f);
                StartCoroutine(Commons.ShowMessage(message, pos, 3.0f));
            }
            else
            {
                if (isIcon)
                {
                    _animator.transform.position = Commons.CenterPosOfRectTransform(ListPlayers[playerIndex].imgAvatar.GetComponent<RectTransform>());
                    _animator.SetTrigger(message);
                }
                else
                {
                    StartCoroutine(Commons.ShowChat(message, ListPlayers[playerIndex].gameObject, 2.0f));
                }

            }
        }
        /// <summary>
        /// Nguoi choi khac vao phong
        /// </summary>
        /// <param name="evt"></param>
        private void OnUserEnterRoom(BaseEvent evt)
        {
            // Only the latest handle is kept, and DoQueueCommand waits on it before running the
            // next command.
            baseEventProcess = StartCoroutine(OnUserEnterRoomDelay(evt));
        }
        /// <summary>
        /// Waits in steps of 0.1 seconds while a start, a finish or a seat rebuild is in progress.
        /// It gives up after a little over five seconds and continues anyway, then holds _starting
        /// for the rest of the method.
        /// </summary>
        IEnumerator OnUserEnterRoomDelay(BaseEvent evt)
        {
            float time = 0;
            while (_finishing || _starting || dangXepDanhSach)
            {
                time += 0.1f;
                yield return new WaitForSeconds(0.1f);
                if (time > 5f)
                {
                    break;
                }
            }
            _starting = true;
            //Them player vao ban
            bool alreadySeated = false;
            User user = (User)evt.Params["user"];
            // pIndex ends as the highest server index among the seats, and a new player is given
            // one more: with seats holding 0, 1 and 2, the newcomer gets 3.
            int pIndex = 0;
            for (int i = 0; i < ListPlayers.Length; i++)
            {
                if (ListPlayers[i].Index > pIndex) pIndex = ListPlayers[i].Index;
                if (ListPlayers[i].UserName == user.Name)
                {
                    if (!ListPlayers[i].IsActive()) ListPlayers[i].SetActive(true);
                    alreadySeated = true;
                }
            }
            // A user already seated is only made active again, without taking a second seat. While
            // waiting, a newcomer is placed through ThemPlayer's arrangement. During a round they
            // take the first free seat, and _xepLaiPlayer is set so the next server list rebuilds
            // the seats.
            if (!alreadySeated)
            {
                if (_gameState == GameState.WAITING)
                {
                    double cash = 0;
                    // A room currency of "KMK" reads the UserCash variable, and any other currency
                    // reads UserCash_S. Star is optional and counts as 0 when absent.
                    if ("KMK".Equals(currencyCode))
                    {
                        cash = user.GetVariable("UserCash").GetDoubleValue();
                    }
                    else
                    {
                        cash = user.GetVariable("UserCash_S").GetDoubleValue();
                    }
                    ThemPlayer(
                        user.GetVariable("UserID").GetStringValue(),
                        user.Name,
                        pIndex + 1,
                        cash,
                        0,
                        user.GetVariable("UserAvatar").GetStringValue(),
                        string.Empty,
                        user.GetVariable("DisplayName").GetStringValue(),
                        user.GetVariable("Sex").GetIntValue(),
                        user.GetVariable("UserVipID").GetIntValue(),
                        user.ContainsVariable("Star") ? user.GetVariable("Star").GetDoubleValue() : 0,
                        false);
                }
                else
                {
                    _xepLaiPlayer = true;
                    for (int i = 0; i < 4; i++)
                    {
                        if (!ListPlayers[i].IsActive())
                        {
                            ListPlayers[i].SetActive(true);
                            ListPlayers[i].SetPlayerInfo(user, false);
                            ListPlayers[i].SetPlayerExtraInfo(pIndex + 1, 0);
                            break;
                        }
                    }
                }
            }

            // The ready button appears only in WAITING, and only with two or more active seats.
            if (NumberOfActivePlayer > 1)
            {
                //Bat dau chi duoc bat dau khi 2 nguoi choi tro len and moi nguoi choi da san sang
                if (_gameState == GameState.WAITING && !_btnReady.activeSelf)
                {
                    _btnReady.SetActive(true);
                }
            }
            _starting = false;
        }
        /// <summary>
        /// Nguoi choi khac thoat phong
        /// </summary>
        /// <param name="evt"></param>
        private void OnUserExitRoom(BaseEvent evt)
        {
            baseEventProcess = StartCoroutine(OnUserExitRoomDelay(evt));
        }
        /// <summary>
        /// Uses the same bounded wait as OnUserEnterRoomDelay, then holds _finishing, which every
        /// exit path below clears again.
        /// </summary>
        IEnumerator OnUserExitRoomDelay(BaseEvent evt)
        {
            float time = 0;
            while (_finishing || _starting || dangXepDanhSach)
            {
                time += 0.1f;
                yield return new WaitForSeconds(0.1f);
                if(time > 5f)
                {
                    break;
                }
            }
            _finishing = true;
            //Remove player khoi ban choi
            User user = (User)evt.Params["user"];

            //Neu trong game, dang choi se khong remove ngay ma chi danh dau de remove sau khi ket thuc vong
            //Truong hop la khi user nay ready
            if (_gameState != GameState.WAITING)
            {
                // During a round, a leaver who was not ready is removed at once. A ready leaver is
                // kept and later marked with IsLeave, so their seat and cards stay until
                // GameFinished removes them.
                bool removed = false;
                for (int i = 0; i < 4; i++)
                {
                    if (ListPlayers[i].UserName.Equals(user.Name))
                    {
                        if (!ListPlayers[i].IsReady)
                        {
                            removed = true;
                            ListPlayers[i].LeaveRoom();
                            _numberOfPlayer--;
                        }
                        break;
                    }
                }
                //Huy bat dau cho ban co 2 nguoi choi tro len
                if (NumberOfActivePlayer < 2)
                {
                    //Huy bat dau
                    if (_btnReady.activeSelf)
                    {
                        _btnReady.SetActive(false);
                    }
                }
                if (removed)
                {
                    // A removed unready leaver needs no further layout work during a round.
                    _finishing = false;
                    yield break;
                }
            }
            else
            {
                ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 0;
            }
            // If the exiting user is the local one, the table is left entirely.
            if (user == sfs.MySelf)
            {
                ForceLeaveRoom();
                _finishing = false;
                yield break;
            }
            if (user != sfs.MySelf)
            {
                // In WAITING the leaver's seat is freed and its server index kept in pIndex.
                // During a round the seat is only marked with IsLeave, and the method ends.
                int pIndex = -1;
                for (int i = 0; i < 4; i++)
                    if (ListPlayers[i].UserName == user.Name)
                    {
                        //Tam thoi danh dau de remove sau
                        if (_gameState != GameState.WAITING)
                        {
                            ListPlayers[i].IsLeave = true;
                            _finishing = false;
                            yield break;
                        }
                        pIndex = ListPlayers[i].Index;
                        ListPlayers[i].LeaveRoom();
                        _numberOfPlayer--;
                        break;
                    }
                for (int i = 0; i < 4; i++)
                {
                    // Indices above the leaver's move down by one so they stay contiguous: after
                    // index 1 leaves seats holding 0, 1, 2 and 3, the remaining 0, 2 and 3 become
                    // 0, 1 and 2.
                    if (pIndex >= 0 && ListPlayers[i].Index > pIndex) ListPlayers[i].Index--;
                }

                //Xep lai vi tri player
                if (_gameState == GameState.WAITING)
                    switch (_numberOfPlayer)
                    {
                        // With two players left, the other player is moved into seat 2, opposite
                        // the local user, from whichever side seat is still filled.
                        case 2:
							if (ListPlayers[1].Index == -1)
							{
								ListPlayers[2].SetActive(true);
								ListPlayers[2].CopyPlayerInfo(ListPlayers[3]);
								ListPlayers[3].LeaveRoom();
							}
							else if (ListPlayers[3].Index == -1)
							{
								ListPlayers[2].SetActive(true);
								ListPlayers[2].CopyPlayerInfo(ListPlayers[1]);
								ListPlayers[1].LeaveRoom();
							}
							break;
                        // With three players left, the seat 2 occupant moves into whichever side
                        // seat is empty, so three players sit in seats 0, 1 and 3.
                        case 3:
							if (ListPlayers[1].Index == -1)
							{
								ListPlayers[1].SetActive(true);
								ListPlayers[1].CopyPlayerInfo(ListPlayers[2]);
								ListPlayers[2].LeaveRoom();
							}
							else if (ListPlayers[3].Index == -1)
							{
								ListPlayers[3].SetActive(true);
								ListPlayers[3].CopyPlayerInfo(ListPlayers[2]);
								ListPlayers[2].LeaveRoom();
							}
							break;
                    }
                //Huy bat dau
                if (NumberOfActivePlayer < 2 && _btnReady.activeSelf)
                {
                    _btnReady.SetActive(false);
                }
            }
            _finishing = false;
        }

        //Thoat phong
        public void ForceLeaveRoom()
        {
            // Removes all listeners and loads the lobby; no leave request is sent from here.
            reset();
            AutoFade.LoadLevel("Syrevia Lobby");
        }
        
        public void PlayerLeaveRoom()
        {
            // During a round, a local player who is ready is asked to confirm leaving when the
            // round ends. Otherwise the back button is locked and the leave request is sent, and
            // the PLAYER_LEAVE reply decides what happens next.
            if (ListPlayers[0].IsReady && _gameState != GameState.WAITING)
            {
                string message = "Bạn muốn rời khỏi bàn khi hết ván?";

                PanelModal.Show(message, string.Empty, false, "Đúng vậy", "Để nghĩ lại",
                    new UnityEngine.Events.UnityAction(RegLeaveOk_OnClick),
                    new UnityEngine.Events.UnityAction(RegLeaveCancel_OnClick));
            }
            else
            {
                _btnBack.GetComponent<Button>().interactable = false;
                ISFSObject pars = SFSObject.NewInstance();
                pars.PutBool(Constants.PARS_IS_LEAVE, true);
                sfs.Send(new ExtensionRequest("PLAYER_LEAVE", pars, sfs.LastJoinedRoom));
            }
        }

        /// <summary>
        /// Confirming sends a leave request with the flag true, and the reply then sets regLeave.
        /// </summary>
        private void RegLeaveOk_OnClick()
        {
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutBool(Constants.PARS_IS_LEAVE, true);
            sfs.Send(new ExtensionRequest("PLAYER_LEAVE", pars, sfs.LastJoinedRoom));
        }

        private void RegLeaveCancel_OnClick()
        {
            // Cancelling clears the stored request locally and sends the flag as false.
            regLeave = false;
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutBool(Constants.PARS_IS_LEAVE, false);
            sfs.Send(new ExtensionRequest("PLAYER_LEAVE", pars, sfs.LastJoinedRoom));
        }
        /// <summary>
        /// Dua tat ca cac card ve vi tri mac dinh
        /// </summary>
        public void ClearBoard()
        {
            // Sends all 100 cards back to the dock position, unrotated, unselectable and hidden,
            // then hides the pile and its label. Only the turning card has its scale restored
            // here; other cards get a scale when HaBai, XemNoc or XepLaBai next place them.
            if (_isBoardClear)
            {
                return;
            }
            //Chiet Bai ban dau
            for (int i = 0; i < 100; i++)
            {
                ListCards[i].transform.position = _posDock;
                ListCards[i].transform.localRotation = Quaternion.identity;
                Card card = ListCards[i].GetComponent<Card>();
                card.CanSelect = false;
                ListCards[i].SetActive(false);
                if (i == turningCard)
                {
                    ListCards[i].transform.localScale = _cardScale;
                }
            }
            Dock.SetActive(false);
            DockCard.SetActive(false);
            _txtCardRemain.gameObject.SetActive(false);
            ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 0;
            // Once set, further calls return at once until a caller clears the flag.
            _isBoardClear = true;
        }

        /// <summary>
        /// Reset SFS object
        /// </summary>
        private void reset()
        {
            // RemoveAllEventListeners drops every listener on the shared connection, not only the
            // ones Awake added.
            if (sfs != null)
                sfs.RemoveAllEventListeners();
        }
        #endregion

        #region Queue process flow
        /// <summary>
        /// Shared connection from ConnectionManager. It stays null when Awake returned early, which
        /// FixedUpdate checks.
        /// </summary>
        public Sfs2X.SmartFox sfs;//current sfs connection

		/// <summary>
		/// Before each command, DoCommand shifts cmd into lastCmd and records the current seat.
		/// XepLaBai uses these to tell a throw that follows PLAYER_CHIU, and where that player sat.
		/// </summary>
		string cmd, lastCmd;
		int lastPlayerClient;
        /// <summary>
        /// False while a GAME_STATE load is in progress. DoQueueCommand holds every queued command
        /// until LoadGameDone sets it.
        /// </summary>
        bool isLoadGameDone;
        /// <summary>
        /// Runs for the life of the object, checking once per frame. Before each command it waits
        /// for the latest enter or exit coroutine and for the previous command's coroutine. A
        /// command that yields its animation therefore finishes before the next one starts, while
        /// handlers that only start a coroutine, such as GAME_FINISH, let the next command run
        /// alongside it.
        /// </summary>
        IEnumerator DoQueueCommand()
        {
            while (true)
            {
                if (eventList.Count > 0 && isLoadGameDone)
                {
                    if (baseEventProcess != null)
                    {
                        yield return baseEventProcess;
                    }
                    if (cmdEventProcess != null)
                    {
                        yield return cmdEventProcess;
                    }
                    // The front element is read before it is removed, so each command is started
                    // exactly once.
                    cmdEventProcess = StartCoroutine(DoCommand(eventList[0].Command, eventList[0].Params));
                    eventList.RemoveAt(0);
                }
                yield return null;
            }
        }
        

        /// <summary>
        /// Records the previous command and seat, dispatches on the command name, then plays the
        /// optional audio key. Cases that yield a started coroutine keep this coroutine alive until
        /// their animation ends, and that is what holds the queue.
        /// </summary>
        IEnumerator DoCommand(string command, SFSObject pars)
        {
            //Init field
            lastCmd = cmd;
            lastPlayerClient = _currentPlayerClient;
            cmd = command;
            if (command != null)
            {
                switch (command)
                {
                    case "PLAYER_READY":
                        // Waits until neither GameStart nor the end-of-round sequence holds its
                        // flag.
                        while (_starting || _finishing)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        StartCoroutine(EnableBackButton(true, 1.5f));
                        string userName = pars.GetUtfString(Constants.PARS_USER_NAME);
                        bool isReady = pars.GetBool(Constants.PARS_IS_READY);
						// Looks up the seat by server index among all active seats; when no seat
						// matches, it can fall back to seat 0.
						int playerIndex = GetPlayerIndex(pars.GetInt(Constants.PARS_PLAYER_INDEX), false);
                        //Player _userNameClient
                        if (sfs.MySelf.Name.Equals(userName))
                        {
                            // For the local user, the button caption follows readiness, and the
                            // board is forced clear of the previous round's cards.
                            if (_btnXemNoc.activeSelf)
                            {
                                _btnXemNoc.SetActive(false);
                            }
                            ListPlayers[0].IsReady = isReady;
                            if (isReady)
                            {
                                _btnReady.GetComponentInChildren<Text>().text = "HUỶ SẴN SÀNG";
                            }
                            else
                            {
                                _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                            }
                            _isBoardClear = false;
                            ClearBoard();
                        }
                        else
                        {
                            // For another player, only their seat's ready flag changes, and the
                            // ready button is made visible.
                            if (!_btnReady.activeSelf) _btnReady.SetActive(true);
                            ListPlayers[playerIndex].IsReady = isReady;
                        }
                        break;
                    case "GAME_START":
                        // The queue waits for the whole deal and fan-out in GameStart.
                        yield return StartCoroutine(GameStart(pars));
                        break;
                    case "XEP_BAI":
                        // Replaces the local hand order and lays the hand out again, without
                        // XepBai's timed animation.
                        ListPlayers[0].CardInHand = pars.GetIntArray(Constants.PARS_CARD_IN_HAND).ToList();
                        XepLai();
                        break;
                    case "NEXT_PLAYER":
                        // Any open U or chiu choice closes when the turn moves on.
                        if(_btnU.activeSelf)
                        {
                            _btnU.SetActive(false);
                            _btnBoU.SetActive(false);
                        }
                        if (_btnChiu.activeSelf)
                        {
                            _btnChiu.SetActive(false);
                            _btnBoChiu.SetActive(false);
                        }

                        // The sound is skipped when the state before this update was TURN, CHO_U
                        // or CHIU, so this check has to run before PlayerState is overwritten.
                        if(PlayerState != PLAYER_STATE.TURN && PlayerState != PLAYER_STATE.CHO_U && PlayerState != PLAYER_STATE.CHIU)
                        {
                            Commons.SoundPlay(this, Audios.AUDIO_DUOI, mainAudioSource);
                        }
                        // Timer and state are set before CurrentPlayer, because the setter reads
                        // PlayerState to choose the buttons.
                        TimeWaiting = pars.GetFloat(Constants.PARS_TIME_REMAIN);
                        PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
                        CurrentPlayer = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
                        if(_currentPlayerClient == 0)
                        {
                            if(HuongDan)
                            {
                                GoiY();
                            }
                        }

                        break;
                    case "OPEN_CARD":
                        TimeWaiting = pars.GetFloat(Constants.PARS_TIME_REMAIN);
                        OpenCard(pars);
                        break;
                    case "PLAYER_THROW_CARD":
                        PlayerThrowCard(pars);
                        break;
                    case "GAME_CONTINUE":
                        GameContinue(pars);
                        break;
                    case "PLAYER_EAT_CARD":
                        PlayerEatCard(pars);
                        Commons.SoundPlay(this, Audios.AUDIO_AN_BAI, mainAudioSource);
                        break;
                    case "PLAYER_CHO_CHIU":
                        PlayerChoChiu(pars);
                        break;
                    case "PLAYER_HUY_CHIU":
                        PlayerHuyChiu(pars);
                        break;
                    case "PLAYER_CHIU":
                        PlayerChiu(pars);
                        break;
                    case "PLAYER_CHO_U":
                        PlayerChoU(pars);
                        break;
                    case "GOP_GA":
                        yield return StartCoroutine(GopGa(pars));
                        break;
                    case "CHIA_GA":
                        yield return StartCoroutine(ChiaGa(pars));
                        break;
                    // FINISH is set first, so the wait at the top of PlayerFullWin passes at once.
                    case "PLAYER_FULL_WIN":
                        _gameState = GameState.FINISH;
                        yield return StartCoroutine(PlayerFullWin(pars));
                        break;
                    case "GAME_RESULT":
                        yield return StartCoroutine(GameResult(pars));
                        break;
                    // Not awaited: the next queued command can start while GameFinished waits out
                    // any ANIMATION state.
                    case "GAME_FINISH":
                        StartCoroutine(GameFinished(pars));
                        break;
                    case "XEM_NOC":
                        XemNoc(pars);
                        break;
                    case "PLAYER_EARN_EXP":
                        yield return StartCoroutine(PlayerEarnExp(pars));
                        break;
                    case "PLAYER_CHANGE_CASH":
                        PlayerChangeCash(pars);
                        break;
                    case "ONLINE_GIFT_START":
                        OnlineGiftStart(pars);
                        break;
                    // Friend updates go to UserFriends without touching the table.
                    case "PLAYER_CHANGE_STATE":
                        UserFriends.UpdateFriendState(pars.GetUtfString("userId"), pars.GetInt("state"));
                        break;
                    case "FRIEND_REQUEST_NOTIFY":
                        UserFriends.AddFriendRequest(pars.GetUtfString("userId"), pars.GetUtfString("username"), pars.GetUtfString("displayName"),
                                                    pars.GetFloat("star"), pars.GetUtfString("avatar"), pars.GetInt("state"));
                        break;
                    case "USER_RELATIONSHIP_UPDATE":
                        UserFriends.ChangeUserRelation(pars.GetUtfString("userId"), pars.GetInt("action"));
                        break;
                    case "COMMON_REQUEST":
                        // The server's rebuild flag is stored, and the seats are rebuilt only when
                        // the list length differs from _numberOfPlayer.
                        if (pars.ContainsKey(Constants.PARS_XEP_PLAYER))
                        {
                            _xepLaiPlayer = pars.GetBool(Constants.PARS_XEP_PLAYER);
                            if (pars.ContainsKey(Constants.PARS_LIST_PLAYER))
                            {
                                ISFSArray players = pars.GetSFSArray(Constants.PARS_LIST_PLAYER);
                                if (players.Count != _numberOfPlayer)
                                {
                                    XepDanhSachPlayer(players);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            // After any command, a PARS_AUDIO key names a clip to play; pars must not be null
            // here.
            if (pars.ContainsKey(Constants.PARS_AUDIO))
            {
                Commons.SoundPlay(this, pars.GetUtfString(Constants.PARS_AUDIO), mainAudioSource);
            }
            yield return null;
        }

        /// <summary>
        /// Acts only when the button's state differs from the one requested, and decides that
        /// before the delay. Asking to enable a button that is already usable does nothing.
        /// </summary>
        IEnumerator EnableBackButton(bool isEnable, float timeDelay)
        {
            if((_btnBack.GetComponent<Button>().interactable && !isEnable) || (!_btnBack.GetComponent<Button>().interactable && isEnable))
            {
                yield return new WaitForSeconds(timeDelay);
                _btnBack.GetComponent<Button>().interactable = isEnable;
            }
        }

        /// <summary>
        /// True while XepDanhSachPlayer rewrites the seats; the enter and exit coroutines wait for
        /// it to clear.
        /// </summary>
        bool dangXepDanhSach = false;

        /// <summary>
        /// Marks the hand card or cards that match the turning card for the local user. A clone of
        /// DockCard is given the turning card's id so its Card component reports the name and
        /// value; the clone is destroyed at the end.
        /// </summary>
        private void GoiY()
        {
            GameObject tempCard = Instantiate(DockCard);
            Card cardUp = tempCard.GetComponent<Card>();
            cardUp.CardId = turningCard;
            Card card, card2;
            bool found = false;
            // The first pass walks the hand from its end, marks only the last card with the same
            // name, and clears every other mark.
            for (int i = ListPlayers[0].CardInHand.Count-1; i >= 0; i--)
            {
                card = ListCards[ListPlayers[0].CardInHand[i]].GetComponent<Card>();
                if (!found && card.GetName == cardUp.GetName)
                {
                    found = true;
                    card.WasSelected = true;
                }
                else
                {
                    card.WasSelected = false;
                }
            }
            // If no name matches, the second pass skips adjacent pairs of equal value and marks
            // every unpaired card with the turning card's value. For values 3, 3, 5, 7 and a
            // turning value of 5, the pair of 3s is skipped and the 5 is marked.
            if (!found)
            {
                for (int i = 0; i < ListPlayers[0].CardInHand.Count; i++)
                {
                    card = ListCards[ListPlayers[0].CardInHand[i]].GetComponent<Card>();
                    if (i < ListPlayers[0].CardInHand.Count - 1)
                    {
                        card2 = ListCards[ListPlayers[0].CardInHand[i + 1]].GetComponent<Card>();
                        if (card2.CardValue == card.CardValue)
                        {
                            i++;
                            continue;
                        }
                    }
                    if (card.CardValue == cardUp.CardValue)
                    {
                        found = true;
                        card.WasSelected = true;
                    }
                    else
                    {
                        card.WasSelected = false;
                    }
                }
            }
            Destroy(tempCard);
        }

        /// <summary>
        /// Animates the deal. Forty card backs (10 rounds of four) go to the four seat points and
        /// unused piles are pulled away. The face-up card firstCard is moved to the last winner's
        /// pile, then the piles are turned or moved. Afterwards every clone is destroyed and the
        /// state becomes CARD_SORTING, which GameStart polls for.
        /// </summary>
        IEnumerator ChiaBai(int firstCard)
        {
            int round = 10;
            List<List<GameObject>> listCardNull = new List<List<GameObject>>();
            listCardNull.Add(new List<GameObject>());
            listCardNull.Add(new List<GameObject>());
            listCardNull.Add(new List<GameObject>());
            listCardNull.Add(new List<GameObject>());
            yield return new WaitForSeconds(0.2f);
            Commons.SoundPlay(this, Audios.AUDIO_CHIA_BAI, mainAudioSource);
            float timeDelay = 0.06f;
            GameObject cardNull;
            // Clone i goes to pile i mod 4 and is turned a further -17 degrees for each full round
            // before it, so the tenth round (i from 36 to 39) adds -153. Clones start 0.06 seconds
            // apart.
            for (int i = 0; i < round * 4; i++)
            {
                cardNull = Instantiate(DockCard);
                listCardNull[i % 4].Add(cardNull);
                cardNull.transform.SetParent(PanelChiaBai.transform);
                cardNull.transform.position = DockCard.transform.position;
                cardNull.transform.localScale = DockCard.transform.localScale;
                cardNull.transform.Rotate(new Vector3(DockCard.transform.rotation.x, DockCard.transform.rotation.y, DockCard.transform.rotation.z - 17 * (i / 4)));
                StartCoroutine(Commons.MoveObjectToPos(cardNull, _posChiaBai[i % 4], _scaleDistributeCard, timeDelay, true));

                yield return new WaitForSeconds(timeDelay);
            }
            timeDelay = 0.5f;
            yield return new WaitForSeconds(timeDelay);
            // With two ready players, piles 1 and 3 slide one unit outward and shrink. With three,
            // pile 2 slides up. With four, every pile stays.
            if (_numberOfReadyPlayer == 2)
            {
                foreach (GameObject cardMove in listCardNull[1])
                {
                    StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector3(_posChiaBai[1].x + 1, _posChiaBai[1].y),
                                    new Vector3(0.1f, 0.1f), timeDelay, true, true));
                }
                foreach (GameObject cardMove in listCardNull[3])
                {
                    StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector3(_posChiaBai[3].x - 1, _posChiaBai[3].y),
                                    new Vector3(0.1f, 0.1f), timeDelay, true, true));
                }
            }
            else if (_numberOfReadyPlayer == 3)
            {
                foreach (GameObject cardMove in listCardNull[2])
                {
                    StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector3(_posChiaBai[2].x, _posChiaBai[2].y + 1),
                                    new Vector3(0.1f, 0.1f), timeDelay, true, true));
                }
            }
            timeDelay += 0.2f;
            yield return new WaitForSeconds(timeDelay);


            Commons.SoundPlay(this, Audios.AUDIO_XEP_BAI, mainAudioSource);
            // The face-up card is a clone of the pool object for firstCard, shown below the centre
            // before it moves to the last winner's pile.
            cardNull = Instantiate(ListCards[firstCard]);
            cardNull.transform.SetParent(PanelChiaBai.transform);
            cardNull.transform.position = new Vector3(0, _openCardPaddingTop);
            cardNull.transform.localScale = ListCards[0].transform.localScale;
            cardNull.SetActive(true);
            timeDelay = 0.8f;
            yield return new WaitForSeconds(timeDelay);

            // Local seat of the last winner among ready seats.
            int lastWinner = GetPlayerIndex(_lastWinner, true);

            timeDelay = 0.5f;
            // The face-up clone is added to the winner's pile, so it moves and is destroyed with
            // that pile.
            StartCoroutine(Commons.MoveObjectToPos(cardNull, new Vector2(_posChiaBai[lastWinner].x, _posChiaBai[lastWinner].y + _openCardPaddingTop),
                            DockCard.transform.localScale, timeDelay, true));
            listCardNull[lastWinner].Add(cardNull);
            yield return new WaitForSeconds(timeDelay + 0.2f);
            timeDelay = 0.8f;

            //Xoay Ban
            if (_numberOfReadyPlayer == 2 || _numberOfReadyPlayer == 4)
            {
                // With two or four players, the whole panel turns by 90 degrees per seat between
                // the current player and the last winner, kept within -180 to 180. Current seat 3
                // and winner seat 0 give 270, which becomes -90.
                if (_currentPlayerClient != lastWinner)
                {
                    float rotateAmount = 90 * (_currentPlayerClient - lastWinner);
                    if(rotateAmount > 180)
                    {
                        rotateAmount -= 360;
                    }
                    else if(rotateAmount < -180)
                    {
                        rotateAmount += 360;
                    }
                    StartCoroutine(Utils.Rotate(PanelChiaBai, rotateAmount, timeDelay));
                }
            }
            else
            {
                // With three players the piles are moved instead of rotated, over 1.5 seconds, and
                // the face-up card lands 1.3 units below its new pile.
                timeDelay = 1.5f;
                int rotateType = _currentPlayerClient - lastWinner;
                float offsetY = -1.3f;
                // A seat difference of -1, -2 or 3 sends pile 0 to point 3, pile 3 to point 1 and
                // pile 1 to point 0. Any other nonzero difference moves them the other way round,
                // and zero moves nothing.
                if (rotateType == -1 || rotateType == -2 || rotateType == 3)
                {
                    foreach (GameObject cardMove in listCardNull[0])
                    {
                        if (cardMove == cardNull)
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector2(_posChiaBai[3].x, offsetY + _posChiaBai[3].y),
                                        _scaleDistributeCard, timeDelay, true));
                        }
                        else
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, _posChiaBai[3], _scaleDistributeCard, timeDelay, true));
                        }
                    }
                    foreach (GameObject cardMove in listCardNull[3])
                    {
                        if (cardMove == cardNull)
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector2(_posChiaBai[1].x, offsetY + _posChiaBai[1].y),
                                        _scaleDistributeCard, timeDelay, true));
                        }
                        else
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, _posChiaBai[1], _scaleDistributeCard, timeDelay, true));
                        }
                    }
                    foreach (GameObject cardMove in listCardNull[1])
                    {
                        if (cardMove == cardNull)
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector2(_posChiaBai[0].x, offsetY + _posChiaBai[0].y),
                                        _scaleDistributeCard, timeDelay, true));
                        }
                        else
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, _posChiaBai[0], _scaleDistributeCard, timeDelay, true));
                        }
                    }
                }
                else if (rotateType != 0)
                {
                    foreach (GameObject cardMove in listCardNull[0])
                    {
                        if (cardMove == cardNull)
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector2(_posChiaBai[1].x, offsetY + _posChiaBai[1].y),
                                        _scaleDistributeCard, timeDelay, true));
                        }
                        else
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, _posChiaBai[1], _scaleDistributeCard, timeDelay, true));
                        }
                    }
                    foreach (GameObject cardMove in listCardNull[1])
                    {
                        if (cardMove == cardNull)
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector2(_posChiaBai[3].x, offsetY + _posChiaBai[3].y),
                                        _scaleDistributeCard, timeDelay, true));
                        }
                        else
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, _posChiaBai[3], _scaleDistributeCard, timeDelay, true));
                        }
                    }
                    foreach (GameObject cardMove in listCardNull[3])
                    {
                        if (cardMove == cardNull)
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, new Vector2(_posChiaBai[0].x, offsetY + _posChiaBai[0].y),
                                        _scaleDistributeCard, timeDelay, true));
                        }
                        else
                        {
                            StartCoroutine(Commons.MoveObjectToPos(cardMove, _posChiaBai[0], _scaleDistributeCard, timeDelay, true));
                        }
                    }
                }
            }
            // Waits for the moves to finish before destroying every clone, the face-up one
            // included.
            yield return new WaitForSeconds(timeDelay + 0.25f);

            for (int id = 0; id < 4; id++)
            {
                foreach (GameObject cardToDel in listCardNull[id])
                {
                    if (cardToDel != null)
                        Destroy(cardToDel);
                }
            }
            // GameStart waits for this state before fanning the real hand.
            _gameState = GameState.CARD_SORTING;
        }

        /// <summary>
        /// Fans the local hand out from the avatar, one card every 0.02 seconds, enabling selection
        /// and clearing marks and rings as it goes.
        /// </summary>
        IEnumerator XepBai()
        {
            int soLuong = ListPlayers[0].CardInHand.Count;
            // Cards are spread stepRotate degrees apart around zero. Nineteen cards at 12.2
            // degrees run from +109.8 to -109.8, and twenty cards use 11.8 degrees, from +112.1 to
            // -112.1.
            float stepRotate = 12.2f;
            if (soLuong == 20)
            {
                stepRotate = 11.8f;
            }
            float rotateStart = stepRotate * (soLuong - 1) / 2;
            float timeDelay = 0.02f;
            for (int i = 0; i < soLuong; i++)
            {
                ListCards[ListPlayers[0].CardInHand[i]].transform.localRotation = Quaternion.identity;
                ListCards[ListPlayers[0].CardInHand[i]].transform.Rotate(new Vector3(0, 0, rotateStart - stepRotate * i));
                ListCards[ListPlayers[0].CardInHand[i]].transform.position = ListPlayers[0].imgAvatar.transform.position;
                ListCards[ListPlayers[0].CardInHand[i]].transform.SetAsLastSibling();
                ListCards[ListPlayers[0].CardInHand[i]].GetComponent<Card>().CanSelect = true;
                ListCards[ListPlayers[0].CardInHand[i]].SetActive(true);
                ListCards[ListPlayers[0].CardInHand[i]].GetComponent<Card>().WasSelected = false;
                ListCards[ListPlayers[0].CardInHand[i]].GetComponent<Card>().ProgressTimer.fillAmount = 0;
                yield return new WaitForSeconds(timeDelay);
            }
        }

        /// <summary>
        /// Same fan as XepBai, but placed at once and without clearing marks or rings, so a hint or
        /// chiu marking on the hand stays visible.
        /// </summary>
        void XepLai()
        {
            int soLuong = ListPlayers[0].CardInHand.Count;
            float stepRotate = 12.2f;
            if (soLuong == 20)
            {
                stepRotate = 11.8f;
            }
            float rotateStart = stepRotate * (soLuong - 1) / 2;
            for (int i = 0; i < soLuong; i++)
            {
                ListCards[ListPlayers[0].CardInHand[i]].transform.localRotation = Quaternion.identity;
                ListCards[ListPlayers[0].CardInHand[i]].transform.Rotate(new Vector3(0, 0, rotateStart - stepRotate * i));
                ListCards[ListPlayers[0].CardInHand[i]].transform.position = ListPlayers[0].imgAvatar.transform.position;
                ListCards[ListPlayers[0].CardInHand[i]].transform.SetAsLastSibling();
                ListCards[ListPlayers[0].CardInHand[i]].GetComponent<Card>().CanSelect = true;
                ListCards[ListPlayers[0].CardInHand[i]].SetActive(true);
                ListCards[ListPlayers[0].CardInHand[i]].transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Moves the hand cards to the end of the sibling order so they draw over the cards laid in
        /// front of seats.
        /// </summary>
        void BaiTrenTayTopOrder()
        {
            int totalCount = ListPlayers[0].CardInHand.Count;
            for (int i = 0; i < totalCount; i++)
            {
                ListCards[ListPlayers[0].CardInHand[i]].transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Lays out the laid-down cards of the local seat and of every ready, active other seat,
        /// then raises the hand above them.
        /// </summary>
        void XepBaiDuoiChieu()
        {
            XepBaiDuoiChieuPlayer(ListPlayers[0]);
            if (ListPlayers[1].IsReady && ListPlayers[1].IsActive())
            {
                XepBaiDuoiChieuPlayer(ListPlayers[1]);
            }
            if (ListPlayers[2].IsReady && ListPlayers[2].IsActive())
            {
                XepBaiDuoiChieuPlayer(ListPlayers[2]);
            }
            if (ListPlayers[3].IsReady && ListPlayers[3].IsActive())
            {
                XepBaiDuoiChieuPlayer(ListPlayers[3]);
            }
            BaiTrenTayTopOrder();
        }

        /// <summary>
        /// Places one player's CardLeft in columns and CardRight in rows, starting from the
        /// player's two holder backgrounds. Directions depend on which seat's index the player
        /// shares. The defaults and the upward shift belong to the local seat; seats 1 and 2 flip
        /// both directions, and seat 3 flips only the column direction.
        /// </summary>
        void XepBaiDuoiChieuPlayer(Player player)
        {
            if (!player.IsReady)
            {
                return;
            }
            int typeLR = -1, typeTB = 1;
            bool isSettingUp = true;

            if (player.Index == ListPlayers[1].Index) 
            { 
                typeLR = -1; typeTB = -1; isSettingUp = false; 
            }
            else if (player.Index == ListPlayers[2].Index)
            {
                typeLR = 1; typeTB = -1; isSettingUp = false;
            }
            if (player.Index == ListPlayers[3].Index)
            { 
                typeLR = 1; isSettingUp = false; 
            }

            int cardCount;
            int i, order;
            List<int> lineOverlap = new List<int>();
            float dCardLeft = 0.65f;
            float dCardRight = 0.68f;
            float firstCardLeftX = 0f;
            float firstCardLeftY = 0f;

            //Save gap
            cardCount = player.CardLeft.Count;
            firstCardLeftX = player.CardHolderBackground[0].transform.position.x;
            firstCardLeftY = player.CardHolderBackground[0].transform.position.y;

            // For the local seat, CardLeft starts 1.2 higher when it has more than 12 cards or
            // Utils.CoChiu reports true.
            if (isSettingUp)
            {
                if (cardCount > 12 || Utils.CoChiu(player.CardLeft, player.CardChiu))
                {
                    firstCardLeftY = player.CardHolderBackground[0].transform.position.y + 1.2f;
                }
            }

            i = 0;
            order = 0;
            // Cards are taken at least two at a time as one column, so the loop needs at least two
            // cards left.
            while (i < cardCount - 1)
            {
                XepLaBai(ListCards[player.CardLeft[i]],
                         new Vector3(firstCardLeftX, firstCardLeftY));
                // Four consecutive cards whose ids give the same value when divided by 4, with at
                // least one of them in CardChiu, form a single column of four instead of a pair.
                if ((i < cardCount - 3 &&
                    player.CardLeft[i] / 4 == player.CardLeft[i + 1] / 4 &&
                    player.CardLeft[i] / 4 == player.CardLeft[i + 2] / 4 &&
                    player.CardLeft[i] / 4 == player.CardLeft[i + 3] / 4) &&
                   (player.CardChiu.Contains(player.CardLeft[i]) ||
                    player.CardChiu.Contains(player.CardLeft[i + 1]) ||
                    player.CardChiu.Contains(player.CardLeft[i + 2]) ||
                    player.CardChiu.Contains(player.CardLeft[i + 3])))
                {
                    // The column number of a four-card column is remembered, because that column
                    // reaches into the next row; later rows skip the same column number.
                    lineOverlap.Add(order);
                    XepLaBai(ListCards[player.CardLeft[i + 1]],
                             new Vector3(firstCardLeftX, firstCardLeftY - dCardRight));
                    XepLaBai(ListCards[player.CardLeft[i + 2]],
                             new Vector3(firstCardLeftX, firstCardLeftY - 2 * dCardRight));
                    XepLaBai(ListCards[player.CardLeft[i + 3]],
                             new Vector3(firstCardLeftX, firstCardLeftY - 3 * dCardRight));
                    firstCardLeftX = firstCardLeftX + typeLR * dCardLeft;
                    i += 4;
                    order += 1;
                    // After six columns the row wraps back to the first x and drops by 2 times
                    // 0.68 plus 0.5 (1.86) below a four-card column, or plus 0.4 (1.76) below a
                    // pair.
                    if (order == 6)
                    {
                        firstCardLeftX = player.CardHolderBackground[0].transform.position.x;
                        firstCardLeftY = firstCardLeftY - 2 * dCardRight - 0.5f;
                        order = 0;
                    }
                    // Steps past every column already taken by a four-card column. With one at
                    // column 2, the next row places columns 0 and 1, skips 2 and continues at 3,
                    // with x advanced accordingly.
                    while (true)
                    {
                        bool isRepeat = false;
                        foreach (int line in lineOverlap)
                        {
                            if (line == order)
                            {
                                order += 1;
                                firstCardLeftX = firstCardLeftX + typeLR * dCardLeft;
                                isRepeat = true;
                                break;
                            }
                        }
                        if (!isRepeat)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    XepLaBai(ListCards[player.CardLeft[i + 1]],
                             new Vector3(firstCardLeftX, firstCardLeftY - dCardRight));
                    firstCardLeftX = firstCardLeftX + typeLR * dCardLeft;
                    i += 2;
                    order += 1;
                    if (order == 6)
                    {
                        firstCardLeftX = player.CardHolderBackground[0].transform.position.x;
                        firstCardLeftY = firstCardLeftY - 2 * dCardRight - 0.4f;
                        order = 0;
                    }
                    while (true)
                    {
                        bool isRepeat = false;
                        foreach (int line in lineOverlap)
                        {
                            if (line == order)
                            {
                                order += 1;
                                firstCardLeftX = firstCardLeftX + typeLR * dCardLeft;
                                isRepeat = true;
                                break;
                            }
                        }
                        if (!isRepeat)
                        {
                            break;
                        }
                    }
                }
            }


            // CardRight goes in rows of six, stepping 0.65 in the seat's row direction; each new
            // row is 1.5 times 0.68, about 1.02, lower.
            cardCount = player.CardRight.Count;
            float firstCardRightX = player.CardHolderBackground[1].transform.position.x;
            float firstCardRightY = player.CardHolderBackground[1].transform.position.y;
            // For the local seat the rows start half a unit higher for each completed group of six
            // after the first: 7 cards give (6 / 6) times 0.5 = 0.5, and 13 cards give 1.0.
            if (isSettingUp)
            {
                if (cardCount > 6)
                {
                    firstCardRightY = player.CardHolderBackground[1].transform.position.y +
                        (cardCount - 1) / 6 * 0.5f;
                }
            }
            i = 0;
            order = 0;
            while (i < cardCount)
            {
                XepLaBai(ListCards[player.CardRight[i]],
                         new Vector3(firstCardRightX, firstCardRightY), true);
                firstCardRightX = firstCardRightX + typeTB * dCardLeft;
                i++;
                order += 1;
                if (order == 6)
                {
                    firstCardRightX = player.CardHolderBackground[1].transform.position.x;
                    firstCardRightY = firstCardRightY - 1.5f * dCardRight;
                    order = 0;
                }
            }

        }

        /// <summary>
        /// Moves one card into place and shows it unselectable with its ring cleared. Only the
        /// turning card gets a visible 0.3-second move; every other card arrives in 0.01 seconds at
        /// the small scale.
        /// </summary>
        void XepLaBai(GameObject card, Vector3 pos, bool highlight = false)
        {
            card.transform.localRotation = Quaternion.identity;
            card.transform.SetAsLastSibling();
            card.GetComponent<Card>().CanSelect = false;
            if (!card.activeSelf)
            {
                card.SetActive(true);
            }

            card.GetComponent<Card>().ProgressTimer.fillAmount = 0;
            
            if(card.GetComponent<Card>().CardId == turningCard)
            {
                // On a throw, the turning card first gets a zero-length move to the seat it comes
                // from. That is the seat recorded before this command when the throw follows
                // PLAYER_CHIU, otherwise the current seat if it is not the local one.
                if(cmd.Equals("PLAYER_THROW_CARD"))
                {
                    if(lastCmd.Equals("PLAYER_CHIU"))
                    {
                        StartCoroutine(Commons.MoveObjectToPos(card, ListPlayers[lastPlayerClient].transform.position, _scaleDistributeCard, 
                            0f, true));
                    }
                    else if(_currentPlayerClient != 0)
                    {
                        StartCoroutine(Commons.MoveObjectToPos(card, ListPlayers[_currentPlayerClient].transform.position, _scaleDistributeCard,
                            0f, true));
                    }
                }
                // In CardRight the turning card lands half a unit lower, at full scale and with a
                // full ring; elsewhere it lands at the small scale.
                if (highlight)
                {
                    card.GetComponent<Card>().ProgressTimer.fillAmount = 1;
                    StartCoroutine(Commons.MoveObjectToPos(card, new Vector3(pos.x, pos.y - 0.5f), _cardScale, 0.3f, true));
                }
                else
                {
                    StartCoroutine(Commons.MoveObjectToPos(card, new Vector3(pos.x, pos.y), _scaleDistributeCard, 0.3f, true));
                }
            }
            else
            {
                StartCoroutine(Commons.MoveObjectToPos(card, pos, _scaleDistributeCard, 0.01f, true));
            }
        }

        /// <summary>
        /// Seats a newcomer while waiting, keeping the arrangement used across this class: two
        /// players in seats 0 and 2, three in 0, 1 and 3, four in all. The seat depends on the new
        /// count and the local user's server index, moving an existing player with CopyPlayerInfo
        /// when needed. Counts above four change no seat.
        /// </summary>
        private void ThemPlayer(string playerID, string playerName, int index, double cash, double ga,
                                string avatarSrc, string avatarType, string displayName, int sex, int vip,
                                double star, bool isReady)
        {
            //Them Player
            _numberOfPlayer++;
            switch (_numberOfPlayer)
            {
                // With two players the newcomer sits opposite, and both side seats are emptied.
                case 2:
                    ListPlayers[2].SetActive(true);
                    ListPlayers[2].SetPlayerInfo(playerID, playerName, displayName, cash, avatarSrc, sex, vip, star, isReady);
                    ListPlayers[2].SetPlayerExtraInfo(index, ga);
                    ListPlayers[1].LeaveRoom();
                    ListPlayers[3].LeaveRoom();
                    break;
                // With three, a local index of 1 moves the seat 2 player to seat 3 and seats the
                // newcomer at 1. Any other local index moves seat 2 to seat 1 and seats the
                // newcomer at 3.
                case 3:
					if (ListPlayers[0].Index == 1)
					{
						ListPlayers[3].SetActive(true);
						ListPlayers[3].CopyPlayerInfo(ListPlayers[2]);
						ListPlayers[2].LeaveRoom();

						ListPlayers[1].SetActive(true);
						ListPlayers[1].SetPlayerInfo(playerID, playerName, displayName, cash, avatarSrc, sex, vip, star, isReady);
                        ListPlayers[1].SetPlayerExtraInfo(index, ga);
					}
					else
					{
						ListPlayers[1].SetActive(true);
						ListPlayers[1].CopyPlayerInfo(ListPlayers[2]);
						ListPlayers[2].LeaveRoom();

						ListPlayers[3].SetActive(true);
						ListPlayers[3].SetPlayerInfo(playerID, playerName, displayName, cash, avatarSrc, sex, vip, star, isReady);
                        ListPlayers[3].SetPlayerExtraInfo(index, ga);
					}
                    break;
                // With four, a local index of 0 or 3 moves seat 3 to seat 2 and puts the newcomer
                // in seat 3. Index 1 puts the newcomer in seat 2. Index 2 moves seat 1 to seat 2
                // and puts the newcomer in seat 1.
                case 4:
                    if (ListPlayers[0].Index == 0 || ListPlayers[0].Index == 3)
                    {
                        ListPlayers[2].SetActive(true);
                        ListPlayers[2].CopyPlayerInfo(ListPlayers[3]);
                        ListPlayers[3].SetActive(true);
                        ListPlayers[3].SetPlayerInfo(playerID, playerName, displayName, cash, avatarSrc, sex, vip, star, isReady);
                        ListPlayers[3].SetPlayerExtraInfo(index, ga);
                    }
                    else if (ListPlayers[0].Index == 1)
                    {
                        ListPlayers[2].SetActive(true);
                        ListPlayers[2].SetPlayerInfo(playerID, playerName, displayName, cash, avatarSrc, sex, vip, star, isReady);
                        ListPlayers[2].SetPlayerExtraInfo(index, ga);
                    }
                    else if (ListPlayers[0].Index == 2)
                    {
                        ListPlayers[2].SetActive(true);
                        ListPlayers[2].CopyPlayerInfo(ListPlayers[1]);
                        ListPlayers[1].SetActive(true);
                        ListPlayers[1].SetPlayerInfo(playerID, playerName, displayName, cash, avatarSrc, sex, vip, star, isReady);
                        ListPlayers[1].SetPlayerExtraInfo(index, ga);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies a server player list to the seats. It first updates the local seat from its own
        /// entry, then checks whether the other seats already match the list and returns early if
        /// they do. Otherwise it refills seats 1 to 3 in list order after the local user, empties
        /// unused seats and, during a round, reloads every player's laid-down cards.
        /// </summary>
        private void XepDanhSachPlayer(ISFSArray players)
        {
            int myIndex = -1;
            dangXepDanhSach = true;
			// The local entry supplies seat 0's server index, cash, pot share and readiness.
			for (int i = 0; i < players.Count; i++)
			{
				ISFSObject player = players.GetSFSObject(i);
				if (player.GetUtfString(Constants.PARS_USER_NAME).Equals(ListPlayers[0].UserName))
				{
					myIndex = i;
					ListPlayers[0].Index = player.GetInt(Constants.PARS_PLAYER_INDEX);
					ListPlayers[0].UserCash = player.GetDouble(Constants.PARS_USER_CASH);
					ListPlayers[0].TienGa = player.GetDouble(Constants.PARS_PLAYER_GOP_GA);
					ListPlayers[0].IsReady = player.GetBool(Constants.PARS_IS_READY);
					// During a round, a ready local user outside WAIT_RESULT gets their hand from
					// the list, if present, and it is fanned again. An unready local user is told
					// to wait for the round to end.
					if (_gameState != GameState.WAITING && _gameState != GameState.FINISH)
					{
						if (ListPlayers[0].IsReady)
						{
							if (PlayerState != PLAYER_STATE.WAIT_RESULT)
							{
								if (player.ContainsKey(Constants.PARS_CARD_IN_HAND))
								{
									ListPlayers[0].CardInHand = player.GetIntArray(Constants.PARS_CARD_IN_HAND).ToList();
								}
								StartCoroutine(XepBai());
							}
						}
						else
						{
							//2 nguoi moi tham gia, ket thuc vao vong tiep theo
							StartCoroutine(Commons.ShowMessage("Hãy chờ kết thúc ván đấu để tham gia!", new Vector3(0, 0), 3.0f));
						}
					}
					break;
				}
			}
			// Quick check, skipped when a rebuild is already requested: every listed player must
			// sit in an active seat with the same server index, or _xepLaiPlayer is set.
			// activeSeatCount counts active seats only during the first listed player's pass.
			int activeSeatCount = 0;
            int playerCount = players.Count;
            if(!_xepLaiPlayer)
            { 
                for (int i = 0; i < playerCount; i++)
                {
                    ISFSObject player = players.GetSFSObject(i);
                    bool wasFound = false;
                    for (int j = 0; j < ListPlayers.Length; j++)
                    {
                        if (!ListPlayers[j].IsActive())
                        {
                            continue;
                        }
                        if (i == 0)
                        {
                            activeSeatCount++;
                        }
                        if (player.GetUtfString(Constants.PARS_USER_NAME).Equals(ListPlayers[j].UserName))
                        {
                            wasFound = true;  
                            // A listed player who became ready on the server is marked ready
                            // without a rebuild.
                            if (!ListPlayers[j].IsReady && player.GetBool(Constants.PARS_IS_READY))
                            {
                                ListPlayers[j].IsReady = true;
                            }
                            if (ListPlayers[j].Index != player.GetInt(Constants.PARS_PLAYER_INDEX))
                            {
                                _xepLaiPlayer = true;
                                break;
                            }
                        }
                    }
                    if(!wasFound)
                    {
                        if(!_xepLaiPlayer)
                        {
                            _xepLaiPlayer = true;
                        }
                    }
                    if(_xepLaiPlayer)
                    {
                        break;
                    }
                }
            }
            // When nothing changed and the seat count equals the list length, the seats stay as
            // they are.
            if(!_xepLaiPlayer && activeSeatCount == playerCount)
            {
                dangXepDanhSach = false;
                return;
            }
            // Rebuild. The walk starts just after the local entry and wraps, so seats follow the
            // server's list order: for list B, A, C, D with A local, C goes to seat 1, D to seat 2
            // and B to seat 3. With three players the second one placed goes to seat 3, and with
            // two the only other goes to seat 2. If the local name is missing, myIndex stays -1
            // and the walk starts at the first entry.
            _xepLaiPlayer = false;
            _numberOfPlayer = 1;
            int total = players.Count;
            int index = myIndex;
            int listIndex = 1;
            while (_numberOfPlayer < total)
            {
                index++;
                if (index >= total)
                {
                    index = 0;
                }
                ISFSObject player = players.GetSFSObject(index);
                if (!player.GetUtfString(Constants.PARS_USER_NAME).Equals(ListPlayers[0].UserName))
                {
                    _numberOfPlayer++;
                    if(total == 2)
                    {
                        listIndex = 2;
                    }
                    else if (total == 3)
                    {
                        if(_numberOfPlayer == 3)
                        {
                            listIndex = 3;
                        }
                    }
                    // Ready players, or anyone while waiting, take the next arrangement seat
                    // without the appear animation.
                    if (player.GetBool(Constants.PARS_IS_READY) || _gameState == GameState.WAITING)
                    {
                        ListPlayers[listIndex].SetActiveWithoutAnim(true);
                        ListPlayers[listIndex].SetPlayerInfo(player.GetUtfString(Constants.PARS_PLAYER_ID),
                                                    player.GetUtfString(Constants.PARS_USER_NAME),
                                                    player.GetUtfString(Constants.PARS_DISPLAY_NAME),
                                                    player.GetDouble(Constants.PARS_USER_CASH),
                                                    player.GetUtfString(Constants.PARS_USER_AVATAR),
                                                    player.GetInt(Constants.PARS_USER_SEX),
                                                    player.GetInt(Constants.PARS_VIP_ID),
                                                    player.GetDouble(Constants.PARS_USER_STAR),
                                                    player.GetBool(Constants.PARS_IS_READY));
                        ListPlayers[listIndex].SetPlayerExtraInfo(player.GetInt(Constants.PARS_PLAYER_INDEX), 
                                                                    player.GetDouble(Constants.PARS_PLAYER_GOP_GA));
                        listIndex++;
                    }
                    else
                    {
                        //can phai xep lai do nguoi choi thoat ban khi vao tham gia
                        _xepLaiPlayer = true;
                        // An unready player during a round takes the first inactive seat without
                        // advancing the arrangement seat, and another rebuild is requested for the
                        // next list.
                        for (int i = 0; i < 4; i++)
                        {
                            if (!ListPlayers[i].IsActive())
                            {
                                ListPlayers[i].SetActive(true);
                                ListPlayers[i].SetPlayerInfo(player.GetUtfString(Constants.PARS_PLAYER_ID),
                                                    player.GetUtfString(Constants.PARS_USER_NAME),
                                                    player.GetUtfString(Constants.PARS_DISPLAY_NAME),
                                                    player.GetDouble(Constants.PARS_USER_CASH),
                                                    player.GetUtfString(Constants.PARS_USER_AVATAR),
                                                    player.GetInt(Constants.PARS_USER_SEX),
                                                    player.GetInt(Constants.PARS_VIP_ID),
                                                    player.GetDouble(Constants.PARS_USER_STAR), false);
                                ListPlayers[i].SetPlayerExtraInfo(player.GetInt(Constants.PARS_PLAYER_INDEX),
                                                                    player.GetDouble(Constants.PARS_PLAYER_GOP_GA));
                                break;
                            }
                        }
                    }
                }
            }
            //Xoa player neu co
            if (_numberOfPlayer == 3)
            {
                // Seats outside the arrangement for the final count are emptied: seat 2 for three
                // players, seats 1 and 3 for two, and all three others when the local user is
                // alone.
                ListPlayers[2].LeaveRoom();
            }
            else if (_numberOfPlayer == 2)
            {
                ListPlayers[1].LeaveRoom();
                ListPlayers[3].LeaveRoom();
            }
            else if (_numberOfPlayer == 1)
            {
                ListPlayers[1].LeaveRoom();
                ListPlayers[2].LeaveRoom();
                ListPlayers[3].LeaveRoom();
            }

            // During a round, each listed player's three card lists are copied into the seat found
            // by server index, then all seats are laid out again.
            if(_gameState != GameState.WAITING && _gameState != GameState.FINISH && PlayerState != PLAYER_STATE.WAIT_RESULT)
            {
                for (int i = 0; i < players.Count; i++)
                {
                    ISFSObject player = players.GetSFSObject(i);
                    int pIndex = GetPlayerIndex(player.GetInt(Constants.PARS_PLAYER_INDEX), false);
                    ListPlayers[pIndex].CardLeft = new List<int>(player.GetIntArray(Constants.PARS_CARD_LEFT));
                    ListPlayers[pIndex].CardChiu = new List<int>(player.GetIntArray(Constants.PARS_CARD_LEFT_CHIU));
                    ListPlayers[pIndex].CardRight = new List<int>(player.GetIntArray(Constants.PARS_CARD_RIGHT));
                }
                XepBaiDuoiChieu();
            }
            // Clearing the flag releases any enter or exit coroutine waiting on the rebuild.
            dangXepDanhSach = false;
            
        }
        #endregion Initialize

        #region Handle Response or Event
        /// <summary>
        /// Sends the enter request with an empty parameter object. Awake, a resumed connection and
        /// the fallback in GetPlayerIndex all use it.
        /// </summary>
        private void PlayerEnterRoom()
        {
            sfs.Send(new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom));
        }

        /// <summary>
        /// Shows the stake and the room id, then appends the enabled table options in brackets,
        /// separated by commas. With CoGa and U417 on and HuongDan off, room 12 reads "Bàn: 12
        /// [nuôi gà, ù 4-17 ]". The pot label and image are hidden or shown only when at least one
        /// option is on.
        /// </summary>
        private void SetGameInf()
        {
            _txtGameCash.text = "Cược: $" + Commons.GetFriendlyNumber(GameCash);
            _txtTableInf.text = string.Format("Bàn: {0}", sfs.LastJoinedRoom.Id);
            if(CoGa || HuongDan || U417)
            {
                _txtTableInf.text += " [";
                if (CoGa)
                {
                    _txtTableInf.text += "nuôi gà";
                    _txtGa.gameObject.SetActive(true);
                    _imgGa.gameObject.SetActive(true);
                }
                else
                {
                    _txtGa.gameObject.SetActive(false);
                    _imgGa.gameObject.SetActive(false);
                }
                if (HuongDan)
                {
                    if (CoGa)
                    {
                        _txtTableInf.text += ", ";
                    }
                    _txtTableInf.text += "gợi ý";
                }
                if (U417)
                {
                    if (HuongDan || CoGa)
                    {
                        _txtTableInf.text += ", ";
                    }
                    _txtTableInf.text += "ù 4-17";
                }
                _txtTableInf.text += " ]";
            }
        }
        /// <summary>
        /// Load game state when player join playing room
        /// </summary>
        /// <param name="pars"></param>
        private void LoadCurrentGame(SFSObject pars)
        {
            // Holds the command queue while the table is rebuilt from the server's full state.
            isLoadGameDone = false;
            GameCash = pars.GetDouble(Constants.PARS_GAME_CASH);
            HuongDan = pars.GetBool(Constants.USER_VAR_HUONG_DAN);
            CoGa = pars.GetBool(Constants.USER_VAR_CO_GA);
            U417 = pars.GetBool(Constants.USER_VAR_U417);
            SetGameInf();
            tienGa = pars.GetDouble(Constants.PARS_GOP_GA);
            // Each seat already marked ready shows an equal share flying into the pot: 300 with 3
            // active seats shows 100 each. Readiness here comes from before the server's player
            // list is applied further down.
            if (CoGa)
            {
                for (int i = 0; i < ListPlayers.Length; i++)
                {
                    if(ListPlayers[i].IsReady)
                    {
                        CashFly(ListPlayers[i].gameObject, _txtGa.gameObject, tienGa / NumberOfActivePlayer);
                    }
                }
                TienGa = tienGa;
            }

            _btnXuongTuDong.SetActive(HuongDan);
            // Replaced again below by PARS_TIME_REMAIN when the round is not in FINISH.
            TimeWaiting = pars.GetInt(Constants.PARS_TIME_WAITING);

            _gameState = (GameState)pars.GetInt(Constants.PARS_GAME_STATE);
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            // The quick chat list is filled only when its panel has no children, so a repeated
            // load does not add the items twice.
            if(chatManager._panelQuickChatList.transform.GetChildCount() == 0)
            {
                chatManager.SetQuickChatList(pars.GetUtfStringArray(Constants.PARS_QUICK_CHAT_LIST).ToList());
            }
            // The XuongUManager tag must exist; its choice list is reloaded on every load.
            XuongU_Manager xuongUManager = GameObject.FindGameObjectWithTag("XuongUManager").GetComponent<XuongU_Manager>();
            xuongUManager.LoadListItems(pars.GetIntArray(Constants.PARS_LIST_CUOC_ID).ToList(), pars.GetUtfStringArray(Constants.PARS_LIST_CUOC_TITLE).ToList(),
                pars.GetIntArray(Constants.PARS_LIST_CUOC_MAX_COUNT).ToList(), pars.GetIntArray(Constants.PARS_LIST_CUOC_ORDER).ToList());
            // The turning card and state are restored before XepDanhSachPlayer, so the layout
            // uses the current round; the turn is set once the seats are placed, after the state,
            // so the seat lookup and the buttons it chooses are the round's.
            if (_gameState != GameState.WAITING)
            {
                turningCard = pars.GetInt(Constants.PARS_TURNING_CARD);
                PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);

                if (pars.ContainsKey(Constants.PARS_LIST_NOC))
                {
                    ListDockCard = pars.GetIntArray(Constants.PARS_LIST_NOC);
                }
            }

            // Seats are laid out with the state just read, and that state decides whether hands
            // and laid cards are restored.
            XepDanhSachPlayer(pars.GetSFSArray(Constants.PARS_LIST_PLAYER));

            if (_gameState != GameState.WAITING)
            {
                //Xac dinh turn nguoi choi
                CurrentPlayer = pars.GetInt(Constants.PARS_CURRENT_PLAYER);

                // On the local turn, the buttons for the state are shown unless the local user is
                // flagged with LoiDuoiNoc. Unlike the setter, OPEN here does not check the pile
                // count.
                if (_currentPlayerClient == 0)
                {
                    switch (PlayerState)
                    {
                        case PLAYER_STATE.GET:
                            if(!ListPlayers[0].LoiDuoiNoc)
                            {
                                _btnBocBai.SetActive(true);
                                _btnAnBai.SetActive(true);
                            }
                            break;
                        case PLAYER_STATE.OPEN:
                            if (!ListPlayers[0].LoiDuoiNoc)
                            {
                                _btnAnBai.SetActive(true);
                                _btnDuoi.SetActive(true);
                            }
                            break;
                        case PLAYER_STATE.TURN:
                            if (!ListPlayers[0].LoiDuoiNoc)
                            {
                                _btnDanhBai.SetActive(true);
                            }
                            break;
                        case PLAYER_STATE.CHIU:
							if (!ListPlayers[0].LoiDuoiNoc)
							{
								_btnChiu.SetActive(true);
								_btnBoChiu.SetActive(true);
							}
                            break;
                        case PLAYER_STATE.CHO_U:
							if (!ListPlayers[0].LoiDuoiNoc)
							{
								_btnU.SetActive(true);
								_btnBoU.SetActive(true);
							}
                            break;
                        default:
                            break;
                    }
                }
            }

            // While waiting, the ready button needs two active seats; during a round it is hidden.
            if(_gameState == GameState.WAITING)
            {
                if (NumberOfActivePlayer > 1 && !_btnReady.activeSelf)
                {
                    _btnReady.SetActive(true);
                }
            }
            else
            {
                if(_btnReady.activeSelf)
                {
                    _btnReady.SetActive(false);
                }
                if (_gameState != GameState.FINISH)
                {
                    Dock.SetActive(true);
                    DockCard.SetActive(true);
                    _txtCardRemain.gameObject.SetActive(true);
                    // The pile count is set before the turn is set a second time, so the setter's
                    // OPEN and CHIU checks see the restored count and not the previous one.
                    TimeWaiting = pars.GetFloat(Constants.PARS_TIME_REMAIN);
                    CardsRemain = pars.GetInt(Constants.PARS_CARDS_REMAIN);
                    CurrentPlayer = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
                }

                // A round stopped in WAIT_RESULT reopens the choice dialog on the local turn and
                // lays out the cards being judged.
                if (PlayerState == PLAYER_STATE.WAIT_RESULT)
                {
                    if (_currentPlayerClient == 0)
                    {
                        ChooseResultDialog.SetActive(true);
                        xuongUManager.ClearSelected();
                    }
                    StartCoroutine(HaBai(pars.GetIntArray(Constants.PARS_LIST_CHAN),
                                        pars.GetIntArray(Constants.PARS_LIST_CA),
                                        pars.GetIntArray(Constants.PARS_LIST_U)));
                }
            }
            // Online gift info is optional in the reply.
            if(pars.ContainsKey("onlineGiftInfo"))
            {
                onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
            }
            // The queue is released 1.3 seconds after the rebuild starts, not when its animations
            // end.
            StartCoroutine(LoadGameDone());
        }

        /// <summary>
        /// Also clears reloadGameState, so the fallback in GetPlayerIndex may request the state
        /// again later.
        /// </summary>
        IEnumerator LoadGameDone()
        {
            yield return new WaitForSeconds(1.3f);
            isLoadGameDone = true;
            reloadGameState = false;
        }

        /// <summary>
        /// Runs the start of a round: seats from the server list, table options and pot, turn and
        /// pile, then the ChiaBai deal and the XepBai fan, ending in PLAYING. _starting is held
        /// throughout so that enter and exit coroutines wait.
        /// </summary>
        IEnumerator GameStart(SFSObject pars)
        {
            _starting = true;
            if (_btnXemNoc.activeSelf)
            {
                _btnXemNoc.SetActive(false);
            }
            
            // The server's state is in force while the player list is applied, then is replaced by
            // the local START, CARD_DISTRIBUTE and PLAYING as the animation advances.
            _gameState = (GameState)pars.GetInt(Constants.PARS_GAME_STATE);

            //Dua player vao ban
            ISFSArray players = pars.GetSFSArray(Constants.PARS_LIST_PLAYER);
            XepDanhSachPlayer(players);
            yield return new WaitForSeconds(0.5f);
            GameCash = pars.GetDouble(Constants.PARS_GAME_CASH);
            HuongDan = pars.GetBool(Constants.USER_VAR_HUONG_DAN);
            CoGa = pars.GetBool(Constants.USER_VAR_CO_GA);
            U417 = pars.GetBool(Constants.USER_VAR_U417);
            SetGameInf();
            // With the pot option, each ready seat with a positive PARS_CASH_AFFECT shows its
            // contribution flying to the pot before the total is set.
            if(CoGa)
            {
                for (int i = 0; i < ListPlayers.Length; i++)
                {
                    if(ListPlayers[i].IsActive() && ListPlayers[i].IsReady)
                    {
                        for(int j = 0; j < players.Count; j++)
                        {
                            ISFSObject player = players.GetSFSObject(j);
                            if (player.GetUtfString(Constants.PARS_USER_NAME).Equals(ListPlayers[i].UserName))
                            {
                                double cashAffect = player.GetDouble(Constants.PARS_CASH_AFFECT);
                                if (cashAffect > 0)
                                {
                                    CashFly(ListPlayers[i].gameObject, _txtGa.gameObject, cashAffect);
                                }
                                break;
                            }
                        }
                    }
                }
                TienGa = pars.GetDouble(Constants.PARS_GOP_GA);
            }
            _btnXuongTuDong.SetActive(HuongDan);
            TimeWaiting = pars.GetInt(Constants.PARS_TIME_WAITING);

            _gameState = GameState.START;
            PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
            _numberOfReadyPlayer = pars.GetInt(Constants.PARS_TOTAL_PLAYER);
            // The turn is set while the state is START, so the setter moves the seat and ring but
            // leaves the buttons alone.
            CurrentPlayer = pars.GetInt(Constants.PARS_CURRENT_PLAYER);

            _btnReady.SetActive(false);
            Dock.SetActive(true);
            DockCard.SetActive(true);
            _lastWinner = pars.GetInt(Constants.PARS_LAST_WINNER);
            turningCard = pars.GetInt(Constants.PARS_TURNING_CARD);

            //Chiet Bai ban dau
            _gameState = GameState.CARD_DISTRIBUTE;
            
            // ChiaBai is not awaited. The hand is stored while it runs, and the loop below waits
            // for its CARD_SORTING.
            StartCoroutine(ChiaBai(turningCard));
            CardsRemain = pars.GetInt(Constants.PARS_CARDS_REMAIN);
            ListPlayers[0].CardInHand = pars.GetIntArray(Constants.PARS_CARD_IN_HAND).ToList();
            while(_gameState != GameState.CARD_SORTING)
            {
                yield return new WaitForSeconds(0.1f);
            }
            StartCoroutine(XepBai());
            yield return new WaitForSeconds(1.5f);
            _txtCardRemain.gameObject.SetActive(true);
            // After the fan, the local first player gets the throw button unless the server
            // reports PARS_THIEN_U as true.
            if (_currentPlayerClient == 0)
            {
                bool isWin = false;
                if (pars.ContainsKey(Constants.PARS_THIEN_U))
                {
                    isWin = pars.GetBool(Constants.PARS_THIEN_U);
                }
                if (!isWin)
                {
                   _btnDanhBai.SetActive(true);
                }
            }

            // The countdown restarts from the server's remaining time just before play begins.
            TimeWaiting = pars.GetFloat(Constants.PARS_TIME_REMAIN);
            _gameState = GameState.PLAYING;
            _starting = false;
        }

        /// <summary>
        /// Turns a card from the pile for the current player: it updates the pile count and state,
        /// adds the card to that seat's CardRight and history, lays out all seats and plays the
        /// card's sound.
        /// </summary>
        private void OpenCard(SFSObject pars)
        {
            CardsRemain = pars.GetInt(Constants.PARS_CARDS_REMAIN);
            PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
            int pIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            int pLocalIndex = GetPlayerIndex(pIndex, true);
            //Luc nay xem nhu bo bai tipc duoc danh ra
            ListCards[turningCard].transform.localScale = _cardScale;
            // turningCard moves to the new card only after the previous card's scale has been
            // reset just above, so that reset reaches the old card.
            turningCard = pars.GetInt(Constants.PARS_TURNING_CARD);
            ListPlayers[pLocalIndex].CardRight = new List<int>(pars.GetIntArray(Constants.PARS_CARD_RIGHT));
            ListPlayers[pLocalIndex].ListCardHistory.Add(new CardHistory(turningCard, CardHistory.HISTORY.TURN));
            Commons.SoundPlay(this, Audios.AUDIO_BOC_BAI, mainAudioSource);
            XepBaiDuoiChieu();
            PlaySound(ListCards[turningCard].GetComponent<Card>());
            ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 0;
        }

        /// <summary>
        /// Applies a thrown card. It updates the turn if needed, removes the card from the local
        /// hand when the local user threw it, replaces the thrower's CardRight, lays out all seats
        /// and then plays a sound.
        /// </summary>
        private void PlayerThrowCard(SFSObject pars)
        {
            int pIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (pIndex != _currentPlayer) CurrentPlayer = pIndex;
            if (_btnDanhBai.activeSelf) _btnDanhBai.SetActive(false);
            // The previous turning card is kept so its value can be compared for the sound choice
            // below.
            int preTurning = turningCard;
            turningCard = pars.GetInt(Constants.PARS_TURNING_CARD);
            // This client's thrown card leaves the hand for the pile.
            if (_currentPlayerClient == 0 && ListPlayers[0].CardInHand.Remove(turningCard))
            {
                // List.Remove returns true only if the card was in the hand, so the mark is
                // cleared only for a card that was actually removed.
                ListCards[turningCard].GetComponent<Card>().WasSelected = false;
            }
            Commons.SoundPlay(this, Audios.AUDIO_DANH_BAI, mainAudioSource);
            ListPlayers[_currentPlayerClient].CardRight = new List<int>(pars.GetIntArray(Constants.PARS_CARD_RIGHT));
            XepBaiDuoiChieu();
            // When the thrower has laid cards and the new card has the same value as the previous
            // one, Random.Range(0, 10) gives 0 to 9. The five odd results play the special clip,
            // so each clip has an even chance.
            if(ListPlayers[_currentPlayerClient].CardLeft.Count > 0 && ListCards[preTurning].GetComponent<Card>().CardValue == ListCards[turningCard].GetComponent<Card>().CardValue)
            {
                if(Random.Range(0, 10)%2 == 1)
                {
                    Commons.SoundPlay(this, Audios.AUDIO_AN_GI_DANH_NAY, mainAudioSource);
                }
                else
                {
                    PlaySound(ListCards[turningCard].GetComponent<Card>());
                }
            }
            else
            {
                PlaySound(ListCards[turningCard].GetComponent<Card>());
            }
        }

        /// <summary>
        /// Resumes the turn after the command named by PARS_LAST_CMD; the local variable lastCmd
        /// hides the field of the same name. Only OPEN_CARD changes anything: on the local turn
        /// without LoiDuoiNoc, draw is hidden, eat and duoi appear when more than one card remains,
        /// and a hint is shown when HuongDan is on.
        /// </summary>
        private void GameContinue(SFSObject pars)
        {
            string lastCmd = pars.GetUtfString(Constants.PARS_LAST_CMD);
            int _cIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (_cIndex != _currentPlayer) CurrentPlayer = _cIndex;
            if (lastCmd.Equals("OPEN_CARD"))
            {
				if (!ListPlayers[0].LoiDuoiNoc && _currentPlayerClient == 0)
				{
					_btnBocBai.SetActive(false);
                    if (_cardRemain > 1)
                    {
                        _btnAnBai.SetActive(true);
                        _btnDuoi.SetActive(true);
                    }
                    if(HuongDan)
                    {
                        GoiY();
                    }
				}
            }
            else if (lastCmd.Equals("PLAYER_THROW_CARD"))
            {
            }
        }

        /// <summary>
        /// Applies an eat, updating state, turn and timer first. The local eater gets the new hand
        /// laid out, and the throw button unless flagged with LoiDuoiNoc.
        /// </summary>
        private void PlayerEatCard(SFSObject pars)
        {
            Commons.SoundPlay(this, Audios.AUDIO_XEP_BAI, mainAudioSource);
            PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
            int _cIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (_cIndex != _currentPlayer)
            {
                CurrentPlayer = _cIndex;
            }
            TimeWaiting = pars.GetFloat(Constants.PARS_TIME_REMAIN);
            if (_currentPlayerClient == 0)
            {
                ListPlayers[_currentPlayerClient].CardInHand = new List<int>(pars.GetIntArray(Constants.PARS_CARD_IN_HAND));
                XepLai();
                if(!ListPlayers[0].LoiDuoiNoc)
                {
                    _btnDanhBai.SetActive(true);
                }
            }
            // The eater's three laid lists come from the server. The eaten card is then removed
            // from the previous player's CardRight and from the eater's own, so it shows only
            // once.
            ListPlayers[_currentPlayerClient].CardLeft = new List<int>(pars.GetIntArray(Constants.PARS_CARD_LEFT));
            ListPlayers[_currentPlayerClient].CardChiu = new List<int>(pars.GetIntArray(Constants.PARS_CARD_LEFT_CHIU));
            ListPlayers[_currentPlayerClient].CardRight = new List<int>(pars.GetIntArray(Constants.PARS_CARD_RIGHT));
            int eatenCard = pars.GetInt(Constants.PARS_TURNING_CARD);
            _cIndex = pars.GetInt(Constants.PARS_PRE_PLAYER);
            int preIndex = GetPlayerIndex(_cIndex, true);
            if(preIndex != _currentPlayerClient)
            {
                ListPlayers[preIndex].CardRight.Remove(eatenCard);
            }
            ListPlayers[_currentPlayerClient].CardRight.Remove(eatenCard);

            XepBaiDuoiChieu();
        }

        /// <summary>
        /// Offers chiu. The local user's hand is locked, and cards with the same name as the
        /// turning card are marked, using a temporary DockCard clone to read the name. The chiu
        /// pair replaces the other buttons unless the user is flagged with LoiDuoiNoc.
        /// </summary>
        private void PlayerChoChiu(SFSObject pars)
        {
            Commons.SoundPlay(this, Audios.AUDIO_NHO_XA, mainAudioSource);
            PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
            turningCard = pars.GetInt(Constants.PARS_TURNING_CARD);
            int _cIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (_cIndex != _currentPlayer)
            {
                CurrentPlayer = _cIndex;
            }
            if (_currentPlayerClient == 0)
            {
                GameObject tempCard = Instantiate(DockCard);
                Card cardUp = tempCard.GetComponent<Card>();
                cardUp.CardId = turningCard;
                for (int i = 0; i < ListPlayers[0].CardInHand.Count; i++)
                {
                    int cid = ListPlayers[0].CardInHand[i];
                    Card card = ListCards[cid].GetComponent<Card>();
                    card.CanSelect = false;
                    if (card.GetName == cardUp.GetName)
                    {
                        card.WasSelected = true;
                    }
                    else
                    {
                        card.WasSelected = false;
                    }
                }
                Destroy(tempCard);

                if (!ListPlayers[0].LoiDuoiNoc)
                {
                    _btnChiu.SetActive(true);
                    _btnBoChiu.SetActive(true);
                    _btnDanhBai.SetActive(false);
                    _btnBocBai.SetActive(false);
                    _btnAnBai.SetActive(false);
                    _btnDuoi.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Cancels chiu. On the local turn every hand card is unmarked and made selectable again;
        /// for other turns only the current player is updated.
        /// </summary>
        private void PlayerHuyChiu(SFSObject pars)
        {
            Commons.SoundPlay(this, Audios.AUDIO_XEP_BAI, mainAudioSource);
            int _cIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (_cIndex != _currentPlayer)
            {
                CurrentPlayer = _cIndex;
            }
            if (_currentPlayerClient != 0)
            {
                return;
            }

            for (int i = 0; i < ListPlayers[0].CardInHand.Count; i++)
            {
                int cid = ListPlayers[0].CardInHand[i];
                Card card = ListCards[cid].GetComponent<Card>();
                if (card.WasSelected)
                {
                    card.WasSelected = false;
                }
                card.CanSelect = true;
            }
        }

        /// <summary>
        /// A chiu is handled as an eat of the turning card after the state and turn are set. The
        /// throw button is then shown on the local turn if it is still hidden.
        /// </summary>
        private void PlayerChiu(SFSObject pars)
        {
            PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
            int _cIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            CurrentPlayer = _cIndex;
            PlayerEatCard(pars);
            Commons.SoundPlay(this, Audios.AUDIO_CHIU, mainAudioSource);
            if (_currentPlayerClient == 0 && !_btnDanhBai.activeSelf)
            {
                _btnDanhBai.SetActive(true);
            }
        }

        /// <summary>
        /// Reached only from a rejected PLAYER_ERROR reply. The seat found among ready seats is
        /// flagged with LoiDuoiNoc, which keeps the local action buttons hidden in the setter and
        /// in the restore code, and the server's message is shown on that seat.
        /// </summary>
        private void PlayerError(SFSObject pars)
        {
            Commons.SoundPlay(this, Audios.AUDIO_LOSE, mainAudioSource);
            int loiIndex = GetPlayerIndex(pars.GetInt(Constants.PARS_ERROR_PLAYER), true);
            ListPlayers[loiIndex].LoiDuoiNoc = true;
            ListPlayers[loiIndex].SetMessage(pars.GetUtfString(Constants.PARS_MESSAGE));
        }

        /// <summary>
        /// Offers U to each listed player. The local one gets the U pair and, when HuongDan is on,
        /// the hand cards named like the turning card are marked and left selectable. Eat, duoi,
        /// draw and throw are hidden on every client.
        /// </summary>
        private void PlayerChoU(SFSObject pars)
        {
            Commons.SoundPlay(this, Audios.AUDIO_NHO_XA, mainAudioSource);
            PlayerState = (PLAYER_STATE)pars.GetInt(Constants.PARS_PLAYER_STATE);
            turningCard = pars.GetInt(Constants.PARS_TURNING_CARD);
            int _cIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (_cIndex != _currentPlayer)
            {
                CurrentPlayer = _cIndex;
            }
            int[] listIndex = pars.GetIntArray(Constants.PARS_LIST_PLAYER);
            for (int i = 0; i < listIndex.Length; i++)
            {
                _cIndex = GetPlayerIndex(listIndex[i], true);
                if (_cIndex == 0)
                {
                    if(HuongDan)
                    {
                        GameObject tempCard = Instantiate(DockCard);
                        Card cardUp = tempCard.GetComponent<Card>();
                        cardUp.CardId = turningCard;
                        for (int j = 0; j < ListPlayers[0].CardInHand.Count; j++)
                        {
                            int cid = ListPlayers[0].CardInHand[j];
                            Card card = ListCards[cid].GetComponent<Card>();
                            card.CanSelect = true;
                            if (card.GetName == cardUp.GetName)
                            {
                                card.WasSelected = true;
                            }
                            else
                            {
                                card.WasSelected = false;
                            }
                        }
                        Destroy(tempCard);
                    }
                    _btnU.SetActive(true);
                    _btnBoU.SetActive(true);
                    
                }
            }
            _btnAnBai.SetActive(false);
            _btnDuoi.SetActive(false);
            _btnBocBai.SetActive(false);
            _btnDanhBai.SetActive(false);
        }

        /// <summary>
        /// Announces a full win. It waits until the round is PLAYING or FINISH, sets the winner's
        /// turn, stores the pile and timer, shows the message for 3 seconds, then starts HaBai
        /// without awaiting it.
        /// </summary>
        private IEnumerator PlayerFullWin(SFSObject pars)
        {
            Commons.SoundPlay(this, Audios.AUDIO_U_ROI, mainAudioSource);
            float timeDelay = 0.1f;
            while(_gameState != GameState.PLAYING && _gameState != GameState.FINISH)
            {
                yield return new WaitForSeconds(timeDelay);
            }
            int winnerIndex = pars.GetInt(Constants.PARS_CURRENT_PLAYER);
            if (winnerIndex != _currentPlayer)
            {
                CurrentPlayer = winnerIndex;
            }
            ListDockCard = pars.GetIntArray(Constants.PARS_LIST_NOC);
            TimeWaiting = pars.GetFloat(Constants.PARS_TIME_REMAIN);
            string msg = pars.GetUtfString(Constants.PARS_MESSAGE);

            timeDelay = 3.0f;
            StartCoroutine(Commons.ShowMessage(msg, new Vector3(0, 0), timeDelay));

            yield return new WaitForSeconds(timeDelay);
            
            StartCoroutine(HaBai(pars.GetIntArray(Constants.PARS_LIST_CHAN),
                                pars.GetIntArray(Constants.PARS_LIST_CA),
                                pars.GetIntArray(Constants.PARS_LIST_U)));

        }

        /// <summary>
        /// Clears the board and lays the winning cards on the table in up to three centred rows
        /// (listChan, listCa, listU). It then opens the choice dialog on the local turn, or tells
        /// other players whose choice is awaited.
        /// </summary>
        IEnumerator HaBai(int[] listChan, int[] listCa, int[] listU)
        {
            float timeDelay = 0.1f;
            _gameState = GameState.FINISH;
            _btnAnBai.SetActive(false);
            _btnBocBai.SetActive(false);
            _btnDanhBai.SetActive(false);
            _btnDuoi.SetActive(false);
            _btnU.SetActive(false);
            _btnBoU.SetActive(false);
            yield return new WaitForSeconds(timeDelay);
            _isBoardClear = false;
            ClearBoard();
            timeDelay = 0.1f;
            while (!_isBoardClear)
            {
                yield return new WaitForSeconds(timeDelay);
            }
            float cardHeightPadding = 1.2f;
            int soLuong = listChan.Length;
            float stepX = 0.775f;
            // Each row starts left of seat 2's x by 0.775 times half the count (integer division),
            // plus 0.375: for 6 cards and x 0, the first card is at -1.95 and the sixth at 1.925.
            // The first row sits 1.75 plus 1.2 below seat 2, so at y -0.7 with seat 2 at 2.25.
            float startX = _posChiaBai[2].x - stepX * (soLuong / 2) + 0.375f;
            timeDelay = 0.06f;
            int lineNumber = 1;
            Card card;
            for (int i = 0; i < soLuong; i++)
            {
                card = ListCards[listChan[i]].GetComponent<Card>();
                if(card.WasSelected)
                {
                    card.WasSelected = false;
                }
                ListCards[listChan[i]].transform.position = new Vector3(startX, _posChiaBai[2].y - 1.75f - lineNumber * cardHeightPadding);
                ListCards[listChan[i]].transform.localScale = _cardScale;
                ListCards[listChan[i]].transform.SetAsLastSibling();
                startX += stepX;

                yield return new WaitForSeconds(timeDelay);
                ListCards[listChan[i]].SetActive(true);
            }
            soLuong = listCa.Length;
            // An empty list leaves the row number unchanged, so the next list takes its place.
            if (soLuong > 0)
            {
                lineNumber++;
            }
            startX = _posChiaBai[2].x - stepX * (soLuong / 2) + 0.375f;
            for (int i = 0; i < soLuong; i++)
            {
                card = ListCards[listCa[i]].GetComponent<Card>();
                if (card.WasSelected)
                {
                    card.WasSelected = false;
                }
                ListCards[listCa[i]].transform.position = new Vector3(startX, _posChiaBai[2].y - 1.75f - lineNumber * cardHeightPadding);
                ListCards[listCa[i]].transform.localScale = _cardScale;
                ListCards[listCa[i]].transform.SetAsLastSibling();
                startX += stepX;

                yield return new WaitForSeconds(timeDelay);
                ListCards[listCa[i]].SetActive(true);
            }
            soLuong = listU.Length;
            if (soLuong > 0)
            {
                lineNumber++;
            }
            startX = _posChiaBai[2].x - stepX * (soLuong / 2) + 0.375f;
            for (int i = 0; i < soLuong; i++)
            {
                card = ListCards[listU[i]].GetComponent<Card>();
                if (card.WasSelected)
                {
                    card.WasSelected = false;
                }
                ListCards[listU[i]].transform.position = new Vector3(startX, _posChiaBai[2].y - 1.75f - lineNumber * cardHeightPadding);
                ListCards[listU[i]].transform.localScale = _cardScale;
                ListCards[listU[i]].transform.SetAsLastSibling();
                ListCards[listU[i]].GetComponent<Card>().ProgressTimer.fillAmount = 0;
                startX += stepX;

                yield return new WaitForSeconds(timeDelay);
                ListCards[listU[i]].SetActive(true);
            }
            yield return new WaitForSeconds(timeDelay);
            timeDelay = 2f;
            yield return new WaitForSeconds(timeDelay);
            // The dialog opens 2 seconds after the last card appears, and only on the local turn.
            // Other players see a 3-second message naming the current player.
            if(_currentPlayerClient == 0)
            {
                ChooseResultDialog.SetActive(true);
                XuongU_Manager xuongUManager = GameObject.FindGameObjectWithTag("XuongUManager").GetComponent<XuongU_Manager>();
                xuongUManager.ClearSelected();
            }
            else
            {
                timeDelay = 3.0f;
                StartCoroutine(Commons.ShowMessage(string.Format("Chờ {0} xướng cước ù!", ListPlayers[_currentPlayerClient].txtDisplayName.text), 
                    new Vector3(0, 0), timeDelay));
            }
        }

        /// <summary>
        /// Adds contributions to the pot. It shows the message and waits 3 seconds. Then, for each
        /// ready active seat with a positive contribution, it updates the seat's cash, flies the
        /// amount to the pot and raises the pot total: a pot of 200 plus 50 becomes 250, shown one
        /// second later.
        /// </summary>
        IEnumerator GopGa(SFSObject pars)
        {
            //Thong bao
            string msg = pars.GetUtfString(Constants.PARS_MESSAGE);
            float timeDelay = 2.5f;
            StartCoroutine(Commons.ShowMessage(msg, new Vector3(0, 0), timeDelay));
            timeDelay = 3.0f;
            yield return new WaitForSeconds(timeDelay);

            ISFSArray players = pars.GetSFSArray(Constants.PARS_LIST_PLAYER);
            for (int i = 0; i < ListPlayers.Length; i++)
            {
                if (ListPlayers[i].IsActive() && ListPlayers[i].IsReady)
                {
                    for (int j = 0; j < players.Count; j++)
                    {
                        ISFSObject player = players.GetSFSObject(j);
                        if (player.GetUtfString(Constants.PARS_USER_NAME).Equals(ListPlayers[i].UserName))
                        {
                            double cashAffect = player.GetDouble(Constants.PARS_CASH_AFFECT);
                            if (cashAffect > 0)
                            {
                                ListPlayers[i].UserCash = player.GetDouble(Constants.PARS_USER_CASH);
                                CashFly(ListPlayers[i].gameObject, _txtGa.gameObject, cashAffect);
                                SetGameInf();
                                TienGa = tienGa + cashAffect;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Animates a pot payout under the ANIMATION state so that XemNoc and GameFinished wait,
        /// then restores the previous state. The pot total is set from PARS_TIEN_GA, and 0 clears
        /// the label at once.
        /// </summary>
        IEnumerator ChiaGa(SFSObject pars)
        {
            GameState currentState = _gameState;
            _gameState = GameState.ANIMATION;
            string msg = pars.GetUtfString(Constants.PARS_MESSAGE);
            float timeDelay = 2.5f;
            StartCoroutine(Commons.ShowMessage(msg, new Vector3(0, 0), timeDelay));
            timeDelay = 1.2f;
            yield return new WaitForSeconds(timeDelay);
            double cashAffect = pars.GetDouble(Constants.PARS_CASH_AFFECT);
            CashFly(_txtGa.gameObject, _imgGa.gameObject, cashAffect);
            TienGa = pars.GetDouble(Constants.PARS_TIEN_GA);
            _gameState = currentState;
        }

        /// <summary>
        /// Creates a WonCash effect reading "+" and the amount in N0 format (1500 shows as "+1,500"
        /// in an English culture) at the centre of from. It parents the effect under the
        /// MessageManager object and moves it to the centre of to over one second. Both objects
        /// need a RectTransform.
        /// </summary>
        void CashFly(GameObject from, GameObject to, double cash)
        {
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefaps/GameEffect/WonCash"));
            effect.GetComponent<Text>().text = string.Format("+{0:N0}", cash);
            effect.transform.position = Commons.CenterPosOfRectTransform(from.GetComponent<RectTransform>());
            GameObject messageManager = GameObject.FindGameObjectWithTag("MessageManager");
            effect.transform.SetParent(messageManager.transform);
            effect.transform.localScale = new Vector3(1, 1, 1);
            Vector3 newPos = Commons.CenterPosOfRectTransform(to.GetComponent<RectTransform>());
            StartCoroutine(Commons.MoveObjectToPos(effect, newPos, new Vector3(1, 1), 1.0f, true, true));
        }

        /// <summary>
        /// Used for the HET_NOC finish: waits 2 seconds, then shows the message for 4 seconds and
        /// waits those 4 seconds.
        /// </summary>
        IEnumerator HoaCaLang(SFSObject pars)
        {
            float timeDelay = 2.0f;
            yield return new WaitForSeconds(timeDelay);
            //Thong bao
            StartCoroutine(Commons.ShowMessage(pars.GetUtfString("message"), new Vector3(0, 0), 4.0f));
            timeDelay = 4.0f;
            yield return new WaitForSeconds(timeDelay);
        }

        /// <summary>
        /// Shows the round result under the ANIMATION state. It plays each listed clip from the
        /// chan folder, shows the dialog for 3.5 seconds and waits another 3.5 while it hides, and
        /// shows an optional error message. It then settles cash unless PARS_U_TREO_TRANH is true;
        /// a missing key counts as false.
        /// </summary>
        IEnumerator ShowGameResult(SFSObject pars)
        {
            //Xu ly thua cuoc
            GameState currentState = _gameState;
            _gameState = GameState.ANIMATION;
            string msg = pars.GetUtfString(Constants.PARS_MESSAGE);
            if (pars.ContainsKey(Constants.PARS_AUDIO_LIST))
            {
                string[] audioNames = pars.GetUtfStringArray(Constants.PARS_AUDIO_LIST);
                for (int i = 0; i < audioNames.Length; i++)
                {
                    Commons.SoundPlay(this,  "chan/"+audioNames[i], mainAudioSource);
                }
            }
            float timeDelay = 3.5f;

            ResultDialog resultDialog = GameObject.FindGameObjectWithTag("ResultDialog").GetComponent<ResultDialog>();
            //Thong bao
            resultDialog.Show(msg);
			yield return new WaitForSeconds(timeDelay);
			//Tat bang
			StartCoroutine(resultDialog.Hide());
			yield return new WaitForSeconds(timeDelay);

            if (pars.ContainsKey(Constants.PARS_ERROR_MESSAGE))
            {
                string error = pars.GetUtfString(Constants.PARS_ERROR_MESSAGE);
                if (!string.IsNullOrEmpty(error))
                {
                    timeDelay = 3.5f;
                    StartCoroutine(Commons.ShowMessage(error, new Vector3(0, 0), timeDelay));
                    timeDelay = 4.0f;
                }
            }

            //Hien thi tong chip
            if (!pars.ContainsKey(Constants.PARS_U_TREO_TRANH) || !pars.GetBool(Constants.PARS_U_TREO_TRANH))
            {
                //Chia ga
                if (pars.ContainsKey(Constants.PARS_AN_GA))
                {
                    // When PARS_AN_GA is true, the pot flies to the current player's seat and is
                    // reset.
                    if (pars.GetBool(Constants.PARS_AN_GA))
                    {
                        CashFly(_txtGa.gameObject, ListPlayers[_currentPlayerClient].gameObject, pars.GetDouble(Constants.PARS_TIEN_GA));
                        TienGa = 0;
                    }
                }
                // Each listed seat with a nonzero change gets its new cash and a win or lose label
                // chosen by the sign, so -200 shows "Thua". Seats missing from the list are left
                // unchanged.
                ISFSArray players = pars.GetSFSArray(Constants.PARS_LIST_PLAYER);
                for (int i = 0; i < ListPlayers.Length; i++)
                {
                    for (int j = 0; j < players.Count; j++)
                    {
                        ISFSObject player = players.GetSFSObject(j);
                        if (player.GetUtfString(Constants.PARS_USER_NAME).Equals(ListPlayers[i].UserName))
                        {
                            double cashAffect = player.GetDouble(Constants.PARS_CASH_AFFECT);
                            if (cashAffect != 0)
                            {
                                ListPlayers[i].UserCash = player.GetDouble(Constants.PARS_USER_CASH);
                                if (cashAffect > 0)
                                {
                                    ShowCashAffect(i, "Thắng", cashAffect);
                                }
                                else
                                {
                                    ShowCashAffect(i, "Thua", cashAffect);
                                }
                            }
                            break;
                        }
                    }
                }
                timeDelay = 3.2f;
                yield return new WaitForSeconds(timeDelay);
            }

            // The saved state comes back, and if it was itself ANIMATION it becomes WAITING so
            // nothing stays blocked. The view-pile button is then offered.
            _gameState = currentState;
            if(_gameState == GameState.ANIMATION)
            {
                _gameState = GameState.WAITING;
            }
            _btnXemNoc.SetActive(true);
            _btnXemNoc.GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// Ends a round. It holds _finishing until GameFinished, clears pot shares when the pot was
        /// taken, counts the round for the local user and resets readiness and buttons. It then
        /// shows the draw message for HET_NOC, or the full result otherwise.
        /// </summary>
        IEnumerator GameResult(SFSObject pars)
        {
            //Xu ly thua cuoc
            _finishing = true;
            if (!pars.ContainsKey(Constants.PARS_U_TREO_TRANH) || !pars.GetBool(Constants.PARS_U_TREO_TRANH))
            {
                if (pars.ContainsKey(Constants.PARS_AN_GA))
                {
                    if (pars.GetBool(Constants.PARS_AN_GA))
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (ListPlayers[i].IsActive())
                            {
                                ListPlayers[i].TienGa = 0;
                            }
                        }
                    }
                }
            }
            if (ListPlayers[0].IsReady)
            {
                // An integer stored under the current zone's name goes up by one for each round
                // the local user was ready for.
                GameUserData.SetInt(sfs.CurrentZone, GameUserData.GetInt(sfs.CurrentZone, 0) + 1);
            }
            ListPlayers[0].IsReady = false;
            _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";

            if(ChooseResultDialog.activeSelf)
            {
                ChooseResultDialog.SetActive(false);
            }

            if (_btnAnBai.activeSelf)
            {
                _btnAnBai.SetActive(false);
            }
            if (_btnDuoi.activeSelf)
            {
                _btnDuoi.SetActive(false);
            }
            if (_btnBocBai.activeSelf)
            {
                _btnBocBai.SetActive(false);
            }
            // The current seat's ring is shown full, and the turning card's ring is cleared.
            ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 1f;
            ListCards[turningCard].GetComponent<Card>().ProgressTimer.fillAmount = 0;

            GAME_FINISH_TYPE finishType = (GAME_FINISH_TYPE)pars.GetInt(Constants.PARS_GAME_FINISH_TYPE);
            if (finishType == GAME_FINISH_TYPE.HET_NOC)
            {
                yield return StartCoroutine(HoaCaLang(pars));
            }
            else
            {
                yield return StartCoroutine(ShowGameResult(pars));
            }
        }

        /// <summary>
        /// Waits out any ANIMATION, returns to WAITING and carries out a stored leave. It clears
        /// every seat's round data, removes seats marked IsLeave, rebuilds from the server list and
        /// offers ready when two or more seats are active. _finishing is released 0.3 seconds
        /// later.
        /// </summary>
        IEnumerator GameFinished(SFSObject pars)
        {
            while(_gameState == GameState.ANIMATION)
            {
                yield return new WaitForSeconds(0.1f);
            }

            _gameState = GameState.WAITING;
            // With the state now WAITING, PlayerLeaveRoom skips its confirm dialog and sends the
            // leave request directly.
            if(regLeave)
            {
                PlayerLeaveRoom();
            }
            for (int i = 0; i < ListPlayers.Length; i++)
            {
				ListPlayers[i].ClearGameInfo();
                // Players marked as leaving during the round are removed now, and the seats laid
                // out again for those left.
                if (ListPlayers[i].IsLeave)
                {
                    ListPlayers[i].LeaveRoom();
                    _numberOfPlayer--;
                    _xepLaiPlayer = true;
                }
            }
            XepDanhSachPlayer(pars.GetSFSArray(Constants.PARS_LIST_PLAYER));
            if (NumberOfActivePlayer > 1)
            {
                _btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
                _btnReady.SetActive(true);
            }
            ListPlayers[_currentPlayerClient].progressTimer.fillAmount = 0;
            yield return new WaitForSeconds(0.3f);
            _finishing = false;
        }

        private void OnlineGiftStart(SFSObject pars)
        {
            onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
        }

        /// <summary>
        /// An empty list from the server keeps the previous ListDockCard, so the last known pile is
        /// shown again.
        /// </summary>
        private void XemNoc(SFSObject pars)
        {
            if (pars.ContainsKey(Constants.PARS_LIST_NOC))
            {
                int[] listNoc = pars.GetIntArray(Constants.PARS_LIST_NOC);
                if(listNoc.Length > 0)
                    ListDockCard = listNoc;
                StartCoroutine(XemNoc(ListDockCard));
            }
        }

        /// <summary>
        /// Shows the pile in a row to the right of the view-pile button for 3 seconds under
        /// ANIMATION, then hides it in reverse order. If another coroutine changed the state in the
        /// meantime, the cards stay shown and the state is not restored. The button is re-enabled
        /// either way.
        /// </summary>
        public IEnumerator XemNoc(int[] listNoc)
        {
            while(_gameState == GameState.ANIMATION)
            {
                yield return new WaitForSeconds(0.1f);
            }
            GameState savedState = _gameState;
            _gameState = GameState.ANIMATION;
            int soLuong = listNoc.Length;
            float stepX = 0.72f;
            float startX = _btnXemNoc.transform.position.x + 0.4f;
            float startY = _btnXemNoc.transform.position.y + 0.2f;
            float timeDelay = 0.02f;
            Card card;
            for (int i = 0; i < soLuong; i++)
            {
                card = ListCards[listNoc[i]].GetComponent<Card>();
                if (card.WasSelected)
                {
                    card.WasSelected = false;
                }
                ListCards[listNoc[i]].transform.position = new Vector3(startX, startY);
                ListCards[listNoc[i]].transform.localScale = _cardScale;
                ListCards[listNoc[i]].transform.SetAsLastSibling();
                ListCards[listNoc[i]].SetActive(true);
                startX += stepX;

                yield return new WaitForSeconds(timeDelay);
            }
            timeDelay = 3.0f;
            yield return new WaitForSeconds(timeDelay);
            if(_gameState == GameState.ANIMATION)
            {
                timeDelay = 0.02f;
                for (int i = soLuong - 1; i >= 0 ; i--)
                {
                    ListCards[listNoc[i]].SetActive(false);
                    yield return new WaitForSeconds(timeDelay);
                }
                _gameState = savedState;
            }
            _btnXemNoc.GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// Shows a cash change for the seat found by server index among all active seats.
        /// </summary>
        private void PlayerChangeCash(SFSObject pars)
        {
            int pIndex = GetPlayerIndex(pars.GetInt(Constants.PARS_PLAYER_INDEX), false);
            double cashAffect = pars.GetDouble(Constants.PARS_CASH_AFFECT);
            ListPlayers[pIndex].UserCash = pars.GetDouble(Constants.PARS_USER_CASH);
            string messageAffect = pars.GetUtfString(Constants.PARS_MESSAGE);
            ShowCashAffect(pIndex, messageAffect, cashAffect);
        }

        /// <summary>
        /// Floats an experience gain above the local seat one second after the command; nothing
        /// happens for a gain of zero or less. The text starts 10 units above the seat and rises 40
        /// more over 2 seconds. A level-up adds a modal one second later.
        /// </summary>
        private IEnumerator PlayerEarnExp(SFSObject pars)
        {
            double exp = pars.GetDouble(Constants.PARS_EXP_EARN);
            if(exp <= 0)
            {
                yield break;
            }
            yield return new WaitForSeconds(1.0f);
            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefaps/GameEffect/GameExp"));
            effect.GetComponent<Text>().text = string.Format("+{0:N0} exp", exp);
            effect.transform.position = Commons.CenterPosOfRectTransform(ListPlayers[0].GetComponent<RectTransform>());
            GameObject messageManager = GameObject.FindGameObjectWithTag("MessageManager");
            effect.transform.SetParent(messageManager.transform);
            effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y + 10);
            Vector3 oldPos = effect.transform.localPosition;
            Vector3 newPos = new Vector3(oldPos.x, effect.transform.localPosition.y + 40f);
            effect.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(Commons.MoveObjectToLocalPos(effect, newPos, new Vector3(1, 1), 2.0f, true, true, 1f));

            bool isLevelUp = pars.GetBool(Constants.PARS_IS_LEVEL_UP);
            if(!isLevelUp)
            {
                yield break;
            }
            yield return new WaitForSeconds(1.0f);
            int level = pars.GetInt(Constants.PARS_LEVEL);
            ShowModal(string.Format("Chúc mừng bạn đã lên level {0}", level));
        }

        public void ShowModal(string msg)
        {
            PanelModal.Show(msg, string.Empty, true, "OK", null);
        }
        #endregion Handle Response or Event
        /// <summary>
        /// Limits the fallback in GetPlayerIndex to one state request until LoadGameDone clears
        /// this flag.
        /// </summary>
        private bool reloadGameState = false;
        /// <summary>
        /// Get local index of player (0->3)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetPlayerIndex(string username, bool readyOnly)
        {
            // Name lookup: returns the first active seat with the name, among ready seats when
            // readyOnly is set. If none matches and readyOnly is set during PLAYING, a seat with
            // that name is marked ready and returned. Otherwise the result is -1.
            int pIndex = 999;
            for (int i = 0; i < ListPlayers.Length; i++)
            {
                if (!ListPlayers[i].IsActive())
                {
                    continue;
                }
                if(readyOnly)
                {
                    if (username.Equals(ListPlayers[i].UserName) && ListPlayers[i].IsReady)
                    {
                        return i;
                    }
                    if (ListPlayers[i].IsReady && ListPlayers[i].Index < pIndex)
                    {
                        pIndex = ListPlayers[i].Index;
                    }
                }
                else
                {
                    if(username.Equals(ListPlayers[i].UserName))
                    {
                        return i;
                    }

                    if (ListPlayers[i].Index < pIndex)
                    {
                        pIndex = ListPlayers[i].Index;
                    }
                }
            }
            if (readyOnly && _gameState == GameState.PLAYING)
            {
                //Du0di4rng doi voi truong hop game dang choi, 
                //nguoi vao phong phai hop le voi nguoi da la player roi(my index define when server send)
                for (int i = 0; i < ListPlayers.Length; i++)
                {
                    if (username.Equals(ListPlayers[i].UserName))
                    {
                        ListPlayers[i].IsReady = true;
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Index lookup: returns the active seat holding indexServer, among ready seats when
        /// readyOnly is set. During PLAYING with readyOnly, a seat holding that index is marked
        /// ready and returned. Failing both, it returns the seat with the lowest index among the
        /// seats considered: ready seats at 0 and 2 give the seat at 0 for an unknown 1.
        /// </summary>
        private int GetPlayerIndex(int indexServer, bool readyOnly)
        {
            int pIndex = 999;
            for (int i = 0; i < ListPlayers.Length; i++)
            {
                if (!ListPlayers[i].IsActive())
                {
                    continue;
                }
                if (readyOnly)
                {
                    if (indexServer == ListPlayers[i].Index && ListPlayers[i].IsReady)
                    {
                        return i;
                    }
                    if (ListPlayers[i].IsReady && ListPlayers[i].Index < pIndex)
                    {
                        pIndex = ListPlayers[i].Index;
                    }
                }
                else
                {
                    if (indexServer == ListPlayers[i].Index)
                    {
                        return i;
                    }

                    if (ListPlayers[i].Index < pIndex)
                    {
                        pIndex = ListPlayers[i].Index;
                    }
                }
            }
            if (readyOnly && _gameState == GameState.PLAYING)
            {
                //Du0di4rng doi voi truong hop game dang choi, 
                //nguoi vao phong phai hop le voi nguoi da la player roi(my index define when server send)
                for (int i = 0; i < ListPlayers.Length; i++)
                {
                    if (indexServer == ListPlayers[i].Index)
                    {
                        ListPlayers[i].IsReady = true;
                        return i;
                    }
                }
            }
            for (int i = 0; i < ListPlayers.Length; i++)
            {
                if (ListPlayers[i].Index == pIndex)
                {
                    return i;
                }
            }
            // When no seat qualifies at all, one state request is sent and seat 0 is returned.
            if(!reloadGameState)
            {
                reloadGameState = true;
                PlayerEnterRoom();
            }
            return 0;
        }

        /// <summary>
        /// Shows a signed cash change on a seat; zero does nothing. The sign picks the win or lose
        /// label, which is shown only when the message is not empty. The win or lose sound plays
        /// only for seat 0, and the amount is shown in every nonzero case.
        /// </summary>
        private void ShowCashAffect(int playerIndex, string messageAffect, double cashAffect)
        {
            if(cashAffect == 0)
            {
                return;
            }
            if (cashAffect > 0)
            {
                if (messageAffect.Length > 0)
                {
                    ListPlayers[playerIndex].ShowWin(messageAffect);
                }
                if(playerIndex == 0)
                {
                    Commons.SoundPlay(Audios.AUDIO_WINNER, mainAudioSource);
                }
            }
            else
            {
                if (messageAffect.Length > 0)
                {
                    ListPlayers[playerIndex].ShowLose(messageAffect);
                }
                if (playerIndex == 0)
                {
                    Commons.SoundPlay(Audios.AUDIO_LOSE, mainAudioSource);
                }
            }
            ListPlayers[playerIndex].ShowCashAffect(cashAffect);
        }
        /// <summary>
        /// Plays the clips for a card's name; a name outside the switch leaves an empty list.
        /// During TURN, three names get one extra clip appended and two names get an extra clip
        /// list appended.
        /// </summary>
        void PlaySound(Card c)
        {
            string[] audioList = new string[0];
            switch (c.GetName)
            {
                case CARD_NAME.CHI_VAWN:
                    audioList = Audios.AUDIO_CHI_CHI;
                    break;
                case CARD_NAME.NHI_VAWN:
                    audioList = Audios.AUDIO_NHI_VAWN;
                    break;
                case CARD_NAME.NHI_VAJN:
                    audioList = Audios.AUDIO_NHI_VAJN;
                    break;
                case CARD_NAME.NHI_SACH:
                    audioList = Audios.AUDIO_NHI_SACH;
                    break;
                case CARD_NAME.TAM_VAWN:
                    audioList = Audios.AUDIO_TAM_VAWN;
                    break;
                case CARD_NAME.TAM_VAJN:
                    audioList = Audios.AUDIO_TAM_VAJN;
                    break;
                case CARD_NAME.TAM_SACH:
                    audioList = Audios.AUDIO_TAM_SACH;
                    break;
                case CARD_NAME.TU_VAWN:
                    audioList = Audios.AUDIO_TU_VAWN;
                    break;
                case CARD_NAME.TU_VAJN:
                    audioList = Audios.AUDIO_TU_VAJN;
                    break;
                case CARD_NAME.TU_SACH:
                    audioList = Audios.AUDIO_TU_SACH;
                    break;
                case CARD_NAME.NGU_VAWN:
                    audioList = Audios.AUDIO_NGU_VAWN;
                    break;
                case CARD_NAME.NGU_VAJN:
                    audioList = Audios.AUDIO_NGU_VAJN;
                    break;
                case CARD_NAME.NGU_SACH:
                    audioList = Audios.AUDIO_NGU_SACH;
                    break;
                case CARD_NAME.LUC_VAWN:
                    audioList = Audios.AUDIO_LUC_VAWN;
                    break;
                case CARD_NAME.LUC_VAJN:
                    audioList = Audios.AUDIO_LUC_VAJN;
                    break;
                case CARD_NAME.LUC_SACH:
                    audioList = Audios.AUDIO_LUC_SACH;
                    break;
                case CARD_NAME.THAT_VAWN:
                    audioList = Audios.AUDIO_THAT_VAWN;
                    break;
                case CARD_NAME.THAT_VAJN:
                    audioList = Audios.AUDIO_THAT_VAJN;
                    break;
                case CARD_NAME.THAT_SACH:
                    audioList = Audios.AUDIO_THAT_SACH;
                    break;
                case CARD_NAME.BAT_VAWN:
                    audioList = Audios.AUDIO_BAT_VAWN;
                    break;
                case CARD_NAME.BAT_VAJN:
                    audioList = Audios.AUDIO_BAT_VAJN;
                    break;
                case CARD_NAME.BAT_SACH:
                    audioList = Audios.AUDIO_BAT_SACH;
                    break;
                case CARD_NAME.CUU_VAWN:
                    audioList = Audios.AUDIO_CUU_VAWN;
                    break;
                case CARD_NAME.CUU_VAJN:
                    audioList = Audios.AUDIO_CUU_VAJN;
                    break;
                case CARD_NAME.CUU_SACH:
                    audioList = Audios.AUDIO_CUU_SACH;
                    break;
                default:
                    break;
            }
            if(PlayerState == PLAYER_STATE.TURN)
            {
                if (c.GetName == CARD_NAME.TAM_VAJN || c.GetName == CARD_NAME.TAM_SACH || c.GetName == CARD_NAME.THAT_VAWN)
                {
                    List<string> audioListTemp = new List<string>(audioList);
                    audioListTemp.Add(Audios.AUDIO_BO_TOM_OM_LEO);
                    audioList = audioListTemp.ToArray();
                }
                if (c.GetName == CARD_NAME.CUU_SACH || c.GetName == CARD_NAME.BAT_VAJN)
                {
                    List<string> audioListTemp = new List<string>(audioList);
                    audioListTemp.AddRange(Audios.AUDIO_TAY_DO);
                    audioList = audioListTemp.ToArray();
                }
            }
            Commons.SoundPlay(this, audioList, mainAudioSource);
        }
    }
}
