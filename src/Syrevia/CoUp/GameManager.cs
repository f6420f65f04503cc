/*
 * Runs one client's view of a two-seat board game room over a SmartFox connection. Awake registers
 * the server event handlers, sends PLAYER_ENTER_ROOM, and then waits for a GAME_STATE snapshot,
 * which LoadCurrentGame uses to rebuild the seats, the board and the clocks. Every other extension
 * response goes into a queue that DoQueueCommand works through one at a time, and only after a
 * snapshot has loaded, so moves, starts and finishes are applied in arrival order to a known
 * state. Seat 0 is the local player's side, or red for a spectator, and seat 1 is the other side.
 * The shared board state, meaning the sides, the pieces and whose turn it is, lives in the static
 * BanCo. Update runs the current side's turn clock down and sends a resign request when the local
 * side's clock reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Linq;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Scripts.Network;
using Syrevia.Utility;

namespace Syrevia.CoUp
{
	/// <summary>
	/// A Unity component for the game scene. Its public fields are serialized references to the
	/// scene's board, buttons, texts and seat objects.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Both transforms go to BanCo.Init, and ScaleBoard gives them the same scale factor, so
		/// the two layers stay aligned.
		/// </summary>
		public GameObject _board, _boardCanMove;
		public GameObject _btnReady;
		public Button _btnXinHoa, _btnXinThua;
		public Text _txtWaitPlayer;
		public Text _txtTableName;

		public Animator _animator;
		public GameObject _playerChatAnim;

		public OnlineGift onlineGift;

		public GameObject DisableOnReview;

		/// <summary>
		/// The code assumes exactly two seats. Many places index 0 and 1 directly, and 1 - index is
		/// used to reach the other seat.
		/// </summary>
		public Player[] _players; // 0 - User, 1 - Opp0
		/// <summary>
		/// Gates Update, the KeepConnection loop and the WaitPlayer loop. The snapshot sets it, and
		/// so do the GAME_WAITING, GAME_START, GAME_FINISH and GAME_WAIT_PLAYER handlers.
		/// </summary>
		public GameState _gameState;
		/// <summary>
		/// Read from each snapshot and passed to SetPlayerExtraInfo. GameWaiting reuses the value
		/// from the last snapshot.
		/// </summary>
		public float _timeWaiting;
		public bool _isBoardClear;
		/// <summary>
		/// Toggled by RegLeaveOk_OnClick. While it is true, the next GameWaitPlayer or GameWaiting
		/// leaves the room instead of setting up a new round.
		/// </summary>
		bool regLeave = false;

		// smartfox
		SmartFox sfs;
		/// <summary>
		/// Read once in Awake from a room variable and copied into every seat.
		/// </summary>
		string currencyCode;

		/// <summary>
		/// False while a snapshot is being applied. DoQueueCommand holds queued commands back until
		/// it is true, so none of them run against a table that has not loaded.
		/// </summary>
		bool isLoadGameDone = false;

		/// <summary>
		/// The command coroutine started last. The queue waits for it to finish before starting the
		/// next one.
		/// </summary>
		private Coroutine eventProcess = null;
		/// <summary>
		/// A first-in, first-out list of commands, filled by ResponseReceived and emptied only by
		/// DoQueueCommand.
		/// </summary>
		private List<QueueEvent> eventList;

		public ModalPanel modalPanel;

		/// <summary>
		/// Without a live connection, Awake loads the Login scene and returns before registering
		/// anything. Otherwise the listeners and the queue coroutine are in place before
		/// PLAYER_ENTER_ROOM goes out, so the reply is caught.
		/// </summary>
		void Awake()
		{
			// Keeps Update and FixedUpdate running while the app is unfocused, so events keep
			// being pumped and the clocks keep running.
			Application.runInBackground = true;
			isLoadGameDone = false;
			Waiting.Start();
			if (ConnectionManager.IsInitialized)
            {
				sfs = ConnectionManager.Connection;
			}
            else
            {
				AutoFade.LoadLevel("Login");
				return;
            }

			// declaring event listeners:
			sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			sfs.AddEventListener(SFSEvent.CONNECTION_RESUME, OnConnectionResume);
			sfs.AddEventListener(SFSEvent.CONNECTION_RETRY, OnConnectionRetry);
			sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
			sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
			sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

			eventList = new List<QueueEvent>();
			StartCoroutine(DoQueueCommand());

			// The joined room has to carry a currencyCode variable. If GetVariable finds none, the
			// cast yields null and this line throws.
			currencyCode = ((UserVariable) sfs.LastJoinedRoom.GetVariable("currencyCode")).GetStringValue();
			for (int i = 0; i < _players.Length; i++)
			{
				_players[i].CurrencyCode = currencyCode;
			}

			modalPanel = ModalPanel.Instance();
			modalPanel.Opacity = 0.2f;
			modalPanel.isCanvasOverlay = true;
			GetUserInfoInGame getUserInfoInGame = GameObject.FindGameObjectWithTag("UserInfoInGame").GetComponent<GetUserInfoInGame>();
			getUserInfoInGame.GameName = Config.SFS_ZONE_CO_UP;
			
			// Runs as a coroutine so the scaling happens at the end of the frame, once the layout
			// sizes are known.
			StartCoroutine(ScaleBoard());

			// The board is initialised before the enter request is sent, so the GAME_STATE reply
			// finds it ready.
			BanCo.Init(_board.transform, _boardCanMove.transform);

			PlayerEnterRoom();

			if (!GameUserData.IsAppReviewFinished())
            {
				DisableOnReview.gameObject.SetActive(false);
            }
			HUDCanvas.Hide();
		}

		/// <summary>
		/// Runs the clocks only while a game is in play. Trace: a TimeTurn of 0.01 with a frame
		/// time of 0.02 becomes -0.01, and the next frame clamps it to 0. On the local side's turn
		/// it is then set to -1 and a resign request is sent. On the other side's turn it is
		/// decremented again, so it swings between 0 and slightly below 0 until the server's next
		/// move arrives.
		/// </summary>
		void Update()
		{
			if (_gameState != GameState.DANG_CHOI)
				return;

			int index = GetPlayerIndex(BanCo.curPhe);
			// -1 is compared exactly, so a clock stops only when it is set to exactly -1.
			// PlayerMove does this for the side that has just moved.
			if (_players[index].TimeTurn == -1) //ko dem nua"
				return;


			if (_players[index].TimeTurn <= 0 && _players[index].TimeTurn > -1)
            {
				_players[index].TimeTurn = 0;
			}

			if (BanCo.curPhe == BanCo.playPhe && _players[index].TimeTurn == 0)
			{
				// Setting -1 before sending means the resign request fires once rather than on
				// every frame.
				_players[index].TimeTurn = -1;
				PlayerChiuThua();
			}
			else
			{
				_players[index].TimeTurn -= Time.deltaTime;
				_players[index].TimePlay -= Time.deltaTime;
			}
		}

		void FixedUpdate()
		{
			// The handlers registered in Awake are invoked from this ProcessEvents call on Unity's
			// main thread, so they can safely touch scene objects.
			if (sfs != null)
				sfs.ProcessEvents();
		}

		/// <summary>
		/// Stops the waiting indicator for every response, including failed ones.
		/// </summary>
		private void ResponseReceived(BaseEvent evt)
		{
			Waiting.Stop();
			string cmd = (string)evt.Params["cmd"];
			SFSObject pars = (SFSObject)evt.Params["params"];
			// Every response must carry a status flag. A false status drops the response and shows
			// nothing.
			bool isSuccess = pars.GetBool("status");

			if (!isSuccess)
            {
				return;
            }
			// SYREVIA_MESSAGE and GAME_STATE bypass the queue: GAME_STATE is what unblocks the
			// queue, so queuing it would stall every command behind it.
			if (cmd == "SYREVIA_MESSAGE")
			{
				string title = pars.GetUtfString("title");
				string message = pars.GetUtfString("message");
				modalPanel.Show(message, title, false, "Đóng", null);
			} else if (cmd == "GAME_STATE")
            {
				LoadCurrentGame(pars);
			}
            else
            {
				// Goes onto the queue together with its parameters, in arrival order.
				eventList.Add(new QueueEvent(cmd, pars));
			}
		}

		private void OnConnectionLost(BaseEvent evt)
		{
			// Listeners are removed before the scene changes, so no SmartFox event reaches this
			// object afterwards.
			reset();
			SceneManager.LoadScene("Login");
		}

		/// <summary>
		/// Asks for a fresh GAME_STATE. LoadCurrentGame then rebuilds the board and clocks, and the
		/// reply also stops the indicator started in OnConnectionRetry.
		/// </summary>
		private void OnConnectionResume(BaseEvent evt)
		{
			sfs.Send(new ExtensionRequest("GAME_STATE", new SFSObject(), sfs.LastJoinedRoom));
		}

		private void OnConnectionRetry(BaseEvent evt)
        {
			Waiting.Start();
		}

		// Public message from a User
		private void OnPublicMessage(BaseEvent evt)
		{
			// The data parameter has to be present, because its isIcon flag is read
			// unconditionally.
			User sender = (User) evt.Params["sender"];
			String message = (String) evt.Params["message"];
			ISFSObject data = (ISFSObject) evt.Params["data"];
			bool isIcon = data.GetBool("isIcon");

			int playerIndex = GetPlayerIndex(sender.Name);
			// A sender who holds no seat, such as a spectator, is shown as a general room message.
			if (playerIndex < 0)
            {
				PublicMessage(message);
				return;
			}

			if (isIcon)
			{
				// The children of _playerChatAnim are addressed by seat index, so their order has
				// to match the seats. For an icon, the message text itself is used as the Animator
				// trigger name.
				_playerChatAnim.transform.GetChild(playerIndex).position = Commons.CenterPosOfRectTransform(_players[playerIndex].imgAvatar.GetComponent<RectTransform>());
				_playerChatAnim.transform.GetChild(playerIndex).GetComponent<Animator>().SetTrigger(message);

			}
			else
            {
				StartCoroutine(Commons.ShowChat(message, _players[playerIndex].gameObject, 2f));
			}
		}

		/// <summary>
		/// Fills seat 1 only when the local user is in seat 0 and seat 1 is empty. The newcomer
		/// gets side KHONG_CO and zero waiting time until GAME_WAITING or GAME_STATE supplies real
		/// values. A spectator's view ignores the event.
		/// </summary>
		private void OnUserEnterRoom(BaseEvent evt)
		{
			if (_players[0].UserName == sfs.MySelf.Name && !_players[1].IsActive())
			{
				User enterUser = (User)evt.Params["user"];
				_players[1].SetActive(true);
				_players[1].SetPlayerInfo(enterUser, false);
				_players[1].SetPlayerExtraInfo(ePhe.KHONG_CO, 0);
			}
		}

		private void OnUserExitRoom(BaseEvent evt)
		{
			User exitUser = (User)evt.Params["user"];
			// This is a reference comparison with the local user. When the local user is the one
			// removed, it is treated as a forced exit.
			if (exitUser != sfs.MySelf)
			{
				// While a game is in play, the seats are kept so the board and clocks stay intact.
				if (_gameState != GameState.DANG_CHOI)
				{
					if (_players[0].UserName == exitUser.Name)
					{
						_players[0].Leave();
					}
					else if (_players[1].UserName == exitUser.Name)
					{
						_players[1].Leave();
					}
				}
			}
			else //force exit
			{
				StartCoroutine(ForceLeaveRoom());
			}
		}

		void reset()
		{
			sfs.RemoveAllEventListeners();
		}

		/// <summary>
		/// Runs for as long as this object exists. On each frame where the queue has items and a
		/// snapshot has loaded, it waits for the previous command, starts the next, and removes it
		/// from the front.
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
					eventProcess = StartCoroutine(DoCommand(eventList[0].Command, eventList[0].Params));
					eventList.RemoveAt(0);
				}
				yield return null;
			}
		}

		/// <summary>
		/// Unknown commands are ignored. Every handler except PLAYER_EARN_EXP runs synchronously,
		/// and that one starts its own coroutine, so its delays do not hold up the queue. The
		/// single yield makes each command take at least one frame.
		/// </summary>
		IEnumerator DoCommand(string cmd, SFSObject pars)
		{
			switch (cmd)
			{
				case "PLAYER_MOVE":
					PlayerMove(pars);
					break;

				case "PLAYER_XIN_HOA":
					PlayerXinHoa();
					break;

				case "PLAYER_TU_CHOI_HOA":
					PlayerTuChoiHoa();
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

		void PlayerEnterRoom() //send
		{
			sfs.Send(new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom));
		}

		/// <summary>
		/// Rebuilds the whole table from a server snapshot. It clears isLoadGameDone first to pause
		/// the queue and sets it again at the end. If a read in between throws, the flag stays
		/// false and queued commands wait for a later snapshot.
		/// </summary>
		void LoadCurrentGame(SFSObject pars)
		{
			isLoadGameDone = false;

			// Tin info ban
			bool isNhanh = ((UserVariable)sfs.LastJoinedRoom.GetVariable("Nhanh")).GetBoolValue();
			if (isNhanh)
            {
				// N0 groups the stake using the current culture's separator. For example, room 12
				// with gameCash 5000 reads "B12 … cược 5,000" under a comma-grouping culture.
				_txtTableName.text = string.Format("Cờ úp - B{0} - Nhanh - cược {1:N0}", sfs.LastJoinedRoom.Id, pars.GetDouble("gameCash"));
            }
            else
            {
				_txtTableName.text = string.Format("Cờ úp - B{0} - Chậm - cược {1:N0}", sfs.LastJoinedRoom.Id, pars.GetDouble("gameCash"));
			}

			_timeWaiting = pars.GetFloat("timeWaiting");
			_gameState = (GameState)pars.GetInt("gameState");

			ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
			chatManager.SetQuickChatList(pars.GetUtfStringArray("quickChatList").ToList());

			QuickSMS.number = pars.GetUtfString("smsNumber");
			QuickSMS.content = pars.GetUtfString("smsContent");

			// playPhe has to be set before the seat loop, because SetPlayerIndex and
			// GetPlayerIndex map sides to seats through it.
			BanCo.playPhe = (ePhe)pars.GetInt("phe");
			BanCo.curPhe = (ePhe)pars.GetInt("curPhe");
			//player info
			ISFSArray playersInGame = pars.GetSFSArray("playerInGame");
			for (int i = 0; i < playersInGame.Count; i++)
			{
				ISFSObject playerInfo = playersInGame.GetSFSObject(i);

				ePhe playerPhe = (ePhe)playerInfo.GetInt("phe");
				int playerIndex = SetPlayerIndex(playerPhe);
				_players[playerIndex].SetActive(true);
				_players[playerIndex].SetPlayerInfo(
					playerInfo.GetUtfString("userID"),
					playerInfo.GetUtfString("userName"),
					playerInfo.GetUtfString("displayName"),
					playerInfo.GetDouble("userCash"),
					playerInfo.GetUtfString("userAvatar"),
					playerInfo.GetInt("sex"),
					playerInfo.GetInt("vipID"),
					playerInfo.GetDouble("star"),
					playerInfo.GetBool("isReady")
					);
				_players[playerIndex].SetPlayerExtraInfo(playerPhe, _timeWaiting);
			}

			if (_gameState == GameState.DANG_CHOI)
			{
				// A snapshot after a resumed connection replaces the board, trays and clocks held.
				BanCo.ResetBanCo();
				_players[0].ClearGameInfo();
				_players[1].ClearGameInfo();

				// The seat whose side is DEN gets timeRemainDen and the other seat gets
				// timeRemainDo. A local black player therefore holds the black clock in seat 0.
				if (_players[0].Phe == ePhe.DEN) //few CASE
				{
					_players[1].TimePlay = pars.GetFloat("timeRemainDo");
					_players[0].TimePlay = pars.GetFloat("timeRemainDen");
				}
				else
				{
					_players[0].TimePlay = pars.GetFloat("timeRemainDo");
					_players[1].TimePlay = pars.GetFloat("timeRemainDen");
				}
				//ban co
				ISFSArray banCo = pars.GetSFSArray("banCo");
				// SetQuanCo mirrors the coordinates for a black player, so the server's
				// coordinates are passed through unchanged here.
				for (int i = 0; i < banCo.Count; i++)
				{
					ISFSObject quanCoInfo = banCo.GetSFSObject(i);

					ePhe phe = (ePhe)quanCoInfo.GetInt("phe");
					eQuanCo ten = (eQuanCo)quanCoInfo.GetInt("quanCo");
					int thuTu = quanCoInfo.GetInt("thuTu");
					int hang = quanCoInfo.GetInt("hang");
					int cot = quanCoInfo.GetInt("cot");
					bool isUp = quanCoInfo.GetBool("isUp");

					//init if need
					SetQuanCo(phe, ten, cot, hang, thuTu, isUp);
				}
				//player quanbian
				ISFSArray quanBiAnList = pars.GetSFSArray("quanBiAnList");
				for (int j = 0; j < quanBiAnList.Count; j++)
				{
					ISFSObject quanBiAn = quanBiAnList.GetSFSObject(j);

					ePhe phe = (ePhe)quanBiAn.GetInt("phe");
					eQuanCo ten = (eQuanCo)quanBiAn.GetInt("quanCo");
					bool isUp = quanBiAn.GetBool("isUp");

					// A piece of side phe was taken by the other seat. Trace: for a local red
					// player, a lost black piece gives GetPlayerIndex(DEN) = 1, so the captor is
					// seat 0.
					int captorIndex = 1 - GetPlayerIndex(phe);

                    // A captured piece still marked isUp is recorded as KHONG_CO, without its
                    // identity. The real piece is kept only when seat 0 made the capture and the
                    // local user is playing, so a spectator never gets it.
                    if (isUp && (captorIndex != 0 || BanCo.playPhe == ePhe.XEM))
                    {
						_players[captorIndex].AddQuanAn(eQuanCo.KHONG_CO, isUp);
					}
					else
					{
						_players[captorIndex].AddQuanAn(ten, isUp);
					}
				}
				//player
				int playerIndex = GetPlayerIndex(BanCo.curPhe);
				_players[playerIndex].TimeTurn = pars.GetFloat("timeRemain");
				_players[playerIndex].turnActive.gameObject.SetActive(true);

				if (BanCo.playPhe != ePhe.XEM)
                {
					_btnXinHoa.gameObject.SetActive(true);
					_btnXinThua.gameObject.SetActive(true);
				}

				//loop
				StartCoroutine(KeepConnection());
			}
			else //waitplayer or contine or end
			{
				if (_gameState == GameState.CHO_CHOI)
				{
					// For a seated player, the ready button's label follows seat 0's ready flag
					// from the snapshot. A finished game (KET_THUC) shows neither branch.
					if (BanCo.playPhe != ePhe.XEM)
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
			}

			// The online gift block is optional in the snapshot.
			if (pars.ContainsKey("onlineGiftInfo"))
            {
				onlineGift.Init(pars.GetSFSObject("onlineGiftInfo"));
			}
			isLoadGameDone = true;
		}

		/// <summary>
		/// Matches the seat by user name and does nothing when no seat matches. Only seat 0
		/// refreshes the ready button and calls ClearBoard.
		/// </summary>
		void PlayerReady(SFSObject pars)
		{
			string playerUsername = pars.GetUtfString("userName");
			bool isReady = pars.GetBool("isReady");
			for (int i = 0; i < 2; i++)
			{
				if (_players[i].UserName == playerUsername)
				{
					_players[i].IsReady = isReady;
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

		/// <summary>
		/// A parameterless resign request. Update sends it when the local side's turn clock runs
		/// out.
		/// </summary>
		void PlayerChiuThua()
		{
			ISFSObject pars = SFSObject.NewInstance();
			SmartFox sfs = ConnectionManager.Connection;
			sfs.Send(new ExtensionRequest("PLAYER_XIN_THUA", pars, sfs.LastJoinedRoom));
		}

		/// <summary>
		/// Applies one server move. In order, it drops any local selection, mirrors the coordinates
		/// for a black player, reveals the piece if needed, records a capture, moves the piece,
		/// sets the check flags and clocks, hands the turn over and counts down the draw offer.
		/// </summary>
		void PlayerMove(SFSObject pars)
		{
			if (BanCo.QuanCoSelected != null)
			{
				BanCo.QuanCoSelected.Select(false);
				BanCo.QuanCoSelected = null;
				BanCo.ResetCanMove();
			}

			ePhe phe = (ePhe)pars.GetInt("phe");
			eQuanCo ten = (eQuanCo)pars.GetInt("quanCo");
			int thuTu = pars.GetInt("thuTu");
			int hang = pars.GetInt("toHang");
			int cot = pars.GetInt("toCot");

			int playerIndex = GetPlayerIndex(phe);

			if (BanCo.playPhe == ePhe.DEN)
			{
				// A black player sees the board turned 180 degrees on the 10-by-9 grid. Trace:
				// toHang 2 and toCot 1 become 7 and 7.
				hang = 9 - hang;
				cot = 8 - cot;
			}

			cPhe mePhe;
			if (phe == ePhe.DO)
			{
				mePhe = BanCo.PheDo;
			}
			else
			{
				mePhe = BanCo.PheDen;
			}

			QuanCo quanCo = null;
			if (ten == eQuanCo.TUONG)
			{
				quanCo = mePhe.qTuong;
			}
			else
			{
				// Every piece except the general is found by its index thuTu in qCo, so thuTu must
				// be a valid index.
				quanCo = mePhe.qCo[thuTu];
			}

			if (quanCo != null)
			{
				// The origin square is saved before any reveal, for the last-move marker.
				int fromCot = quanCo.Cot, fromHang = quanCo.Hang;

				// A piece that still has IsUp set is revealed by this move. If the server's
				// identity differs from the component on the object, the old component is
				// destroyed and one of the new type is added, given the same child image,
				// re-initialised and shown at the origin square. Destroy is deferred to the end of
				// the frame, but the two types differ, so GetComponent finds the added component.
				if (quanCo.IsUp)
				{
					if (quanCo.Ten != ten)
					{
						switch (quanCo.Ten)
						{
							case eQuanCo.SY:
								Destroy(quanCo.GetComponent<Sy>());
								break;
							case eQuanCo.TINH:
								Destroy(quanCo.GetComponent<Tinh>());
								break;
							case eQuanCo.XE:
								Destroy(quanCo.GetComponent<Xe>());
								break;
							case eQuanCo.PHAO:
								Destroy(quanCo.GetComponent<Phao>());
								break;
							case eQuanCo.MA:
								Destroy(quanCo.GetComponent<Ma>());
								break;
							case eQuanCo.TOT:
								Destroy(quanCo.GetComponent<Tot>());
								break;
						}

						switch (ten)
						{
							case eQuanCo.SY:
								quanCo.gameObject.AddComponent<Sy>();
								quanCo.GetComponent<Sy>().imgQuanCo = quanCo.transform.GetChild(0).GetComponent<Image>();
								quanCo = quanCo.GetComponent<Sy>();
								break;
							case eQuanCo.TINH:
								quanCo.gameObject.AddComponent<Tinh>();
								quanCo.GetComponent<Tinh>().imgQuanCo = quanCo.transform.GetChild(0).GetComponent<Image>();
								quanCo = quanCo.GetComponent<Tinh>();
								break;
							case eQuanCo.XE:
								quanCo.gameObject.AddComponent<Xe>();
								quanCo.GetComponent<Xe>().imgQuanCo = quanCo.transform.GetChild(0).GetComponent<Image>();
								quanCo = quanCo.GetComponent<Xe>();
								break;
							case eQuanCo.PHAO:
								quanCo.gameObject.AddComponent<Phao>();
								quanCo.GetComponent<Phao>().imgQuanCo = quanCo.transform.GetChild(0).GetComponent<Image>();
								quanCo = quanCo.GetComponent<Phao>();
								break;
							case eQuanCo.MA:
								quanCo.gameObject.AddComponent<Ma>();
								quanCo.GetComponent<Ma>().imgQuanCo = quanCo.transform.GetChild(0).GetComponent<Image>();
								quanCo = quanCo.GetComponent<Ma>();
								break;
							case eQuanCo.TOT:
								quanCo.gameObject.AddComponent<Tot>();
								quanCo.GetComponent<Tot>().imgQuanCo = quanCo.transform.GetChild(0).GetComponent<Image>();
								quanCo = quanCo.GetComponent<Tot>();
								break;
						}
						quanCo.name = ten.ToString();
						quanCo.Init(ten, phe, thuTu);
						quanCo.Show(fromCot, fromHang);
						quanCo.IsUp = false;

						// The qCo entry has to point at the new component so that later lookups
						// reach it.
						mePhe.qCo[thuTu] = quanCo;
					}
					else
					{
						quanCo.IsUp = false;
					}
				}

				//quan an
				if (pars.ContainsKey("quanCoBiAn"))
                {
					// The capture is credited to the mover's seat, with the same rule for
					// withholding the identity as in LoadCurrentGame.
					eQuanCo eaten = (eQuanCo)pars.GetInt("quanCoBiAn");
					bool isUp = pars.GetBool("isUp");
					if (isUp && (playerIndex != 0 || BanCo.playPhe == ePhe.XEM))
					{
						_players[playerIndex].AddQuanAn(eQuanCo.KHONG_CO, isUp);
					}
					else
					{
						_players[playerIndex].AddQuanAn(eaten, isUp);
					}
				}

				//move
				quanCo.MoveTo(cot, hang);
				//lastmove
				BanCo.SetLastMove(fromCot, fromHang, cot, hang);
			}

			//reset chieu
			mePhe.qTuong.IsEatThreaten = false;

			if (pars.ContainsKey("chieuTuong"))
			{
				StartCoroutine(Commons.TextPopUp("CHIẾU TƯỚNG", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(1.5f, 1.5f), 1, true, true));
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

			//update time
			if (_players[0].Phe == ePhe.DEN) //few CASE
			{
				_players[1].TimePlay = pars.GetFloat("timeRemainDo");
				_players[0].TimePlay = pars.GetFloat("timeRemainDen");
			}
			else
			{
				_players[0].TimePlay = pars.GetFloat("timeRemainDo");
				_players[1].TimePlay = pars.GetFloat("timeRemainDen");
			}

			//update time sec
			_players[playerIndex].TimeTurn = -1;
			_players[playerIndex].turnActive.gameObject.SetActive(false);
			if (phe == ePhe.DO)
			{
				BanCo.curPhe = ePhe.DEN;
			}
			else
			{
				BanCo.curPhe = ePhe.DO;
			}
			_players[1 - playerIndex].TimeTurn = pars.GetFloat("timeRemain");
			_players[1 - playerIndex].turnActive.gameObject.SetActive(true);

			// curPhe is always DO or DEN here, so a spectator's device never vibrates.
			if (BanCo.playPhe == BanCo.curPhe)
            {
				Commons.Vibrate();
            }

			// One move nearer the next draw offer.
			if (BanCo.moveToDrawRequest > 0)
			{
				// The counter stops at zero and is never lowered below it.
				BanCo.moveToDrawRequest--;
			}
		}

		/// <summary>
		/// A draw offer from the opponent. Accepting sends PLAYER_DONG_Y_HOA through DongYHoa, and
		/// cancelling sends PLAYER_TU_CHOI_HOA through TuChoiHoa.
		/// </summary>
		void PlayerXinHoa() //rec
		{
			modalPanel.Show("Đối thủ xin hòa!", string.Empty, false, "ĐỒNG Ý", "HUỶ", DongYHoa, TuChoiHoa);
		}

		void PlayerTuChoiHoa() // rec
		{
			modalPanel.Show("Đối thủ từ chối hòa!");
		}

		/// <summary>
		/// Sets the seat's cash, shows the change over that seat and posts the server's
		/// accompanying message.
		/// </summary>
		void PlayerChangeCash(SFSObject pars) //rec
		{
			ePhe phe = (ePhe) pars.GetInt("phe");
			int playerIndex = GetPlayerIndex(phe);
			double cashAffect = pars.GetDouble("userCashAffect");
			string message = pars.GetUtfString("userMessageAffect");

			if (playerIndex >= 0)
            {
				_players[playerIndex].UserCash = pars.GetDouble("userCash");
			}
			ShowCashAffect(playerIndex, cashAffect);
			PublicMessage(message);
		}

		/// <summary>
		/// A seated player in the middle of a game is not removed. Instead, a dialog toggles the
		/// leave registration, which takes effect in GameWaitPlayer or GameWaiting. In every other
		/// case the listeners are removed, a leave request is sent and the lobby loads.
		/// </summary>
		public void PlayerLeaveRoom()
		{
			if (BanCo.playPhe != ePhe.XEM && _gameState == GameState.DANG_CHOI)
			{
				string message = "Bạn đăng ký rời bàn khi hết ván?";
				if (regLeave)
				{
					message = "Bạn hủy đăng ký rời bàn?";									
				}

				modalPanel.Show(message, string.Empty, false, "ĐỒNG Ý", "HUỶ", RegLeaveOk_OnClick, RegLeaveCancel_OnClick); 
				return;
			}

			reset();
			sfs.Send(new LeaveRoomRequest());
			AutoFade.LoadLevel("Syrevia Lobby");
		}

		/// <summary>
		/// No LeaveRoomRequest is sent, because the server has already removed the user. The ready
		/// button is hidden during the 3-second pause.
		/// </summary>
		IEnumerator ForceLeaveRoom()
        {
			_btnReady.SetActive(false);
			yield return new WaitForSeconds(3f);

			reset();
			AutoFade.LoadLevel("Syrevia Lobby");
		}

		//SERVER CALL
		void GameWaitPlayer()
		{
			// A pending leave registration takes effect here, before any new round is shown.
			if (regLeave)
			{
				PlayerLeaveRoom();
				return;
			}

			if (_players[1].IsActive())
            {
				_players[1].Leave();
			}

			// The state is set before WaitPlayer starts, because its loop runs only while the
			// state is CHO_THEM_NGUOI.
			_gameState = GameState.CHO_THEM_NGUOI;

			_btnReady.SetActive(false);
			ClearBoard();

			StartCoroutine(WaitPlayer());
		}

		void GameWaiting(SFSObject pars)
		{
			if (regLeave)
			{
				PlayerLeaveRoom();
				return;
			}
			// Every seat is rebuilt with its ready flag cleared, and the ready button is reset to
			// its unready label.
			_gameState = GameState.CHO_CHOI;
			BanCo.playPhe = (ePhe)pars.GetInt("phe");
			ISFSArray playerList = pars.GetSFSArray("playerList");
			// Marks which seats the server list filled. Two entries for the same side land in the
			// same seat.
			bool[] seated = new bool[_players.Length];
			for (int i = 0; i < playerList.Count; i++)
			{
				ISFSObject playerInfo = playerList.GetSFSObject(i);

				ePhe playerPhe = (ePhe)playerInfo.GetInt("phe");
				int playerIndex = SetPlayerIndex(playerPhe);
				seated[playerIndex] = true;
				_players[playerIndex].SetActive(true);
				_players[playerIndex].SetPlayerInfo(
					playerInfo.GetUtfString("userID"),
					playerInfo.GetUtfString("userName"),
					playerInfo.GetUtfString("displayName"),
					playerInfo.GetDouble("userCash"),
					playerInfo.GetUtfString("userAvatar"),
					playerInfo.GetInt("sex"),
					playerInfo.GetInt("vipID"),
					playerInfo.GetDouble("star"),
					false
					);
				_players[playerIndex].SetPlayerExtraInfo(playerPhe, _timeWaiting);
			}

			// Seats no one in the server's list took are emptied, so a player who left is cleared.
			for (int i = 0; i < _players.Length; i++)
            {
				if (!seated[i])
					_players[i].Leave();
            }

			if (BanCo.playPhe != ePhe.XEM)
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
		/// Starts a new game. The board and both seats are reset before any state is applied, and
		/// the state becomes DANG_CHOI so that Update starts counting.
		/// </summary>
		void GameStart(SFSObject pars)
		{
			BanCo.ResetBanCo();

			_players[0].ClearGameInfo();
			_players[1].ClearGameInfo();
			_gameState = GameState.DANG_CHOI;

			BanCo.playPhe = (ePhe)pars.GetInt("phe");
			BanCo.curPhe = (ePhe)pars.GetInt("curPhe");
			//update time
			if (_players[0].Phe == ePhe.DEN) //few CASE
			{
				_players[1].TimePlay = pars.GetFloat("timeRemainDo");
				_players[0].TimePlay = pars.GetFloat("timeRemainDen");
			}
			else
			{
				_players[0].TimePlay = pars.GetFloat("timeRemainDo");
				_players[1].TimePlay = pars.GetFloat("timeRemainDen");
			}
			// Stores seat 0's starting game time in BanCo.
			BanCo.timePlayer = _players[0].TimePlay;
			//update time local
			int playerIndex = GetPlayerIndex(BanCo.curPhe);

			//update time sec
			_players[playerIndex].TimeTurn = pars.GetFloat("timeRemain");
			_players[playerIndex].turnActive.gameObject.SetActive(true);

			//ban co
			ISFSArray banCo = pars.GetSFSArray("banCo");
			for (int i = 0; i < banCo.Count; i++)
			{
				ISFSObject quanCoInfo = banCo.GetSFSObject(i);

				ePhe phe = (ePhe)quanCoInfo.GetInt("phe");
				eQuanCo ten = (eQuanCo)quanCoInfo.GetInt("quanCo");
				int thuTu = quanCoInfo.GetInt("thuTu");
				int hang = quanCoInfo.GetInt("hang");
				int cot = quanCoInfo.GetInt("cot");

				//init if need
				SetQuanCo(phe, ten, cot, hang, thuTu, true);
			}

			_btnReady.gameObject.SetActive(false);

			if (BanCo.playPhe != ePhe.XEM)
            {
				_btnXinHoa.gameObject.SetActive(true);
				_btnXinThua.gameObject.SetActive(true);
			}

			if (BanCo.playPhe == BanCo.curPhe)
			{
				Commons.Vibrate();
			}

			//loop
			StartCoroutine(KeepConnection());
		}

		void GameFinished(SFSObject pars)
		{
			// Adds one to a per-zone counter, keyed by the zone name, when seat 0 was marked
			// ready.
			if (_players[0].IsReady)
            {
				GameUserData.SetInt(sfs.CurrentZone, GameUserData.GetInt(sfs.CurrentZone, 0) + 1);
			}
			_btnXinHoa.gameObject.SetActive(false);
			_btnXinThua.gameObject.SetActive(false);

			ePhe winPhe = (ePhe)pars.GetInt("phe");
			// KHONG_CO as the winner means a draw. A spectator sees the winning colour, and a
			// seated player sees win or loss.
			if (winPhe == ePhe.KHONG_CO)
			{
				StartCoroutine(Commons.TextFallDown("HÒA", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1, true, true));
			}
			else if (BanCo.playPhe == ePhe.XEM)
			{
				StartCoroutine(Commons.TextFallDown(
					(winPhe == ePhe.DO ? "ĐỎ" : "ĐEN") + " THẮNG",
					Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()),
					new Vector3(3f, 3f), 1, true, true));
			}
			else if (BanCo.playPhe == winPhe)
			{
				StartCoroutine(Commons.TextFallDown("THẮNG", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1, true, true));
			}
			else
			{
				StartCoroutine(Commons.TextFallDown("THUA", Commons.CenterPosOfRectTransform(_board.GetComponent<RectTransform>()), new Vector3(3f, 3f), 1, true, true));
			}

			//cash player affect
			if (pars.ContainsKey("userAffect"))
			{
				ISFSArray userAffect = pars.GetSFSArray("userAffect");
				for (int i = 0; i < userAffect.Count; i++)
				{
					ISFSObject info = userAffect.GetSFSObject(i);

					ePhe phe = (ePhe) info.GetInt("phe");
					// Each affected side is mapped to its seat, so the cash updates land in the
					// right place regardless of the local player's colour.
					int playerIndex = GetPlayerIndex(phe);

					_players[playerIndex].UserCash = info.GetDouble("userCash");

					double cashAffect = info.GetDouble("userCashAffect");
					ShowCashAffect(playerIndex, cashAffect);
				}
			}

			//update local info
			_gameState = GameState.KET_THUC;
		}

		void OnlineGiftStart(SFSObject pars)
        {
			ISFSObject onlineGiftDat = pars.GetSFSObject("onlineGiftInfo");
			onlineGift.Init(onlineGiftDat);
		}

		/// <summary>
		/// Latches the flag, so every call after the first returns immediately.
		/// </summary>
		public void ClearBoard()
		{
			if (_isBoardClear)
				return;

			_isBoardClear = true;
		}

		void DongYHoa()
		{
			ISFSObject pars = SFSObject.NewInstance();
			SmartFox sfs = ConnectionManager.Connection;
			sfs.Send(new ExtensionRequest("PLAYER_DONG_Y_HOA", pars, sfs.LastJoinedRoom));
		}

		void TuChoiHoa()
		{
			ISFSObject pars = SFSObject.NewInstance();
			SmartFox sfs = ConnectionManager.Connection;
			sfs.Send(new ExtensionRequest("PLAYER_TU_CHOI_HOA", pars, sfs.LastJoinedRoom));
		}

		/// <summary>
		/// Places one piece from server coordinates, mirroring them for a black player as
		/// PlayerMove does. The general is only shown. Any other piece has its component type
		/// swapped when its identity differs, then its IsUp flag is set from the argument and it is
		/// shown.
		/// </summary>
		void SetQuanCo(ePhe phe, eQuanCo ten, int cot, int hang, int thutu, bool isUp)
		{
			if (BanCo.playPhe == ePhe.DEN)
			{
				hang = 9 - hang;
				cot = 8 - cot;
			}

			cPhe mePhe = null;
			if (phe == ePhe.DO)
			{
				mePhe = BanCo.PheDo;
			}
			else
			{
				mePhe = BanCo.PheDen;
			}

			if (ten == eQuanCo.TUONG)
			{
				mePhe.qTuong.Show(cot, hang);
			}
			else //QUANCO
            {
				//init quanco
				if (mePhe.qCo[thutu].Ten != ten)
				{
					switch (mePhe.qCo[thutu].Ten)
					{
						case eQuanCo.SY:
							Destroy(mePhe.qCo[thutu].GetComponent<Sy>());
							break;
						case eQuanCo.TINH:
							Destroy(mePhe.qCo[thutu].GetComponent<Tinh>());
							break;
						case eQuanCo.XE:
							Destroy(mePhe.qCo[thutu].GetComponent<Xe>());
							break;
						case eQuanCo.PHAO:
							Destroy(mePhe.qCo[thutu].GetComponent<Phao>());
							break;
						case eQuanCo.MA:
							Destroy(mePhe.qCo[thutu].GetComponent<Ma>());
							break;
						case eQuanCo.TOT:
							Destroy(mePhe.qCo[thutu].GetComponent<Tot>());
							break;
					}

					switch (ten)
					{
						case eQuanCo.SY:
							mePhe.qCo[thutu].gameObject.AddComponent<Sy>();
							mePhe.qCo[thutu].GetComponent<Sy>().imgQuanCo = mePhe.qCo[thutu].transform.GetChild(0).GetComponent<Image>();
							mePhe.qCo[thutu] = mePhe.qCo[thutu].GetComponent<Sy>();
							break;
						case eQuanCo.TINH:
							mePhe.qCo[thutu].gameObject.AddComponent<Tinh>();
							mePhe.qCo[thutu].GetComponent<Tinh>().imgQuanCo = mePhe.qCo[thutu].transform.GetChild(0).GetComponent<Image>();
							mePhe.qCo[thutu] = mePhe.qCo[thutu].GetComponent<Tinh>();
							break;
						case eQuanCo.XE:
							mePhe.qCo[thutu].gameObject.AddComponent<Xe>();
							mePhe.qCo[thutu].GetComponent<Xe>().imgQuanCo = mePhe.qCo[thutu].transform.GetChild(0).GetComponent<Image>();
							mePhe.qCo[thutu] = mePhe.qCo[thutu].GetComponent<Xe>();
							break;
						case eQuanCo.PHAO:
							mePhe.qCo[thutu].gameObject.AddComponent<Phao>();
							mePhe.qCo[thutu].GetComponent<Phao>().imgQuanCo = mePhe.qCo[thutu].transform.GetChild(0).GetComponent<Image>();
							mePhe.qCo[thutu] = mePhe.qCo[thutu].GetComponent<Phao>();
							break;
						case eQuanCo.MA:
							mePhe.qCo[thutu].gameObject.AddComponent<Ma>();
							mePhe.qCo[thutu].GetComponent<Ma>().imgQuanCo = mePhe.qCo[thutu].transform.GetChild(0).GetComponent<Image>();
							mePhe.qCo[thutu] = mePhe.qCo[thutu].GetComponent<Ma>();
							break;
						case eQuanCo.TOT:
							mePhe.qCo[thutu].gameObject.AddComponent<Tot>();
							mePhe.qCo[thutu].GetComponent<Tot>().imgQuanCo = mePhe.qCo[thutu].transform.GetChild(0).GetComponent<Image>();
							mePhe.qCo[thutu] = mePhe.qCo[thutu].GetComponent<Tot>();
							break;
					}
					mePhe.qCo[thutu].name = ten.ToString();
					mePhe.qCo[thutu].Init(ten, phe, thutu);
					mePhe.qCo[thutu].IsUp = isUp;
					mePhe.qCo[thutu].Show(cot, hang);
				}
				else
				{
					//just move
					mePhe.qCo[thutu].IsUp = isUp;
					mePhe.qCo[thutu].Show(cot, hang);
				}
			}
		}

		/// <summary>
		/// Uses the same mapping as GetPlayerIndex. A spectator gets red in seat 0 and anything
		/// else in seat 1. A player gets their own side in seat 0 and every other value, KHONG_CO
		/// included, in seat 1.
		/// </summary>
		int SetPlayerIndex(ePhe phe)
        {
			if (BanCo.playPhe == ePhe.XEM)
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

		public int GetPlayerIndex(ePhe phe)
        {
			if (BanCo.playPhe == ePhe.XEM)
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
		/// Returns -1 when no seat has the name. OnPublicMessage checks for this.
		/// </summary>
		public int GetPlayerIndex(string userName)
        {
			for (int i = 0; i < _players.Length; i++)
			{
				if (_players[i].UserName == userName)
				{
					return i;
				}
			}

			return -1;
		}

		void ShowCashAffect(int playerIndex, double cashAffect)
		{
			_players[playerIndex].ShowCashAffect(cashAffect);
		}

		/// <summary>
		/// Shows the rating change after one second. For example, 12 shows as "+12 Elo" and -8 as
		/// "-8 Elo", because N0 supplies the minus sign itself.
		/// </summary>
		IEnumerator PlayerEarnExp(SFSObject pars)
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

			// SetParent keeps the world position, so the centre of seat 0 is kept. The next line
			// then lifts the effect 10 local units before it animates 40 units higher.
			expEffect.transform.SetParent(messageManager.transform);
			expEffect.transform.localPosition = new Vector3(expEffect.transform.localPosition.x, expEffect.transform.localPosition.y + 10);
			Vector3 startPos = expEffect.transform.localPosition;
			Vector3 newPos = new Vector3(startPos.x, expEffect.transform.localPosition.y + 40f);
			expEffect.transform.localScale = new Vector3(1f, 1f, 1f);
			StartCoroutine(Commons.MoveObjectToLocalPos(expEffect, newPos, new Vector3(1f, 1f), 2, true, true, 1));

			bool isLevelUp = pars.GetBool("isLevelUp");

			if (!isLevelUp)
				yield break;

			// On a level-up, a further second passes before the banner appears, and 1.5 seconds
			// after that the bonus and the new cash are shown for seat 0.
			yield return new WaitForSeconds(1f);
			StartCoroutine(Commons.TextFallDown(
				"LEVEL UP",
				Commons.CenterPosOfRectTransform(_players[0].GetComponent<RectTransform>()),
				new Vector3(1.5f, 1.5f), 1, true, true));

			yield return new WaitForSeconds(1.5f);
			ShowCashAffect(0, pars.GetDouble("userCashAffect"));
			_players[0].UserCash = pars.GetDouble("userCash");
		}

		IEnumerator ScaleBoard()
        {
			yield return new WaitForEndOfFrame();

			float pH = _board.transform.parent.GetComponent<RectTransform>().rect.height;
			float pW = _board.transform.parent.GetComponent<RectTransform>().rect.width;

			float h = _board.transform.GetComponent<RectTransform>().rect.height;
			float w = _board.transform.GetComponent<RectTransform>().rect.width;

			// Trace: a 900-by-1600 parent and a 1000-by-1100 board give a width ratio of 0.9 and a
			// height ratio of about 1.45, so the scale is 0.9.
			float hscale = pH / h;
			float wscale = pW / w;
			// The board is fitted into its parent both ways: it scales to the smaller ratio.
			float scale = Mathf.Min(wscale, hscale);
			_board.transform.localScale = new Vector3(scale, scale, scale);
			_boardCanMove.transform.localScale = new Vector3(scale, scale, scale);
		}

		/// <summary>
		/// Animates trailing dots on a four-step cycle: one dot, two, three, then the bare text.
		/// lastStep starts at -1, so the first few frames each take one step until it catches up
		/// with elapsed, and after that a step comes every 0.2 seconds. The text is cleared once
		/// the state changes.
		/// </summary>
		IEnumerator WaitPlayer()
		{
			int dot = 0;
			float elapsed = 0, lastStep = -1;
			string str = "Chờ thêm người để chơi";

			while (_gameState == GameState.CHO_THEM_NGUOI)
			{
				elapsed += Time.deltaTime;
				if (lastStep + 0.2f < elapsed)
				{
					lastStep += 0.2f;
					dot = dot + 1;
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

			_txtWaitPlayer.text = string.Empty;
		}

		IEnumerator KeepConnection()
        {
			float keepTime = 60f;

			// The state is checked only before each 60-second wait, so a game that ends during a
			// wait still sends one more request.
			while (_gameState == GameState.DANG_CHOI)
            {
				yield return new WaitForSeconds(keepTime);

				sfs.Send(new ExtensionRequest("KeepConnection", new SFSObject(), sfs.LastJoinedRoom));
			}
		}

		public void PublicMessage(string msg)
		{
			// Every room message is shown at the same fixed position for 3 seconds.
			Vector3 pos = new Vector3(0f, 0f);
			StartCoroutine(Commons.ShowMessage(msg, pos, 3f));
		}


		void RegLeaveOk_OnClick()
		{
			// The same dialog is used both to register and to cancel, so accepting it flips the
			// flag.
			regLeave = !regLeave;

			string msg = "Đăng ký rời bàn thành công";
			if (!regLeave)
			{
				msg = "Hủy đăng ký rời bàn thành công";
			}
			PublicMessage(msg);
		}

		void RegLeaveCancel_OnClick()
        {
			
		}
	}
}
