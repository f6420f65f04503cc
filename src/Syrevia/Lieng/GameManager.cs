/*
 * Runs the client side of one card-table room over a SmartFox connection. Awake registers the
 * event handlers and asks the server for the room state, and FixedUpdate pumps network events.
 * Extension responses go into a queue that DoQueueCommand drains one command at a time, but only
 * after LoadCurrentGame has rebuilt the table. Seats live in _players with the local user at index
 * 0, and server seat numbers (NoPlayer) are mapped to array positions by SetPlayerIndex and found
 * again by GetPlayerIndex. The handlers and Update share _gameState, _curNoPlayer and _timeRemain;
 * Update runs the turn timer and sends PLAYER_UP_BO when the local player's time runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Syrevia.Utility;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using Scripts.Network;

namespace Syrevia.Lieng
{
	public class GameManager : MonoBehaviour
	{
		public Button _btnReady;
		public Button _btnLat3La;

		//Action Buttons
		public Button _btnTo;
		public Button _btnTheo;
		public Button _btnUpBo;

		public GameObject DisableOnReview;

		public Text _txtTableName;
		/// <summary>
		/// Table stake taken from the GAME_STATE "gameCash" value. ActiveBetButton uses it as the
		/// base for bet amounts, and the action labels show a player's totalBet minus this value.
		/// </summary>
		private double _gameCash;
		public double GameCash
		{
			get
			{
				return _gameCash;
			}
			set
			{
				_gameCash = value;
			}
		}

		public GameObject gameInfoTable;
		public Text _txtTotalCash;
		private double _totalCash;
		public double TotalCash
		{
			get
			{
				return _totalCash;
			}
			// A zero is written to the label at once. Any other value starts
			// Commons.CurrencyChange from the current _totalCash to the new value, so the backing
			// field must be assigned only after the coroutine has started, or the animation would
			// start from the new value. Example: 200 to 500 animates from 200.
			set
			{
				if (value == 0)
				{
					_txtTotalCash.text = "0";
				}
				else
				{
					StartCoroutine(Commons.CurrencyChange(_txtTotalCash, _totalCash, value));
				}
				_totalCash = value;
			}
		}
		public Text _txtFollowCash;
		private double _followCash;
		public double FollowCash
		{
			get
			{
				return _followCash;
			}
			// Same pattern as TotalCash: zero is written directly, other values animate from the
			// old _followCash. ActiveBetButton reads this as the amount already owed before any
			// raise.
			set
			{
				if (value == 0)
				{
					_txtFollowCash.text = "0";
				}
				else
				{
					StartCoroutine(Commons.CurrencyChange(_txtFollowCash, _followCash, value));
				}
				_followCash = value;
			}
		}
		public Text _txtWaitPlayer;

		public Animator _animator;
		public GameObject _playerChatAnim;
		public AudioSource mainAudioSource;

		/// <summary>
		/// Seat views; index 0 is the local user in every placement made by SetPlayerIndex, because
		/// the local seat number maps to offset 0.
		/// </summary>
		public Player[] _players;

		public GameState _gameState;
		public int _totalPlayer; //tong player tham gia vong choi
		public int _totalWaiter; //tong player cho o vong sau (so này khong duoc show len UI)
		/// <summary>
		/// Server seat number of the local user; _curNoPlayer holds the seat number whose turn it
		/// is, and the two are compared to decide whether the local action buttons appear.
		/// </summary>
		public int _noPlayer;
		public int _timeWaiting;
		/// <summary>
		/// Seconds left in the current turn, set from server messages; Update counts it down and
		/// uses -1 as the marker that the timeout has already been handled.
		/// </summary>
		public float _timeRemain;
		public int _curNoPlayer;
		public bool _isBoardClear;

		/// <summary>
		/// Set by RegLeaveOk_OnClick; the next GAME_WAIT_PLAYER or GAME_WAITING command then leaves
		/// the room instead of setting up a new round.
		/// </summary>
		private bool regLeave;
		private ModalPanel modalPanel;
		public BetManager betPanel;

		//Sfs2X variable
		private SmartFox sfs;
		private string currencyCode;

		/// <summary>
		/// Gates DoQueueCommand so that queued commands are not applied before LoadCurrentGame has
		/// filled the seats.
		/// </summary>
		private bool isLoadGameDone;

		public OnlineGift onlineGift;
		/// <summary>
		/// Only GAME_STATE sets this, and only when the key is present; otherwise LoadCurrentGame
		/// reuses whatever value it already holds.
		/// </summary>
		private ActionType lastAction;

		void Awake()
		{
			Application.runInBackground = true;
			isLoadGameDone = false;
			Waiting.Start();

			// Without an initialized connection the scene switches to Login and returns before any
			// listener is added, so sfs stays null and FixedUpdate skips event processing.
			if (ConnectionManager.IsInitialized)
			{
				sfs = ConnectionManager.Connection;
			}
			else
			{
				AutoFade.LoadLevel("Login");
				return;
			}
			// Listeners are registered before PlayerEnterRoom sends its request, so the GAME_STATE
			// reply that request triggers has a handler.
			sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
			sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);

			sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
			sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

			// The queue and its draining coroutine exist before any response can arrive, since
			// responses are dispatched only from FixedUpdate after Awake.
			eventList = new List<QueueEvent>();
			StartCoroutine(DoQueueCommand());

			currencyCode = ((UserVariable)sfs.LastJoinedRoom.GetVariable("currencyCode")).GetStringValue();

			// Every seat view gets the room's currency code read from the room variable above.
			for (var i = 0; i < _players.Length; i++)
			{
				_players[i].CurrencyCode = currencyCode;
			}

			// For GUI purpose
			modalPanel = ModalPanel.Instance();
			modalPanel.Opacity = 0.2f;
			modalPanel.isCanvasOverlay = true;

			GetUserInfoInGame user = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
			user.GameName = Config.SFS_ZONE_LIENG;

			mainAudioSource = GetComponent<AudioSource>();

			List<AudioSource> audioSources = new List<AudioSource>();
			audioSources.Add(mainAudioSource);
			SettingDialog.audioSourceList = audioSources;
			PlayerEnterRoom();
			// While the app review is not finished, the DisableOnReview object is hidden.
			if (!GameUserData.IsAppReviewFinished())
			{
				DisableOnReview.SetActive(false);
			}
			HUDCanvas.Hide();
		}

		private void Update()
		{
			// The turn timer only runs while a round is being played.
			if (_gameState != GameState.DANG_CHOI)
			{
				return;
			}
			_timeRemain -= Time.deltaTime;
			// Clamps a small overshoot to exactly 0 so the timeout below fires once. Example: 0.01
			// minus a 0.016 frame gives -0.006, which becomes 0, then -1 after the check, and
			// later frames stay below -1 and never match again. A value already at or below -1
			// never triggers.
			if (_timeRemain <= 0 && _timeRemain > -1)
			{
				_timeRemain = 0;
			}
			if (_timeRemain == 0)
			{
				_timeRemain = -1;
				// The automatic PLAYER_UP_BO is sent only when the expired turn belongs to the
				// local user.
				if (_noPlayer == _curNoPlayer)
				{
					betPanel.Hide();
					PlayerAutoUpBai();
				}
			}
			// Draws the progress bar of whoever is on turn; if no seat holds that number, nothing
			// is drawn.
			var index = GetPlayerIndex(_curNoPlayer);
			if (index < 0)
			{
				return;
			}
			Commons.TimerCountDown(_players[index].progressTimer, _timeWaiting, _timeRemain);
		}

		void FixedUpdate()
		{
			if (sfs != null)
			{
				// SmartFox event handlers in this class run here, on the Unity main thread, once
				// per fixed step.
				sfs.ProcessEvents();
			}
		}

		private void ResponseReceived(BaseEvent evt)
		{
			// The waiting indicator is hidden for every extension response, including ones whose
			// status is false and are otherwise ignored.
			Waiting.Stop();
			var cmd = (string) evt.Params["cmd"];
			var pars = (SFSObject) evt.Params["params"];
			var success = pars.GetBool("status");
			if (!success)
			{
				return;
			}
			if (cmd == "SYREVIA_MESSAGE")
			{
				var title = pars.GetUtfString("title");
				var msg = pars.GetUtfString("message");
				modalPanel.Show(msg, title, false, "Đóng", null);
				return;
			}

			// GAME_STATE is applied immediately rather than queued, because the queue only runs
			// once LoadCurrentGame has set isLoadGameDone. All other commands wait in eventList in
			// arrival order.
			if (cmd == "GAME_STATE")
			{
				LoadCurrentGame(pars);
			}
			else
			{
				var eventItem = new QueueEvent(cmd, pars);
				eventList.Add(eventItem);
			}
		}

		private void OnConnectionLost(BaseEvent evt)
		{
			// Listeners are removed before returning to Login so this object stops receiving
			// events after the scene changes.
			reset();
			SceneManager.LoadScene("Login");
		}

		private void OnConnectionResume(BaseEvent evt)
		{
			// After a resumed connection the full room state is requested again, and
			// LoadCurrentGame rebuilds the table from it.
			sfs.Send(new ExtensionRequest("GAME_STATE", new SFSObject(), sfs.LastJoinedRoom));
		}

		private void OnConnectionRetry(BaseEvent evt)
		{
			Waiting.Start();
		}

		private void OnPublicMessage(BaseEvent evt)
		{
			var sender = (User)evt.Params["sender"];
			var message = (string) evt.Params["message"];
			var data = (SFSObject) evt.Params["data"];
			var isIcon = data.GetBool("isIcon");
			var index = GetPlayerIndex(sender.Name);

			// A sender with no seat in this room has the text shown as a general table message.
			if (index < 0)
			{
				PublicMessage(message);
				return;
			}
			if (isIcon)
			{
				// For icons the message text is used as an animator trigger name on the
				// chat-animation child whose index matches the sender's seat.
				_playerChatAnim.transform.GetChild(index).position = Commons.CenterPosOfRectTransform(_players[index].imgAvatar.GetComponent<RectTransform>());
				_playerChatAnim.transform.GetChild(index).GetComponent<Animator>().SetTrigger(message);
			}
			else
			{
				StartCoroutine(Commons.ShowChat(message, _players[index].gameObject, 2));
			}
		}

		private void OnUserEnterRoom(BaseEvent evt)
		{
			var user = (User)evt.Params["user"];

			// Starts at 1 because seat 0 is the local user. The loop stops if the user is already
			// seated, and otherwise fills the first inactive seat; with no free seat nothing
			// changes.
			for (var i = 1; i < _players.Length; i++)
			{
				if (_players[i].UserName == user.Name) break;
				if (_players[i].IsActive()) continue;
				_players[i].SetActive(true);
				// Picks the first seat number above the players in the round that no seat uses.
				// Example: _totalPlayer 3 with a seat already numbered 4 gives 5. The new user is
				// counted as a waiter.
				var noPlayer = _totalPlayer + 1;
				while (GetPlayerIndex(noPlayer) != -1)
				{
					noPlayer++;
				}
				_players[i].SetPlayerInfo(user, false);
				_players[i].SetPlayerExtraInfo(noPlayer, new List<int>(), -1, ActionType.CHUA_LAM_GI);
				_totalWaiter++;
				break;
			}
		}

		private void OnUserExitRoom(BaseEvent evt)
		{
			var user = (User)evt.Params["user"];
			if (user != sfs.MySelf)
			{
				// Only the first four seats are checked. During DANG_CHOI a leaving user whose
				// seat number is inside the round (NoPlayer <= _totalPlayer) keeps the seat;
				// otherwise the waiter count drops and the seat is cleared.
				for (var i = 0; i < 4; i++)
				{
					if (_players[i].UserName == user.Name)
					{
						//nếu đang chơi dở ván không được thoát khỏi bàn
						if (_gameState == GameState.DANG_CHOI)
						{
							if (_players[i].NoPlayer <= _totalPlayer)
							{
								return;
							}
						}
						_totalWaiter--;
						_players[i].Leave();
					}
				}
			}
			else
			{
				// The local user's own exit leads to the delayed return to the lobby in
				// ForceLeaveRoom.
				StartCoroutine(ForceLeaveRoom());
			}
		}

		private void reset()
		{
			// Removes every listener on the shared connection, not only those added in Awake.
			sfs.RemoveAllEventListeners();
		}

		private List<QueueEvent> eventList;
		private IEnumerator DoQueueCommand()
		{
			while (true)
			{
				// Runs forever. At most one queued command starts per frame, and it starts only
				// after the previous DoCommand coroutine has finished.
				if (eventList.Count > 0 && isLoadGameDone)
				{
					if (eventProcess != null)
					{
						yield return eventProcess;
					}
					// The command is started before it is removed, so the head of the list is what
					// runs; eventList is used first-in, first-out.
					eventProcess = StartCoroutine(DoCommand(eventList[0].Command, eventList[0].Params));
					eventList.RemoveAt(0);
				}
				yield return null;
			}
		}

		private Coroutine eventProcess;
		/// <summary>
		/// Applies one queued command synchronously and then yields once. PLAYER_EARN_EXP runs in
		/// its own coroutine, so the queue does not wait for its delays. Unknown commands are
		/// ignored.
		/// </summary>
		private IEnumerator DoCommand(string cmd, SFSObject pars)
		{
			switch (cmd)
			{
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
				case "PLAYER_TO":
					PlayerTo(pars);
					break;
				case "CHOI_TOI_BEN":
					PlayerChoiToiBen(pars);
					break;
				case "PLAYER_THEO":
					PlayerTheo(pars);
					break;
				case "PLAYER_UP_BO":
					PlayerUpBo(pars);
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
				case "PLAYER_CHANGE_STATE":
					UserFriends.UpdateFriendState(pars.GetUtfString("userId"), pars.GetInt("state"));
					break;
				case "FRIEND_REQUEST_NOTIFY":
					UserFriends.AddFriendRequest(pars.GetUtfString("userId"), pars.GetUtfString("username"), pars.GetUtfString("displayName"), pars.GetFloat("star"), pars.GetUtfString("avatar"), pars.GetInt("state"));
					break;
				case "USER_RELATIONSHIP_UPDATE":
					UserFriends.ChangeUserRelation(pars.GetUtfString("userId"), pars.GetInt("action"));
					break;
			}
			yield return null;
		}

		private void PlayerEnterRoom()
		{
			sfs.Send(new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom));
		}

		private void LoadCurrentGame(SFSObject pars)
		{
			// Blocks the queue while the table is rebuilt; it is reopened at the end of this
			// method.
			isLoadGameDone = false;
			_txtTableName.text = string.Format("Liêng - B{0} - cược {1:N0}", sfs.LastJoinedRoom.Id, pars.GetDouble("gameCash"));
			_gameCash = pars.GetDouble("gameCash");
			_timeWaiting = pars.GetInt("timeWaiting");
			_gameState = (GameState)pars.GetInt("gameState");
			playerTo = pars.GetBool("playerTo");

			var chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
			chatManager.SetQuickChatList(pars.GetUtfStringArray("quickChatList").ToList());

            QuickSMS.number = pars.GetUtfString("smsNumber");
            QuickSMS.content = pars.GetUtfString("smsContent");

            _noPlayer = pars.GetInt("noPlayer");
			_totalPlayer = pars.GetInt("totalPlayer");
			_totalWaiter = pars.GetInt("totalWaiter");
			gameInfoTable.SetActive(true);
			TotalCash = pars.GetDouble("totalCash");
			FollowCash = pars.GetDouble("followCash");
			ISFSArray playersInGame = pars.GetSFSArray("playerInGame");
			for (int i = 0; i < playersInGame.Count; i++)
			{
				ISFSObject obj = playersInGame.GetSFSObject(i);
				int curNoPlayer = obj.GetInt("noPlayer");
				// Seat positions wrap around players plus waiters, so the local seat number lands
				// on index 0. Example: local 3, five seats in total, entry 1 gives 1 - 3 + 5 = 3.
				int index = SetPlayerIndex(curNoPlayer, _totalPlayer + _totalWaiter);
				_players[index].SetActive(true);
				_players[index].SetPlayerInfo(
					obj.GetUtfString("userID"),
					obj.GetUtfString("userName"),
					obj.GetUtfString("displayName"),
					obj.GetDouble("userCash"),
					obj.GetUtfString("userAvatar"),
					obj.GetInt("sex"),
					obj.GetInt("vipID"),
					obj.GetDouble("star"),
					obj.GetBool("isReady")
					);
				_players[index].SetPlayerExtraInfo(curNoPlayer, obj.GetIntArray("cardInHand").ToList(), obj.GetDouble("totalBet"), (ActionType)obj.GetInt("actionType"));
			}
			// Seats from the count of listed players onward are cleared.
			for (int i = playersInGame.Count; i < _players.Length; i++)
			{
				_players[i].Leave();
			}
			// All action buttons are hidden first; only the branch matching the state below turns
			// some back on.
			DisActiveButton();
			if (_gameState == GameState.DANG_CHOI)
			{
				// The local three cards are flipped one second later through DelayflipCard.
				Invoke("DelayflipCard", 1);
				_curNoPlayer = pars.GetInt("curNoPlayer");
				_timeRemain = pars.GetFloat("timeRemain");
				if (_curNoPlayer == _noPlayer)
				{
					if (pars.ContainsKey("lastAction"))
					{
						lastAction = (ActionType)pars.GetInt("lastAction");
					}
					// Button labels depend on the previous action and on playerTo. After a TO,
					// CHOI_TOI_BEN or a THEO with playerTo set, the label is "THEO". Otherwise it
					// is "NHƯỜNG TỐ" while seats 0 and 1 are both still CHUA_LAM_GI, and "SO BÀI"
					// after that. The TO button appears only if the local seat has not acted yet.
					if (lastAction == ActionType.TO)
					{
						_btnTheo.GetComponentInChildren<Text>().text = "THEO";
						_btnTheo.gameObject.SetActive(true);
						if (_players[0].actionType == ActionType.CHUA_LAM_GI)
						{
							_btnTo.gameObject.SetActive(true);
						}
						_btnUpBo.gameObject.SetActive(true);
					}
					else if (lastAction == ActionType.THEO)
					{
						if (!playerTo)
						{
							if (_players[0].actionType == ActionType.CHUA_LAM_GI && _players[1].actionType == ActionType.CHUA_LAM_GI)
							{
								_btnTheo.GetComponentInChildren<Text>().text = "NHƯỜNG TỐ";
							}
							else
							{
								_btnTheo.GetComponentInChildren<Text>().text = "SO BÀI";
							}
						}
						else
						{
							_btnTheo.GetComponentInChildren<Text>().text = "THEO";
						}
						_btnTheo.gameObject.SetActive(true);
						if (_players[0].actionType == ActionType.CHUA_LAM_GI)
						{
							_btnTo.gameObject.SetActive(true);
						}
						_btnUpBo.gameObject.SetActive(true);
					}
					else if (lastAction == ActionType.UP_BO)
					{
						if (!playerTo)
						{
							if (_players[0].actionType == ActionType.CHUA_LAM_GI && _players[1].actionType == ActionType.CHUA_LAM_GI)
							{
								_btnTheo.GetComponentInChildren<Text>().text = "NHƯỜNG TỐ";
							}
							else
							{
								_btnTheo.GetComponentInChildren<Text>().text = "SO BÀI";
							}
						}
						else
						{
							_btnTheo.GetComponentInChildren<Text>().text = "THEO";
						}
						_btnTheo.gameObject.SetActive(true);
						if (_players[0].actionType == ActionType.CHUA_LAM_GI)
						{
							_btnTo.gameObject.SetActive(true);
						}
						_btnUpBo.gameObject.SetActive(true);
					}
					else if (lastAction == ActionType.CHOI_TOI_BEN)
					{
						_btnTheo.GetComponentInChildren<Text>().text = "THEO";
						_btnTheo.gameObject.SetActive(true);
						if (_players[0].actionType == ActionType.CHUA_LAM_GI)
						{
							_btnTo.gameObject.SetActive(true);
						}
						_btnUpBo.gameObject.SetActive(true);
					}
					else
					{
						_btnTo.gameObject.SetActive(true);
						_btnTheo.GetComponentInChildren<Text>().text = "NHƯỜNG TỐ";
						_btnTheo.gameObject.SetActive(true);
						_btnUpBo.gameObject.SetActive(true);
					}
					Commons.Vibrate();
				}
			}
			else if (_gameState == GameState.CHO_THEM_NGUOI)
			{
				GameWaitPlayer();
			}
			else if (_gameState == GameState.CHO_CHOI)
			{
				// In the waiting state the table info is hidden and the ready button label
				// reflects the local seat's ready flag.
				gameInfoTable.SetActive(false);
				_btnReady.gameObject.SetActive(true);
				if (_players[0].IsReady)
				{
					_btnReady.GetComponentInChildren<Text>().text = "HỦY SẴN SÀNG";
				}
				else
				{
					_btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
				}
			}

			if (pars.ContainsKey("onlineGiftInfo"))
			{
				onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
			}
			// From here on DoQueueCommand may apply the commands that arrived during the load.
			isLoadGameDone = true;
		}

		private void PlayerAutoUpBai()
		{
			// Sends an empty PLAYER_UP_BO request. Update calls this when the local turn times
			// out.
			ISFSObject request = SFSObject.NewInstance();
			sfs.Send(new ExtensionRequest("PLAYER_UP_BO", request, sfs.LastJoinedRoom));
		}

		private void PlayerReady(SFSObject pars)
		{
			var userName = pars.GetUtfString("userName");
			var isReady = pars.GetBool("isReady");
			for (var i = 0; i < _players.Length; i++)
			{
				if (_players[i].UserName == userName)
				{
					_players[i].IsReady = isReady;
					// Only the local user's change updates the ready button and clears the board;
					// other seats just get the flag.
					if (i == 0)
					{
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

		private void PlayerTo(SFSObject pars)
		{
			var curNoPlayer = pars.GetInt("noPlayer");
			var index = GetPlayerIndex(curNoPlayer);
			TotalCash = pars.GetDouble("totalCash");
			FollowCash = pars.GetDouble("followCash");
			_players[index].UserCash = pars.GetDouble("userCash");
			var betCash = pars.GetDouble("betCash");
			_players[index].totalBet = pars.GetDouble("totalBet");
			_players[index].actionType = ActionType.TO;
			// The label shows the amount above the table stake. Example: totalBet 300 with
			// GameCash 100 shows the action name followed by the friendly form of 200.
			_players[index].Action = Constants.TEN_ACTION[(int)_players[index].actionType] + " " + Commons.GetFriendlyNumber(_players[index].totalBet - GameCash);
			// Resetting the acting seat's bar here and moving _curNoPlayer below hands the timer
			// drawn in Update to the next player.
			_players[index].progressTimer.fillAmount = 0;
			_curNoPlayer = pars.GetInt("curNoPlayer");
			_timeRemain = pars.GetFloat("timeRemain");
			if (_noPlayer == _curNoPlayer)
			{
				_btnTheo.GetComponentInChildren<Text>().text = "THEO";
				_btnTheo.gameObject.SetActive(true);
				// TO stays hidden once the local seat has acted, so it can be used at most once
				// per round from this client.
				if (_players[0].actionType == ActionType.CHUA_LAM_GI)
				{
					_btnTo.gameObject.SetActive(true);
				}
				_btnUpBo.gameObject.SetActive(true);
				Commons.Vibrate();
			}
		}

		private void PlayerChoiToiBen(SFSObject pars)
		{
			var curNoPlayer = pars.GetInt("noPlayer");
			var index = GetPlayerIndex(curNoPlayer);
			TotalCash = pars.GetDouble("totalCash");
			FollowCash = pars.GetDouble("followCash");
			_players[index].UserCash = pars.GetDouble("userCash");
			_players[index].totalBet = pars.GetDouble("totalBet");
			_players[index].actionType = ActionType.CHOI_TOI_BEN;
			// CHOI_TOI_BEN shows only the action name, with no amount.
			_players[index].Action = Constants.TEN_ACTION[(int)_players[index].actionType];
			_players[index].progressTimer.fillAmount = 0;
			_curNoPlayer = pars.GetInt("curNoPlayer");
			_timeRemain = pars.GetFloat("timeRemain");
			if (_noPlayer == _curNoPlayer)
			{
				_btnTheo.GetComponentInChildren<Text>().text = "THEO";
				_btnTheo.gameObject.SetActive(true);
				if (_players[0].actionType == ActionType.CHUA_LAM_GI)
				{
					_btnTo.gameObject.SetActive(true);
				}
				_btnUpBo.gameObject.SetActive(true);
				Commons.Vibrate();
			}
		}

		/// <summary>
		/// Copied from every THEO, UP_BO and GAME_STATE message. When false, the THEO button and
		/// action labels switch between "NHƯỜNG TỐ" and "SO BÀI".
		/// </summary>
		public bool playerTo;
		private void PlayerTheo(SFSObject pars)
		{
			var curNoPlayer = pars.GetInt("noPlayer");
			var index = GetPlayerIndex(curNoPlayer);
			TotalCash = pars.GetDouble("totalCash");
			FollowCash = pars.GetDouble("followCash");
			_players[index].UserCash = pars.GetDouble("userCash");
			var betCash = pars.GetDouble("betCash");
			_players[index].totalBet = pars.GetDouble("totalBet");
			_players[index].actionType = ActionType.THEO;
			playerTo = pars.GetBool("playerTo");
			if (playerTo)
			{
				// An amount is appended only when this action actually moved money (betCash > 0).
				_players[index].Action = Constants.TEN_ACTION[(int)_players[index].actionType] + (betCash > 0 ? " " + Commons.GetFriendlyNumber(_players[index].totalBet - GameCash) : string.Empty);
			}
			else
			{
				// Looks at the next seat, wrapping to 0 past the array end or at an unused seat.
				// Example: index 3 of four seats becomes 0. If that seat has not acted, the label
				// is "NHƯỜNG TỐ", otherwise "SO BÀI".
				var nextPlayerIndex = index + 1;
				if (nextPlayerIndex >= _players.Length || _players[nextPlayerIndex].NoPlayer <= 0)
				{
					nextPlayerIndex = 0;
				}
				var nextAction = _players[nextPlayerIndex].actionType;
				if (nextAction == ActionType.CHUA_LAM_GI)
				{
					_players[index].Action = "NHƯỜNG TỐ";
				}
				else
				{
					_players[index].Action = "SO BÀI";
				}
			}
			_players[index].progressTimer.fillAmount = 0;
			_curNoPlayer = pars.GetInt("curNoPlayer");
			_timeRemain = pars.GetFloat("timeRemain");
			if (_noPlayer == _curNoPlayer)
			{
				if (!playerTo)
				{
					if (_players[0].actionType == ActionType.CHUA_LAM_GI && _players[1].actionType == ActionType.CHUA_LAM_GI)
					{
						_btnTheo.GetComponentInChildren<Text>().text = "NHƯỜNG TỐ";
					}
					else
					{
						_btnTheo.GetComponentInChildren<Text>().text = "SO BÀI";
					}
				}
				else
				{
					_btnTheo.GetComponentInChildren<Text>().text = "THEO";
				}
				_btnTheo.gameObject.SetActive(true);
				if (_players[0].actionType == ActionType.CHUA_LAM_GI)
				{
					_btnTo.gameObject.SetActive(true);
				}
				_btnUpBo.gameObject.SetActive(true);
				Commons.Vibrate();
			}
		}

		private void PlayerUpBo(SFSObject pars)
		{
			var curNoPlayer = pars.GetInt("noPlayer");
			FollowCash = pars.GetDouble("followCash");
			var index = GetPlayerIndex(curNoPlayer);
			_players[index].actionType = ActionType.UP_BO;
			// A seat marked isUpBo stays marked until its extra info is reset; only follow cash is
			// updated here, not the pot.
			_players[index].isUpBo = true;
			_players[index].Action = Constants.TEN_ACTION[(int)_players[index].actionType];
			_players[index].progressTimer.fillAmount = 0;
			_curNoPlayer = pars.GetInt("curNoPlayer");
			_timeRemain = pars.GetFloat("timeRemain");
			playerTo = pars.GetBool("playerTo");
			if (_noPlayer == _curNoPlayer)
			{
				if (!playerTo)
				{
					if (_players[0].actionType == ActionType.CHUA_LAM_GI && _players[1].actionType == ActionType.CHUA_LAM_GI)
					{
						_btnTheo.GetComponentInChildren<Text>().text = "NHƯỜNG TỐ";
					}
					else
					{
						_btnTheo.GetComponentInChildren<Text>().text = "SO BÀI";
					}
				}
				else
				{
					_btnTheo.GetComponentInChildren<Text>().text = "THEO";
				}
				_btnTheo.gameObject.SetActive(true);
				if (_players[0].actionType == ActionType.CHUA_LAM_GI)
				{
					_btnTo.gameObject.SetActive(true);
				}
				_btnUpBo.gameObject.SetActive(true);
				Commons.Vibrate();
			}
			else
			{
				// When the turn has passed elsewhere, any local action buttons still showing are
				// hidden.
				if (_btnTo.gameObject.activeSelf)
				{
					_btnTo.gameObject.SetActive(false);
				}
				if (_btnTheo.gameObject.activeSelf)
				{
					_btnTheo.gameObject.SetActive(false);
				}
				if (_btnUpBo.gameObject.activeSelf)
				{
					_btnUpBo.gameObject.SetActive(false);
				}
			}
		}

		private void PlayerChangeCash(SFSObject pars)
		{
			var curNoPlayer = pars.GetInt("noPlayer");
			var index = GetPlayerIndex(curNoPlayer);
			var cashAffect = pars.GetDouble("userCashAffect");
			_players[index].UserCash = pars.GetDouble("userCash");
			var messageAffect = pars.GetUtfString("userMessageAffect");
			// The server's message and cash change are shown on that seat, and the amount's sign
			// picks the effect and sound.
			ShowCashAffect(index, messageAffect, cashAffect);
		}

		public void FlipCard(int number)
		{
			// Values 1 to 3 flip that single local card, using 1-based numbering. 99 flips all
			// three and hides the flip-all button; DelayflipCard uses this path.
			if (number != 99)
			{
				_players[0].cardsArray[number - 1].Flip();
				DisActiveFlipCardButton();
			}
			else
			{
				for (var i = 0; i < 3; i++)
				{
					_players[0].cardsArray[i].Flip();
				}
				_btnLat3La.gameObject.SetActive(false);
			}
		}

		public void DisActiveFlipCardButton()
		{
			var allFlipped = true;
			// The flip-all button is hidden only once all three local cards are face up.
			if (!_players[0].cardsArray[0]._isFlip || !_players[0].cardsArray[1]._isFlip || !_players[0].cardsArray[2]._isFlip)
			{
				allFlipped = false;
			}
			if (allFlipped)
			{
				_btnLat3La.gameObject.SetActive(false);
			}
		}

		private IEnumerator ForceLeaveRoom()
		{
			_btnReady.gameObject.SetActive(false);
			// Waits three seconds, then removes listeners and loads the lobby; the ready button is
			// hidden first so it cannot be used during the wait.
			yield return new WaitForSeconds(3f);
			reset();
			AutoFade.LoadLevel("Syrevia Lobby");
		}

		public void PlayerLeaveRoom()
		{
			if (_gameState == GameState.DANG_CHOI)
			{
				// A seated player in a running round is not removed at once. The dialog toggles
				// regLeave through RegLeaveOk_OnClick, and the actual exit happens at the next
				// waiting command.
				if (_players[0].NoPlayer <= _totalPlayer)
				{
					var msg = "Bạn đăng ký rời bàn khi hết ván?";
					if (regLeave)
					{
						msg = "Bạn hủy đăng ký rời bàn?";
					}
					modalPanel.Show(msg, string.Empty, false, "Đúng vậy", "Để nghĩ lại",
						RegLeaveOk_OnClick, RegLeaveCancel_OnClick);
					return;
				}
			}
			// Listeners are removed before the leave request, so the local exit event does not
			// also reach OnUserExitRoom and start ForceLeaveRoom.
			reset();
			sfs.Send(new LeaveRoomRequest());
			AutoFade.LoadLevel("Syrevia Lobby");
		}

		public void DisActiveButton()
		{
			_btnTheo.gameObject.SetActive(false);
			_btnTo.gameObject.SetActive(false);
			_btnUpBo.gameObject.SetActive(false);
			_btnLat3La.gameObject.SetActive(false);
		}

		private void GameWaitPlayer()
		{
			// A registered leave turns this waiting command into a room exit. PlayerLeaveRoom
			// leaves immediately whenever the state is not DANG_CHOI.
			if (regLeave)
			{
				PlayerLeaveRoom();
				return;
			}
			_gameState = GameState.CHO_THEM_NGUOI;
			for (int i = 1; i < _players.Length; i++)
			{
				if (_players[i].IsActive())
				{
					_players[i].Leave();
				}
			}
			_btnReady.gameObject.SetActive(false);
			_players[0].ClearGameInfo();
			ClearBoard();
			// WaitPlayer keeps animating the waiting text for as long as _gameState stays
			// CHO_THEM_NGUOI.
			StartCoroutine(WaitPlayer());
		}


		private void GameWaiting(SFSObject pars)
		{
			if (regLeave)
			{
				PlayerLeaveRoom();
				return;
			}
			_gameState = GameState.CHO_CHOI;
			gameInfoTable.SetActive(false);
			_noPlayer = pars.GetInt("noPlayer");
			var noPlayerList = pars.GetSFSArray("noPlayerList");
			// Before the next round nobody is in play: every listed user counts as a waiter, and
			// seat positions wrap around that count.
			_totalPlayer = 0;
			_totalWaiter = noPlayerList.Count;
			for (int i = 0; i < noPlayerList.Count; i++)
			{
				ISFSObject pl = noPlayerList.GetSFSObject(i);
				int curNoPlayer = pl.GetInt("noPlayer");
				int index = SetPlayerIndex(curNoPlayer, _totalWaiter);
				_players[index].SetActive(true);
				_players[index].SetPlayerInfo(
					pl.GetUtfString("userID"),
					pl.GetUtfString("userName"),
					pl.GetUtfString("displayName"),
					pl.GetDouble("userCash"),
					pl.GetUtfString("userAvatar"),
					pl.GetInt("sex"),
					pl.GetInt("vipID"),
					pl.GetDouble("star"),
					false
				);
				// Only the seat number is set here; cards and bets are left as they were, unlike
				// in GameStart.
				_players[index].NoPlayer = curNoPlayer;
			}
			for (int i = noPlayerList.Count; i < _players.Length; i++)
			{
				if (_players[i].IsActive())
				{
					_players[i].Leave();
				}
			}
			_btnReady.gameObject.SetActive(true);
			_btnReady.GetComponentInChildren<Text>().text = "SẴN SÀNG";
		}

		private void GameStart(SFSObject pars)
		{
			gameInfoTable.SetActive(true);
			_gameState = GameState.DANG_CHOI;
			_noPlayer = pars.GetInt("noPlayer");
			_totalPlayer = pars.GetInt("totalPlayer");
			// All seated users join the round, so the waiter count is reset and positions wrap
			// around totalPlayer.
			_totalWaiter = 0;
			TotalCash = pars.GetDouble("totalCash");
			FollowCash = pars.GetDouble("followCash");
			ISFSArray noPlayerList = pars.GetSFSArray("noPlayerList");
			for (int i = 0; i < noPlayerList.Count; i++)
			{
				ISFSObject pl = noPlayerList.GetSFSObject(i);
				int curNoPlayer = pl.GetInt("noPlayer");
				int index = SetPlayerIndex(curNoPlayer, _totalPlayer);
				_players[index].SetActive(true);
				_players[index].SetPlayerInfo(
					pl.GetUtfString("userID"),
					pl.GetUtfString("userName"),
					pl.GetUtfString("displayName"),
					pl.GetDouble("userCash"),
					pl.GetUtfString("userAvatar"),
					pl.GetInt("sex"),
					pl.GetInt("vipID"),
					pl.GetDouble("star"),
					true
				);
				// Every seat starts with three face-down placeholder cards (0) and a bet equal to
				// the table stake, then the cards are animated onto the table.
				_players[index].SetPlayerExtraInfo(curNoPlayer, new List<int> { 0, 0, 0 }, GameCash, ActionType.CHUA_LAM_GI);
				Debug.Log(pl.GetUtfString("userAvatar") + " - " + _players[index].UserAvatar);
				_players[index].cardsArray[0].MoveCard();
				_players[index].cardsArray[1].MoveCard();
				_players[index].cardsArray[2].MoveCard();
			}
			for (int i = noPlayerList.Count; i < _players.Length; i++)
			{
				_players[i].Leave();
			}
			// Real card values are filled in only for the local seat; other seats keep
			// placeholders until GameFinished reveals them.
			var cardList = pars.GetIntArray("cardInHand").ToList();
			for (int i = 0; i < cardList.Count; i++)
			{
				_players[0].cardsArray[i].cardNumber = cardList[i];
			}
			_curNoPlayer = pars.GetInt("curNoPlayer");
			_timeRemain = pars.GetFloat("timeRemain");
			_btnReady.gameObject.SetActive(false);
			Invoke("DelayflipCard", 1);
			// The local user acting first gets the TO, THEO and UP_BO buttons, with THEO labelled
			// "NHƯỜNG TỐ".
			if (_curNoPlayer == _noPlayer)
			{
				_btnTheo.GetComponentInChildren<Text>().text = "NHƯỜNG TỐ";
				_btnTo.gameObject.SetActive(true);
				_btnTheo.gameObject.SetActive(true);
				_btnUpBo.gameObject.SetActive(true);
				Commons.Vibrate();
			}
		}

		/// <summary>
		/// Called by name through Invoke, so renaming it would silently stop the delayed flip.
		/// </summary>
		void DelayflipCard()
		{
			FlipCard(99);
		}
		private void GameFinished(SFSObject pars)
		{
			if (_players[0].IsReady)
			{
				// Counts finished rounds per zone in GameUserData, only when the local seat was
				// ready.
				GameUserData.SetInt(sfs.CurrentZone, GameUserData.GetInt(sfs.CurrentZone, 0) + 1);
			}

			_gameState = GameState.KET_THUC;
			var userAffect = pars.GetSFSArray("userAffect");
			for (int i = 0; i < userAffect.Count; i++)
			{
				ISFSObject obj = userAffect.GetSFSObject(i);
				int curNoPlayer = obj.GetInt("noPlayer");
				var index = GetPlayerIndex(curNoPlayer);
				// Only entries carrying cardInHand are revealed and scored; the others just get
				// their cash update.
				if (obj.ContainsKey("cardInHand"))
				{
					var cardList = obj.GetIntArray("cardInHand").ToList();
					for (int j = 0; j < cardList.Count; j++)
					{
						_players[index].cardsArray[j].cardNumber = cardList[j];
						_players[index].cardsArray[j].Flip();
					}
					_players[index].Action = string.Empty;
					_players[index].ShowScore(cardList);
				}
				_players[index].UserCash = obj.GetDouble("userCash");
				var messageAffect = obj.GetUtfString("userMessageAffect");
				var cashAffect = obj.GetDouble("userCashAffect");
				ShowCashAffect(index, messageAffect, cashAffect);
			}
			DisActiveButton();
			// Marks the board as still showing the finished round.
			_isBoardClear = false;
		}

		private void OnlineGiftStart(SFSObject pars)
		{
			var giftInfo = pars.GetSFSObject("onlineGiftInfo");
			onlineGift.Init(giftInfo);
		}

		public void ClearBoard()
		{
			_btnLat3La.gameObject.SetActive(false);
			DisActiveButton();
			gameInfoTable.SetActive(false);
			for (int i = 0; i < _players.Length; i++)
			{
				if (_players[i].IsActive())
				{
					// Active seats keep their seat number but lose cards, have their bet set to -1
					// and their action reset to CHUA_LAM_GI.
					_players[i].SetPlayerExtraInfo(_players[i].NoPlayer, new List<int>(), -1, ActionType.CHUA_LAM_GI);
				}
			}
		}

		private void Bet_OnClick()
		{
			// Buttons are hidden before sending so the same turn cannot be sent twice from this
			// client.
			DisActiveButton();

			// Choi toi ben
			if (betPanel.SelectedIndex == betPanel.MaxIndex)
			{
				ISFSObject request = SFSObject.NewInstance();
				sfs.Send(new ExtensionRequest("CHOI_TOI_BEN", request, sfs.LastJoinedRoom));
			}
			else
			{
				ISFSObject request = SFSObject.NewInstance();
				request.PutInt("betRateIndex", betPanel.SelectedIndex);
				sfs.Send(new ExtensionRequest("PLAYER_TO", request, sfs.LastJoinedRoom));
			}

		}

		public void ActiveBetButton()
		{
			var userCash = _players[0].UserCash;
			var betAmounts = new List<double>();
			for (var i = 0; i < Constants.BET_BUTTON_RATE.Length; i++)
			{
				// Rates are taken in order until one is no longer strictly affordable together
				// with the follow amount. Example: GameCash 100, FollowCash 50, cash 300: rate 2
				// gives 250 < 300 and adds 200, while rate 3 gives 350 and stops the list.
				if (FollowCash + GameCash * Constants.BET_BUTTON_RATE[i] < userCash)
				{
					betAmounts.Add(GameCash * Constants.BET_BUTTON_RATE[i]);
				}
				else
				{
					break;
				}
			}
			// The last option is always the whole remaining cash after following, 250 in the
			// example above.
			betAmounts.Add(userCash - FollowCash);
			betPanel.Show(betAmounts, Bet_OnClick);
		}

		private int SetPlayerIndex(int curNoPlayer, int totalPlayer)
		{
			// Offset of a seat number from the local one, wrapped into 0 to totalPlayer - 1.
			// Example: local 3, total 4, seat 1 gives -2 + 4 = 2. Only offsets down to
			// -totalPlayer are fully wrapped.
			int index = curNoPlayer - _noPlayer;
			if (index < 0)
			{
				index += totalPlayer;
			}
			return index;
		}

		//get player ui
		public int GetPlayerIndex(int curNoPlayer)
		{
			// Returns the first seat whose NoPlayer matches, or -1. Several callers index _players
			// with the result directly.
			for (var i = 0; i < _players.Length; i++)
			{
				if (_players[i].NoPlayer == curNoPlayer) return i;
			}
			return -1;
		}

		public int GetPlayerIndex(string userName)
		{
			// Match by user name, or -1. Cleared seats are matched by whatever name they still
			// hold.
			for (var i = 0; i < _players.Length; i++)
			{
				if (_players[i].UserName == userName) return i;
			}
			return -1;
		}

		private void ShowCashAffect(int playerIndex, string messageAffect, double cashAffect)
		{
			// A positive amount shows WIN after the round has finished, and EARN_CASH at any other
			// time. Otherwise the local seat shows LOSE and others show NOTHING. An empty message
			// skips the text effect, but the sound for seat 0 and the cash animation still play.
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
			_players[playerIndex].ShowCashAffect(cashAffect);
		}

		private IEnumerator PlayerEarnExp(SFSObject pars)
		{
			var exp = pars.GetDouble("expEarn");
			// A gain of zero or less shows nothing, including any level-up in the same message.
			if (exp <= 0)
			{
				yield break;
			}
			yield return new WaitForSeconds(1);
			var expText = (GameObject) Instantiate(Resources.Load("Prefaps/GameEffect/GameExp"));
			expText.GetComponent<Text>().text = string.Format("+{0:N0} exp", exp);
			expText.transform.position = Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>());
			var messageManager = GameObject.FindGameObjectWithTag("MessageManager");
			expText.transform.SetParent(messageManager.transform);
			// After being parented to the message manager, the text is raised 10 units and floats
			// a further 40 over two seconds.
			expText.transform.localPosition = new Vector3(expText.transform.localPosition.x, expText.transform.localPosition.y + 10);
			var curPos = expText.transform.localPosition;
			var newPos = new Vector3(curPos.x, expText.transform.localPosition.y + 40);
			expText.transform.localScale = new Vector3(1, 1, 1);
			StartCoroutine(Commons.MoveObjectToLocalPos(expText, newPos, new Vector3(1, 1), 2f, true, true));
			var isLevelUp = pars.GetBool("isLevelUp");
			if (!isLevelUp)
			{
				yield break;
			}
			// The level-up text appears one second after the exp text; 1.5 seconds later the cash
			// reward is shown on the local seat and its cash is updated.
			yield return new WaitForSeconds(1f);
			StartCoroutine(Commons.TextFallDown("LEVEL UP", Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>()), new Vector3(1.5f, 1.5f)));
			yield return new WaitForSeconds(1.5f);
			ShowCashAffect(0, string.Empty, pars.GetDouble("userCashAffect"));
			_players[0].UserCash = pars.GetDouble("userCash");
		}

		private IEnumerator WaitPlayer()
		{
			var dot = 0;
			float elapsed = 0, lastDot = -1;
			var str = "Chờ thêm người để chơi";
			while (_gameState == GameState.CHO_THEM_NGUOI)
			{
				elapsed += Time.deltaTime;
				// A dot is added every 0.2 s, and the text resets after three dots. lastDot starts
				// at -1, so the first several frames all advance.
				if (lastDot + 0.2f < elapsed)
				{
					lastDot += 0.2f;
					dot++;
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
						str += ".";
					}
					_txtWaitPlayer.text = str;
				}
				yield return null;
			}
			// The loop ends as soon as another command changes the state, and the label is emptied
			// then.
			_txtWaitPlayer.text = string.Empty;
			yield break;
		}

		public void ShowModal(string msg)
		{
			modalPanel.Show(msg, string.Empty, false, "OK", null);
		}


		//Chat handler
		private void PublicMessage(string msg)
		{
			var pos = new Vector3(0, 4);
			StartCoroutine(Commons.ShowMessage(msg, pos));
		}
		private void RegLeaveOk_OnClick()
		{
			// Each confirmation toggles the registration, so the same dialog both registers and
			// cancels a leave, and the message reports which one happened.
			regLeave = !regLeave;
			var msg = "Đăng ký rời bàn thành công";
			if (!regLeave)
			{
				msg = "Hủy đăng ký rời bàn thành công";
			}
			PublicMessage(msg);
		}
		private void RegLeaveCancel_OnClick()
		{
		}
	}
}
