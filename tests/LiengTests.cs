/*
 * Drives the Lieng table scene by pushing server extension messages and then reading the seats,
 * labels and buttons that result. Most tests enter the table, send a GAME_STATE snapshot built
 * from Seat entries, push replies as the server would, and advance time with Run so that timed
 * effects can finish. The shared helpers read the scene state: Label reads a seat's action badge,
 * Shown reads which parts are visible, and Guest adds room users. The two closing tests build a
 * XiTo seat and a MauBinh seat by hand to check how those seats lay out their cards.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Syrevia;
using Syrevia.Lieng;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class LiengTests : TableClient
	{
		/// <summary>
		/// Table and Buttons are looked up again on every access, so they keep working after the
		/// scene reloads.
		/// </summary>
		private static GameManager Table => Find<GameManager>();

		private static ButtonManager Buttons => Find<ButtonManager>();

		private void EnterTable()
		{
			EnterTable(Config.SFS_ZONE_LIENG, 4);
		}

		/// <summary>
		/// Builds one playerInGame entry with the cash, avatar and ready flag fixed. Cards default
		/// to three zeros, which are the values the other seats show in the deal test, and the
		/// action defaults to CHUA_LAM_GI.
		/// </summary>
		private static SFSObject Seat(int no, string name, int[] cards = null, double totalBet = 500, ActionType action = ActionType.CHUA_LAM_GI)
		{
			return Obj("noPlayer", no, "userID", "id" + no, "userName", name, "displayName", name.ToUpper(), "userCash", 5000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", true, "cardInHand", cards ?? new[] { 0, 0, 0 }, "totalBet", totalBet, "actionType", (int)action);
		}

		/// <summary>A GAME_STATE snapshot for player1 at seat 1; more keys are added to (or replace) the usual ones.</summary>
		private void Snapshot(GameState state, int totalPlayer, SFSArray seats, params object[] more)
		{
			// With totalCash at 1,500, the pot equals three seats at the default 500 total bet.
			object[] usual =
			{
				"gameCash", 500.0, "timeWaiting", 20, "gameState", (int)state, "playerTo", false, "quickChatList", new[] { "Hi", "Nhanh lên" },
				"smsNumber", "8x79", "smsContent", "NAP", "noPlayer", 1, "totalPlayer", totalPlayer, "totalWaiter", 0,
				"totalCash", 1500.0, "followCash", 0.0, "playerInGame", seats
			};
			// The extra pairs are appended after the usual ones, so the object receives any
			// repeated key a second time.
			Push("GAME_STATE", Obj(usual.Concat(more).ToArray()));
		}

		/// <summary>A round in play: player1 (seat 1) holding 21, 36, 53, bob (2) and carol (3); the turn as given.</summary>
		private void Playing(int curNoPlayer = 1, float timeRemain = 20f)
		{
			EnterTable();
			Snapshot(GameState.DANG_CHOI, 3, Array(Seat(1, "player1", new[] { 21, 36, 53 }), Seat(2, "bob"), Seat(3, "carol")),
				"curNoPlayer", curNoPlayer, "timeRemain", timeRemain);
		}

		/// <summary>
		/// The slot is an index into _players. With the client at seat 1, slot 0 is the client's
		/// own seat and slot 1 is seat 2.
		/// </summary>
		private static string Label(int slot)
		{
			return Table._players[slot].imgAction.GetComponentInChildren<Text>().text;
		}

		private static string TheoLabel => Table._btnTheo.GetComponentInChildren<Text>().text;

		/// <summary>
		/// Returns the activeSelf flag of each part in the order given, so a test can compare the
		/// result with a bool array.
		/// </summary>
		private static bool[] Shown(params Component[] parts)
		{
			return parts.Select(p => p.gameObject.activeSelf).ToArray();
		}

		/// <summary>
		/// Adds the user to the room with the user variables that the seat reads, then runs 0.1 s
		/// so that the join event is handled before the test reads the seats.
		/// </summary>
		private User Guest(string name, double cash)
		{
			User user = Server.AddUser(name, room, new SFSUserVariable("UserID", name), new SFSUserVariable("DisplayName", name.ToUpper()),
				new SFSUserVariable("UserCash", cash), new SFSUserVariable("UserAvatar", "2"));
			Run(0.1f);
			return user;
		}

		[Fact]
		public void EnteringRebuildsTheRoundFromTheSnapshotAndAResumeAsksForANewOne()
		{
			EnterTable();
			Assert.Equal("Syrevia Lieng", ActiveScene);
			Assert.NotNull(Server.LastRequest("PLAYER_ENTER_ROOM"));
			// The second seat has raised with TO, and its total bet is 1,500 against a 500 stake.
			SFSArray seats = Array(Seat(1, "player1", new[] { 21, 36, 53 }), Seat(2, "bob", totalBet: 1500, action: ActionType.TO), Seat(3, "carol"));
			Snapshot(GameState.DANG_CHOI, 3, seats, "curNoPlayer", 1, "timeRemain", 15f, "lastAction", (int)ActionType.TO);

			Assert.Null(GameObject.Find("Waiting"));
			// The title is built from the room id and the gameCash value in the snapshot.
			Assert.Equal("Liêng - B" + room.Id + " - cược 500", Table._txtTableName.text);
			Assert.Equal(new[] { "player1", "bob", "carol" }, Table._players.Take(3).Select(p => p.UserName));
			// The expected 1,000 equals the seat's 1,500 total bet minus the 500 stake.
			Assert.Equal("Tố 1,000", Label(1));
			// curNoPlayer is 1, so the client is on turn. Because the last action was TO, the call
			// button reads THEO rather than NHƯỜNG TỐ.
			Assert.Equal(new[] { true, true, true }, Shown(Table._btnTo, Table._btnTheo, Table._btnUpBo));
			Assert.Equal("THEO", TheoLabel);
			Assert.Equal(new[] { 21, 36, 53 }, Table._players[0].cardsArray.Select(c => c.cardNumber));
			// The client's own cards arrive face down and turn over only after the one second run
			// below. Other seats stay face down.
			Assert.False(Table._players[0].cardsArray[0]._isFlip);
			Run(1f);
			Assert.True(Table._players[0].cardsArray.All(c => c._isFlip));
			Assert.False(Table._players[1].cardsArray[0]._isFlip);

			// A connection resume makes the client send a new GAME_STATE request. The second
			// snapshot then stands in for the whole table.
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RESUME, null);
			Run(0.1f);
			Assert.NotNull(Server.LastRequest("GAME_STATE"));
			// The snapshot is the whole table: carol's seat is emptied, and on bob's turn no action shows.
			Snapshot(GameState.DANG_CHOI, 2, Array(Seat(1, "player1", new[] { 21, 36, 53 }), Seat(2, "bob")), "curNoPlayer", 2, "timeRemain", 15f);
			Assert.False(Table._players[2].IsActive());
			Assert.Equal(new[] { false, false, false }, Shown(Table._btnTo, Table._btnTheo, Table._btnUpBo));
		}

		[Theory]
		// A restored call with no raise passes the raise while the next seat has not moved, else asks to show hands.
		[InlineData(ActionType.CHUA_LAM_GI, "NHƯỜNG TỐ")]
		[InlineData(ActionType.THEO, "SO BÀI")]
		public void ARestoredCallIsLabelledByTheNextSeatsMove(ActionType next, string label)
		{
			// The seats are listed out of order with seat 3 first, yet Label(1) still reads seat
			// 2. This shows that each seat is placed by its noPlayer and not by its position in
			// the array.
			EnterTable();
			Snapshot(GameState.DANG_CHOI, 3, Array(Seat(3, "carol", action: next), Seat(1, "player1"), Seat(2, "bob", action: ActionType.THEO)),
				"curNoPlayer", 3, "timeRemain", 15f);
			Assert.Equal(label, Label(1));
		}

		[Fact]
		public void SeatsComeAndGoThroughTheWaitingAndReadyPhases()
		{
			// The snapshot is in CHO_CHOI with only the client seated, so each guest who joins
			// takes the next free slot.
			EnterTable();
			Snapshot(GameState.CHO_CHOI, 0, Array(Seat(1, "player1")));
			Guest("bob", 800);
			User carol = Guest("carol", 900);
			Assert.Equal(new[] { "bob", "carol" }, new[] { Table._players[1].UserName, Table._players[2].UserName });
			// Guest cash is read from the UserCash user variable and shown without a separator
			// below 1,000.
			Assert.Equal("800", Table._players[1].txtCash.text);

			// carol's seat keeps neither her nor its number once she leaves: coming back, she takes it again.
			Server.RemoveUser(carol, room);
			Run(0.1f);
			Assert.False(Table._players[2].IsActive());
			Guest("carol", 700);
			Assert.Equal(("carol", 3), (Table._players[2].UserName, Table._players[2].NoPlayer));

			// GAME_WAITING brings up the ready button, which first reads SẴN SÀNG.
			Push("GAME_WAITING", Obj("noPlayer", 1, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob"), Seat(3, "carol"))));
			Assert.True(Table._btnReady.gameObject.activeSelf);
			Assert.Equal("SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
			// The click sends isReady true and hides the button at once. The button comes back
			// only when the server echoes PLAYER_READY, and it then reads HỦY SẴN SÀNG.
			Buttons.Ready_OnClick();
			Assert.True(Server.LastRequest("PLAYER_READY").Params.GetBool("isReady"));
			Assert.False(Table._btnReady.gameObject.activeSelf);
			Push("PLAYER_READY", Obj("userName", "player1", "isReady", true));
			Assert.Equal("HỦY SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
			Assert.True(Table._players[0].imgReady.activeSelf);

			// GAME_WAIT_PLAYER empties the other seats after a short delay, so the test runs 0.5 s
			// before it checks.
			Push("GAME_WAIT_PLAYER", Obj());
			Run(0.5f);
			Assert.False(Table._players[1].IsActive() || Table._players[2].IsActive());
			Assert.StartsWith("Chờ thêm người để chơi.", Table._txtWaitPlayer.text);
		}

		[Fact]
		public void TheDealShowsOwnCardsAfterASecondAndTheTimerFoldsForThePlayer()
		{
			EnterTable();
			Snapshot(GameState.CHO_CHOI, 0, Array(Seat(1, "player1"), Seat(2, "bob")));
			// The timer is set to 2 s so that the run below can let it expire.
			Push("GAME_START", Obj("noPlayer", 1, "totalPlayer", 2, "totalCash", 1000.0, "followCash", 0.0, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob")),
				"cardInHand", new[] { 21, 36, 53 }, "curNoPlayer", 1, "timeRemain", 2f));
			Assert.Equal(new[] { 21, 36, 53 }, Table._players[0].cardsArray.Select(c => c.cardNumber));
			// The other seat's cards hold 0 because GAME_START sends cardInHand only for the
			// client.
			Assert.Equal(0, Table._players[1].cardsArray[0].cardNumber);
			Assert.True(Table._players[1].TotalBet.activeSelf);
			Assert.Equal(new[] { true, true, true }, Shown(Table._btnTo, Table._btnTheo, Table._btnUpBo));
			Assert.Equal("NHƯỜNG TỐ", TheoLabel);
			Assert.False(Table._players[0].cardsArray[0]._isFlip);
			// After this run, 1 of the 2 seconds on the timer has passed.
			Run(1f);
			Assert.True(Table._players[0].cardsArray.All(c => c._isFlip));
			// bob's cards, lying under the player's own, stay face down when dragged.
			Drag(Vector3.zero, new Vector3(60, 30));
			Assert.False(Table._players[1].cardsArray[0]._isFlip);

			// The raise panel is left open while the timer runs out. The 1.5 s run brings the
			// total to 2.5 s, which is past the 2 s limit, so exactly one PLAYER_UP_BO is sent and
			// the panel closes.
			Buttons.To_OnClick();
			Assert.True(Table.betPanel.gameObject.activeSelf);
			Run(1.5f);
			Assert.Single(Server.RequestsOf("PLAYER_UP_BO"));
			Assert.False(Table.betPanel.gameObject.activeSelf);
		}

		[Fact]
		public void RaiseCallAllInAndFoldAreSentAndTheirRepliesSetSeatsAndButtons()
		{
			Playing();
			// Cash 5,000, nothing to call at a 500 stake: raises up to 2,500 and the all-in 5,000.
			Buttons.To_OnClick();
			Button[] stakes = Table.betPanel._panelStakeList.GetComponentsInChildren<Button>();
			Assert.Equal(new[] { "500", "1,000", "1,500", "2,500", "5,000" }, stakes.Select(b => b.GetComponentInChildren<Text>().text));
			// The client sends the index of the chosen stake, not its amount, and then hides every
			// action control until the server replies.
			stakes[1].onClick.Invoke();
			Assert.Equal(1, Server.LastRequest("PLAYER_TO").Params.GetInt("betRateIndex"));
			Assert.Equal(new[] { false, false, false, false }, Shown(Table._btnTo, Table._btnTheo, Table._btnUpBo, Table.betPanel));
			Buttons.To_OnClick();
			// The last stake, which is all of the seat's cash, is sent as CHOI_TOI_BEN instead of
			// PLAYER_TO.
			Table.betPanel._panelStakeList.GetComponentsInChildren<Button>().Last().onClick.Invoke();
			Assert.NotNull(Server.LastRequest("CHOI_TOI_BEN"));
			// Each button sends its own request, whether or not it is the client's turn.
			Buttons.Theo_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_THEO"));
			Buttons.UpBo_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_UP_BO"));

			// Replies: a call with no raise passes the raise to a seat that has not moved, asks to show hands after one that has.
			Push("PLAYER_THEO", Obj("noPlayer", 1, "totalCash", 1500.0, "followCash", 0.0, "userCash", 5000.0, "betCash", 0.0, "totalBet", 500.0,
				"playerTo", false, "curNoPlayer", 2, "timeRemain", 20f));
			// Seat 2 has not acted yet, since its action is still CHUA_LAM_GI, so seat 1's call
			// with no raise is labelled NHƯỜNG TỐ.
			Assert.Equal("NHƯỜNG TỐ", Label(0));
			// betCash 1,000 becomes the badge amount. The pot text changes only after the one
			// second run that follows.
			Push("PLAYER_TO", Obj("noPlayer", 2, "totalCash", 2500.0, "followCash", 1000.0, "userCash", 4000.0, "betCash", 1000.0, "totalBet", 1500.0,
				"curNoPlayer", 3, "timeRemain", 20f));
			Assert.Equal("Tố 1,000", Label(1));
			Run(1f);
			Assert.Equal("2,500", Table._txtTotalCash.text);
			// The folded seat's card backs are dimmed to half alpha, and the turn returns to the
			// client.
			Push("PLAYER_UP_BO", Obj("noPlayer", 3, "followCash", 1000.0, "playerTo", true, "curNoPlayer", 1, "timeRemain", 20f));
			Assert.Equal("Úp bỏ", Label(2));
			Assert.Equal(0.5f, Table._players[2].cardsArray[0].cardBack.GetComponent<Image>().color.a);
			// Our turn after a raise: call, fold, and no second raise for a seat that has moved.
			Assert.Equal(new[] { false, true, true }, Shown(Table._btnTo, Table._btnTheo, Table._btnUpBo));
			Assert.Equal("THEO", TheoLabel);
			// This call matches the 1,000 raise, so the badge shows that amount.
			Push("PLAYER_THEO", Obj("noPlayer", 1, "totalCash", 3500.0, "followCash", 0.0, "userCash", 4000.0, "betCash", 1000.0, "totalBet", 1500.0,
				"playerTo", true, "curNoPlayer", 2, "timeRemain", 20f));
			Assert.Equal("Theo 1,000", Label(0));
			// An all-in seat's badge shows no amount. The client still gets call and fold but no
			// raise.
			Push("CHOI_TOI_BEN", Obj("noPlayer", 2, "totalCash", 7500.0, "followCash", 4000.0, "userCash", 0.0, "totalBet", 5500.0, "curNoPlayer", 1, "timeRemain", 20f));
			Assert.Equal("Chơi tới bến", Label(1));
			Assert.Equal(new[] { false, true, true }, Shown(Table._btnTo, Table._btnTheo, Table._btnUpBo));
		}

		[Fact]
		public void OurCallWithNoRaiseReadsSoBaiOnceTheNextSeatHasMoved()
		{
			// The turn starts on seat 2, which calls with no raise and hands the turn to seat 1.
			// Seat 2 has now acted, so the client's call button reads SO BÀI and raising stays
			// open.
			Playing(curNoPlayer: 2);
			Push("PLAYER_THEO", Obj("noPlayer", 2, "totalCash", 1500.0, "followCash", 0.0, "userCash", 5000.0, "betCash", 0.0, "totalBet", 500.0,
				"playerTo", false, "curNoPlayer", 1, "timeRemain", 20f));
			Assert.Equal("SO BÀI", TheoLabel);
			Assert.True(Table._btnTo.gameObject.activeSelf);
		}

		[Theory]
		[InlineData(new[] { 21, 36, 53 }, "6 điểm")]
		[InlineData(new[] { 41, 42, 51 }, "Ảnh")]
		[InlineData(new[] { 55, 45, 50 }, "Liêng")]
		[InlineData(new[] { 53, 5, 9 }, "Liêng đồng chất")]
		[InlineData(new[] { 20, 18, 19 }, "Sáp")]
		public void TheRoundEndShowsEachHandsRank(int[] hand, string rank)
		{
			Playing();
			// GAME_FINISH reveals seat 2's hand and rank. The rank text hides itself after the 4 s
			// run.
			Push("GAME_FINISH", Obj("userAffect", Array(Obj("noPlayer", 2, "cardInHand", hand, "userCash", 4500.0, "userMessageAffect", "", "userCashAffect", -500.0))));
			Assert.Equal(hand, Table._players[1].cardsArray.Select(c => c.cardNumber));
			Assert.Equal(rank, Table._players[1].txtScore.text);
			Run(4f);
			Assert.False(Table._players[1].txtScore.gameObject.activeSelf);
		}

		[Fact]
		public void TheRoundEndsWithWinAndLossShownAndCounted()
		{
			Playing();
			Push("GAME_FINISH", Obj("userAffect", Array(
				Obj("noPlayer", 1, "cardInHand", new[] { 21, 36, 53 }, "userCash", 6000.0, "userMessageAffect", "Thắng", "userCashAffect", 1000.0),
				Obj("noPlayer", 2, "userCash", 4000.0, "userMessageAffect", "Thua", "userCashAffect", -1000.0))));
			Player me = Table._players[0], bob = Table._players[1];
			// Cash and change are formatted with thousands separators, and the change is signed.
			Assert.Equal(new[] { "6,000", "Thắng", "+1,000" }, new[] { me.txtCash.text, me.txtAffect.text, me.txtCashAffect.text });
			Assert.Equal(new[] { "4,000", "Thua", "-1,000" }, new[] { bob.txtCash.text, bob.txtAffect.text, bob.txtCashAffect.text });
			// The counter kept under the Lieng zone key starts at 0 and is raised once by the
			// finish.
			Assert.Equal(1, GameUserData.GetInt(Config.SFS_ZONE_LIENG, 0));
			Assert.False(Table._btnTheo.gameObject.activeSelf);

			// Getting ready for the next round clears the board.
			Push("PLAYER_READY", Obj("userName", "player1", "isReady", true));
			// The ready echo clears both the cards and the bet chip that were left from the
			// finished round.
			Assert.False(me.cardsArray[0].gameObject.activeSelf || me.TotalBet.activeSelf);
		}

		[Fact]
		public void ExperienceGiftAndFriendNoticesReachTheTable()
		{
			Playing();
			// The +25 exp message appears within 1.2 s and is gone 2.5 s later, and the cash from
			// the reply is shown on the client's seat.
			Push("PLAYER_EARN_EXP", Obj("expEarn", 25.0, "isLevelUp", true, "userCashAffect", 1000.0, "userCash", 6000.0));
			Run(1.2f);
			Transform messages = GameObject.FindGameObjectWithTag("MessageManager").transform;
			Assert.Contains(messages.GetComponentsInChildren<Text>(), t => t.text == "+25 exp");
			Run(2.5f);
			Assert.Equal("6,000", Table._players[0].txtCash.text);
			Assert.DoesNotContain(messages.GetComponentsInChildren<Text>(), t => t.text == "+25 exp");

			GameUserData.SetInt(Config.SFS_ZONE_LIENG, 5);
			// The gift countdown starts at 90 s. After one second it reads 01:29.
			Push("ONLINE_GIFT_START", Obj("onlineGiftInfo", Obj("timeRemain", 90)));
			Run(1f);
			Assert.Equal("01:29", Table.onlineGift.txtTime.text);

			// A friend request puts the sender in the accept-await list, and the relationship
			// update then moves the sender to the friend list.
			Push("FRIEND_REQUEST_NOTIFY", Obj("userId", "77", "username", "eve", "displayName", "Eve", "star", 1f, "avatar", "3", "state", 1));
			Assert.Contains(UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_ACCEPT_AWAIT), f => f.userId == "77");
			Push("USER_RELATIONSHIP_UPDATE", Obj("userId", "77", "action", UserFriends.RELATION_TYPE_FRIEND));
			Assert.Contains(UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_FRIEND), f => f.userId == "77");
		}

		[Fact]
		public void QuickChatsAndEmotesShowOnTheSeats()
		{
			Playing();
			Buttons.Chat_OnClick();
			ChatManager chat = Find<ChatManager>();
			Assert.True(chat._panelContent.activeSelf);
			// Child 1 is the second entry of the snapshot's quickChatList, so the client's own
			// seat shows that text.
			chat._panelQuickChatList.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
			Run(0.1f);
			Assert.Contains(Table._players[0].GetComponentsInChildren<Text>(), t => t.text == "Nhanh lên");

			// An icon message triggers the named animation on the sender's chat animator and does
			// not show as text.
			User bob = Server.AddUser("bob", room);
			Server.PublicMessage(room, bob, "cuoi", Obj("isIcon", true));
			// With every seat taken, a watcher's line shows over the table.
			Guest("eve", 600);
			// This user joins after the four seats are taken, so the message from this user
			// appears in the MessageManager and not on a seat.
			User frank = Server.AddUser("frank", room);
			Server.PublicMessage(room, frank, "xin chào", Obj("isIcon", false));
			Run(0.1f);
			Assert.Contains("SetTrigger(cuoi)", Table._playerChatAnim.transform.GetChild(1).GetComponent<Animator>().Calls);
			Assert.Contains(GameObject.FindGameObjectWithTag("MessageManager").GetComponentsInChildren<Text>(), t => t.text == "xin chào");
		}

		[Fact]
		public void LeavingDuringARoundIsRegisteredAndDoneWhenItEnds()
		{
			Playing();
			// Leaving during a round first asks for confirmation. Accepting only registers the
			// leave, so the scene stays in place.
			Buttons.Back_OnClick();
			Assert.Equal("Bạn đăng ký rời bàn khi hết ván?", Modal);
			Find<ModalPanel>().okButton.onClick.Invoke();
			Run(1f);
			Assert.Equal("Syrevia Lieng", ActiveScene);
			// The leave takes effect on the GAME_WAITING that follows the finish: the client
			// leaves the room and loads the lobby.
			Push("GAME_FINISH", Obj("userAffect", Array()));
			Push("GAME_WAITING", Obj("noPlayer", 1, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob"))));
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}

		[Fact]
		public void AXiToSeatShowsItsStakeCardsAndMoveAndLeavingEmptiesIt()
		{
			// The XiTo seat reads the stake from a scene GameManager, so one is created with
			// GameCash 500 before the seat.
			Host.AddSceneComponent<Syrevia.XiTo.GameManager>(Host.CreateSceneObject("table", "GameManager"), t => t.GameCash = 500);
			Syrevia.XiTo.Player seat = Host.AddSceneComponent<Syrevia.XiTo.Player>(Host.CreateSceneObject("seat"), p => Host.FillArray(p, "cardsArray", 5));
			seat.SetPlayerInfo("7", "bob", "BOB", 800, "1", 0, 0, 0, false);
			// Three card values and a TO action with a 1,500 total bet. After 1.1 s, three of the
			// five card slots are active.
			seat.SetPlayerExtraInfo(2, new List<int> { 12, 0, 0 }, 1500, ActionType.TO);
			Run(1.1f);
			Assert.Equal(new[] { true, true, true, false, false }, seat.cardsArray.Select(c => c.gameObject.activeSelf));
			// A back scaled to 0 on x means the first card has been turned face up.
			Assert.Equal(0f, seat.cardsArray[0].cardBack.localScale.x);
			Assert.Equal("1,500", seat.TotalBet.transform.GetChild(0).GetComponent<Text>().text);
			Assert.Equal("Tố", seat.imgAction.GetComponentInChildren<Text>().text);
			Assert.True(seat.imgAction.gameObject.activeSelf);
			// The action badge hides itself after about a second more.
			Run(1f);
			Assert.False(seat.imgAction.gameObject.activeSelf);

			// Leave sets NoPlayer to -1 and hides the cards, the bet chip and the seat.
			seat.Leave();
			Assert.Equal(-1, seat.NoPlayer);
			Assert.False(seat.cardsArray[0].gameObject.activeSelf || seat.TotalBet.activeSelf || seat.IsActive());
		}

		[Theory]
		[InlineData(0, 0, 0)]
		[InlineData(1, -40, -50)]
		[InlineData(2, 10, 0)]
		public void AMauBinhSeatLaysItsConfirmedBacksInRowsOfThreeFiveAndFive(int index, float topX, float lowerX)
		{
			// The index sets the seat's layout. The 13 back objects are created as children of
			// cardBack before the info is set.
			Syrevia.MauBinh.Player seat = Host.AddSceneComponent<Syrevia.MauBinh.Player>(Host.CreateSceneObject("seat"), p => p.PlayerIndex = index);
			for (int i = 0; i < 13; i++)
			{
				Host.CreateSceneObject("back" + i, null, seat.cardBack.transform);
			}
			Vector3 Back(int i) => seat.cardBack.transform.GetChild(i).localPosition;
			seat.SetPlayerInfo("7", "bob", "BOB", 800, "1", 0, 0, 0, true);
			seat.SetPlayerExtraInfo(true);
			// Seat index 0 keeps all 13 backs stacked at the origin.
			if (index == 0)
			{
				Assert.All(Enumerable.Range(0, 13), i => Assert.Equal(Vector3.zero, Back(i)));
				return;
			}
			// Backs are 10 apart on x, with rows at y 20, 0 and -20. For index 1, back 2 is the
			// third card in the top row at -40 + 20, and back 12 is the fifth card in the bottom
			// row at -50 + 40, -20.
			Assert.Equal(new Vector3(topX, 20), Back(0));
			Assert.Equal(new Vector3(topX + 20, 20), Back(2));
			Assert.Equal(new Vector3(lowerX, 0), Back(3));
			Assert.Equal(new Vector3(lowerX + 40, -20), Back(12));

			// A seat that is not ready shows its backs stacked, whatever the server says.
			seat.IsReady = false;
			// Calling the method again after IsReady is cleared restacks every back, even though
			// the argument is still true.
			seat.SetPlayerExtraInfo(true);
			Assert.All(Enumerable.Range(0, 13), i => Assert.Equal(Vector3.zero, Back(i)));
		}
	}
}
