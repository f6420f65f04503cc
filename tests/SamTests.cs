/*
 * Tests the Sâm table scene against the scripted server through the shedding-table client helpers.
 * EnterTable joins a four-seat Sâm room, Snapshot and Push feed game state, and the assertions
 * read GameManager, its players and ButtonManager. A card code indexes the table's card objects at
 * code minus 9. Playing sets up a three-seat round in play, so the rule, timeout and suggestion
 * theories only vary the hand and the plays on the table.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.StandIn;
using Syrevia;
using Syrevia.SamLoc;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class SamTests : SheddingTableClient
	{
		/// <summary>
		/// Looked up with Find on each access, so it follows the table object after scene loads.
		/// </summary>
		private static GameManager Table => Find<GameManager>();

		private static ButtonManager Buttons => Find<ButtonManager>();

		private void EnterTable(bool owner = false)
		{
			// Passes the Sâm zone, four seats and the owner flag on to the shared EnterTable.
			EnterTable(Config.SFS_ZONE_SAM_LOC, 4, owner);
		}

		private static SFSObject Seat(int no, string name, bool ready = false, bool confirm = false)
		{
			// Builds one seat entry: userID is "id" plus the seat number, displayName is the
			// upper-cased name, and cash is 1,000. Pass and last-card flags start false.
			return Obj("noPlayer", no, "userID", "id" + no, "userName", name, "displayName", name.ToUpper(), "userCash", 1000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", ready, "isConfirm", confirm, "boLuot", false, "bao1", false);
		}

		private static SFSArray ThreeSeats(bool confirmed = false)
		{
			// All three seats are ready and seat 2 has always confirmed. Seat 1 confirms only when
			// confirmed is true, and seat 3 never does, which is why seat 2 alone runs no timer in
			// the declaration test.
			return Array(Seat(1, "player1", true, confirmed), Seat(2, "bob", true, true), Seat(3, "carol", true));
		}

		/// <summary>A round in play: player1 (seat 1), bob (2) and carol (3); whose turn and the plays on the table as given.</summary>
		private void Playing(int[] hand, int curNoPlayer = 1, float timeRemain = 30f, params int[][] plays)
		{
			EnterTable();
			// The local player is seat 1 of three. Each play becomes one entry of cardThrowList.
			Snapshot(GameState.DANG_CHOI, 1, 3, ThreeSeats(), "curNoPlayer", curNoPlayer, "timeRemain", timeRemain, "cardInHand", hand, "cardThrowList", Array(plays));
		}

		private static GameObject CardObject(int code)
		{
			// Code 9 maps to the first card object, so smaller codes fall outside the list.
			return Table._cards[code - 9];
		}

		/// <summary>A press and release on a card where it lies.</summary>
		private static void Tap(int code)
		{
			// Dragging a card to its own position acts as a tap, which toggles its selection.
			Host.Drag(CardObject(code), CardObject(code).transform.position);
		}

		private static int[] Selected()
		{
			// Player 0 is the local seat. The selected codes come back in ascending order whatever
			// the tap order was.
			return Table._players[0].CardInHand.Where(c => CardObject(c).GetComponent<Card>().wasSelected).OrderBy(c => c).ToArray();
		}

		[Fact]
		public void EnteringRebuildsTheDeclarationPhaseAndAResumeReplacesThePlays()
		{
			EnterTable();
			Assert.Equal("Syrevia SamLoc", ActiveScene);
			Assert.NotNull(Server.LastRequest("PLAYER_ENTER_ROOM"));
			// The hand arrives as 33, 9, 20 and is shown sorted, as the later assert expects.
			Snapshot(GameState.CHO_BAO_SAM, 1, 3, ThreeSeats(), "timeRemain", 10f, "cardInHand", new[] { 33, 9, 20 });

			Assert.Equal("Sâm - B" + room.Id + " - cược 500", Table._txtTableName.text);
			Assert.Equal(new[] { "player1", "bob", "carol" }, Table._players.Take(3).Select(p => p.UserName));
			Assert.True(Table._players[1].cardBack.activeSelf && Table._players[2].cardBack.activeSelf);
			Assert.Equal(new[] { 9, 20, 33 }, Table._players[0].CardInHand);
			Assert.True(Table._btnSam.activeSelf && Table._btnKhongSam.activeSelf);
			// Everyone who has not declared runs a timer; bob has declared.
			Run(1f);
			// Declared seats have no running timer. The others sit within the asserted fill band
			// after one second.
			Assert.Equal(new[] { true, false, true }, Table._players.Take(3).Select(p => p.progressTimer.fillAmount is > 0.4f and < 0.5f));

			// A resume event makes the client request GAME_STATE. The next snapshot's plays then
			// replace what lies on the table.
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RESUME, null);
			Run(0.1f);
			Assert.NotNull(Server.LastRequest("GAME_STATE"));
			object[] round = { "curNoPlayer", 1, "timeRemain", 30f, "cardInHand", new[] { 9, 20 } };
			Snapshot(GameState.DANG_CHOI, 1, 3, ThreeSeats(true), round.Concat(new object[] { "cardThrowList", Array(new[] { 40 }) }).ToArray());
			Assert.True(CardObject(40).activeSelf);
			// The trick closed meanwhile: the next snapshot's table is empty, so this seat leads.
			Snapshot(GameState.DANG_CHOI, 1, 3, ThreeSeats(true), round.Concat(new object[] { "cardThrowList", Array() }).ToArray());
			Assert.False(CardObject(40).activeSelf);
			// With the table empty this seat leads, so a lone 9 is a legal play.
			Assert.True(Table.CanThrow(new List<int> { 9 }));
		}

		[Fact]
		public void SeatsFillAndEmptyAndTheOwnerStartsWhenEveryoneIsReady()
		{
			EnterTable(owner: true);
			Snapshot(GameState.CHO_CHOI, 1, 1, Array(Seat(1, "player1")));
			Button start = Table._btnReady.GetComponent<Button>();
			// For the owner, the ready button reads "BẮT ĐẦU" and stays disabled while the owner
			// sits alone.
			Assert.Equal("BẮT ĐẦU", Table._btnReady.GetComponentInChildren<Text>().text);
			Assert.False(start.interactable);

			// A user joining the room fills the next seat from their user variables.
			User bob = Server.AddUser("bob", room, new SFSUserVariable("UserID", "7"), new SFSUserVariable("DisplayName", "Bob"),
				new SFSUserVariable("UserCash", 800.0), new SFSUserVariable("UserAvatar", "2"));
			Run(0.1f);
			Assert.Equal("bob", Table._players[1].UserName);
			Push("PLAYER_READY", Obj("userName", "bob", "isReady", true));
			Assert.True(start.interactable);
			// A newcomer is not ready yet.
			User carol = Server.AddUser("carol", room, new SFSUserVariable("UserID", "8"), new SFSUserVariable("DisplayName", "Carol"),
				new SFSUserVariable("UserCash", 900.0), new SFSUserVariable("UserAvatar", "3"));
			// A newcomer who is not ready disables start again. When they leave, their seat
			// empties and start is enabled once more.
			Run(0.1f);
			Assert.False(start.interactable);
			Server.RemoveUser(carol, room);
			Run(0.1f);
			Assert.False(Table._players[2].IsActive());
			Assert.True(start.interactable);

			// Ready sends isReady true and hides the button.
			Buttons.Ready_OnClick();
			Assert.True(Server.LastRequest("PLAYER_READY").Params.GetBool("isReady"));
			Assert.False(Table._btnReady.activeSelf);

			// The wait notice clears the other seats and shows the waiting text.
			Push("GAME_WAIT_PLAYER", Obj());
			Run(0.5f);
			Assert.False(Table._players[1].IsActive());
			Assert.StartsWith("Chờ thêm người để chơi.", Table._txtWaitPlayer.text);
		}

		[Fact]
		public void TheDealOpensTheDeclarationAndThePlayStartsAfterIt()
		{
			EnterTable();
			Snapshot(GameState.CHO_CHOI, 1, 2, Array(Seat(1, "player1", true), Seat(2, "bob", true)));
			int[] hand = { 60, 9, 33, 12, 48, 21, 17, 56, 10, 29 };
			Push("GAME_START", Obj("noPlayer", 1, "totalPlayer", 2, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob")), "cardInHand", hand, "timeRemain", 15f));
			// The ten dealt codes are stored in ascending order.
			Assert.Equal(hand.OrderBy(c => c), Table._players[0].CardInHand);
			Assert.True(Table._players[1].cardBack.activeSelf);
			Assert.False(Table._btnReady.activeSelf);
			Assert.True(Table._btnSam.activeSelf && Table._btnKhongSam.activeSelf);

			// Pressing both buttons sends both requests. Only the pushed replies below hide the
			// buttons and set the seat labels.
			Buttons.KhongSam_OnClick();
			Buttons.BaoSam_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_KHONG_SAM"));
			Assert.NotNull(Server.LastRequest("PLAYER_BAO_SAM"));
			Push("PLAYER_BAO_SAM", Obj("noPlayer", 1));
			Push("PLAYER_KHONG_SAM", Obj("noPlayer", 2));
			Assert.False(Table._btnSam.activeSelf || Table._btnKhongSam.activeSelf);
			Assert.Equal("Báo sâm", Table._players[0].txtAffect.text);
			Assert.Equal("Không sâm", Table._players[1].txtAffect.text);

			// curNoPlayer 1 gives this seat the lead: it can play but has no pass button.
			Push("GAME_PLAYING", Obj("curNoPlayer", 1, "timeRemain", 20f));
			Assert.Equal(GameState.DANG_CHOI, Table._gameState);
			Assert.True(Table._btnDanhBai.activeSelf && !Table._btnBoLuot.activeSelf);
			// Halfway through the 20 s turn, the timer fill is near one half.
			Run(10f);
			Assert.InRange(Table._players[0].progressTimer.fillAmount, 0.4f, 0.6f);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void OnTimeoutEverySeatThatHasNotDeclaredSaysNoSamOnce(bool declared)
		{
			EnterTable();
			// Nobody has a turn while declaring: this seat is 2, the turn left from before is none.
			Snapshot(GameState.CHO_BAO_SAM, 2, 2, Array(Seat(1, "bob", true), Seat(2, "player1", true, declared)), "timeRemain", 0.5f, "cardInHand", new[] { 9 });
			// The 0.5 s expires within the 2 s run. Exactly one no-Sâm request goes out if the
			// seat has not declared, and none if it has.
			Run(2f);
			Assert.Equal(declared ? 0 : 1, Server.RequestsOf("PLAYER_KHONG_SAM").Count);
		}

		[Fact]
		public void CardsAreDraggedIntoPlaceTappedAndPlayedAndPassesCloseTheTrick()
		{
			Playing(new[] { 9, 10, 20, 41 });
			Run(1.5f);
			// Dropping 41 on 9's position moves it to the front of the hand order.
			Host.Drag(CardObject(41), CardObject(9).transform.position);
			Assert.Equal(new[] { 41, 9, 10, 20 }, Table._players[0].CardInHand);
			Run(1.5f);
			Tap(9);
			Tap(20);
			Assert.Equal(new[] { 9, 20 }, Selected());
			Assert.True(Table._btnBoChon.activeSelf && Table._btnDanhBai.GetComponent<Button>().interactable);
			// The selection 9 and 20 is refused, so no request is sent.
			Buttons.DanhBai_OnClick();
			Assert.Null(Server.LastRequest("PLAYER_DANH_BAI"));
			Buttons.BoChon_OnClick();
			Assert.Empty(Selected());
			Tap(9);
			Tap(10);
			Buttons.DanhBai_OnClick();
			Assert.Equal(new[] { 9, 10 }, Server.LastRequest("PLAYER_DANH_BAI").Params.GetIntArray("cardThrow"));

			// Once the server records the play, those cards leave the hand. The turn passes to
			// seat 2, which hides the play button.
			Played(1, 2, 9, 10);
			Assert.Equal(new[] { 41, 20 }, Table._players[0].CardInHand);
			Assert.False(Table._btnDanhBai.activeSelf);
			Played(2, 3, 13, 14);
			// Seat 3 passes and hands the turn to seat 1, which now has a pass button because a
			// play lies on the table.
			Passed(3, 1);
			Assert.True(Table._btnBoLuot.activeSelf);
			Buttons.BoLuot_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_BO_LUOT"));
			// When this seat passes too, the trick closes and every card on the table is hidden.
			Passed(1, 2);
			Assert.False(CardObject(13).activeSelf || CardObject(9).activeSelf);

			// The last-card notice flags seat 2 and shows "Báo 1 lá" on it.
			Push("PLAYER_BAO_1", Obj("noPlayer", 2));
			Assert.True(Table._players[1].Bao1);
			Assert.Contains(Table._players[1].GetComponentsInChildren<Text>(), t => t.text == "Báo 1 lá");
		}

		[Theory]
		// The lowest card that does not leave only 2s, in rank order even after the highest is dragged first; the last card always.
		[InlineData(new[] { 12, 30, 58 }, new int[0], false, 12)]
		[InlineData(new[] { 12, 30, 58 }, new int[0], true, 12)]
		[InlineData(new[] { 12, 58, 59 }, new int[0], false, 58)]
		[InlineData(new[] { 58 }, new int[0], false, 58)]
		// With a play on the table the timeout passes.
		[InlineData(new[] { 12, 30 }, new[] { 50 }, false, 0)]
		public void OnTimeoutTheTableLeadsItsLowestCardOrPassesOnce(int[] hand, int[] play, bool highestFirst, int expected)
		{
			// A 2 s turn with runs of 1.5 s and 2 s crosses the timeout once. Plays become a
			// single table entry or none.
			Playing(hand, timeRemain: 2f, plays: play.Length == 0 ? new int[0][] : new[] { play });
			Run(1.5f);
			if (highestFirst)
			{
				// The highest card is dropped on the lowest, so it heads the hand order; the
				// timeout must still lead by rank.
				Host.Drag(CardObject(hand[hand.Length - 1]), CardObject(hand[0]).transform.position);
				Assert.Equal(hand[hand.Length - 1], Table._players[0].CardInHand[0]);
			}
			Run(2f);
			List<ExtensionCall> plays = Server.RequestsOf("PLAYER_DANH_BAI"), passes = Server.RequestsOf("PLAYER_BO_LUOT");
			// An expected value of 0 marks the pass case: one pass request and no play.
			Assert.Equal(expected == 0 ? 1 : 0, passes.Count);
			Assert.Equal(expected == 0 ? new int[0][] : new[] { new[] { expected } }, plays.Select(p => p.Params.GetIntArray("cardThrow")));
		}

		[Theory]
		// An empty table takes a single, a set or a straight, also wrapped round (A-2-3, 2-3-4), but not K-A-2 or junk.
		[InlineData(new int[0], new[] { 9 }, new[] { 30 }, true)]
		[InlineData(new int[0], new[] { 53, 57, 9 }, new[] { 30 }, true)]
		[InlineData(new int[0], new[] { 57, 9, 13 }, new[] { 30 }, true)]
		[InlineData(new int[0], new[] { 49, 53, 57 }, new[] { 30 }, false)]
		[InlineData(new int[0], new[] { 9, 13 }, new[] { 30 }, false)]
		// No play may leave only 2s in the hand, and a hand never ends on a single 2.
		[InlineData(new int[0], new[] { 9 }, new[] { 57, 58 }, false)]
		[InlineData(new[] { 20 }, new[] { 57 }, new int[0], false)]
		// Singles compare by rank, not suit; a single 2 falls only to four of a kind.
		[InlineData(new[] { 19 }, new[] { 20 }, new[] { 30 }, false)]
		[InlineData(new[] { 20 }, new[] { 57 }, new[] { 30 }, true)]
		[InlineData(new[] { 57 }, new[] { 60 }, new[] { 30 }, false)]
		[InlineData(new[] { 57 }, new[] { 9, 10, 11, 12 }, new[] { 30 }, true)]
		// A pair of 2s falls only to two fours of a kind.
		[InlineData(new[] { 57, 58 }, new[] { 59, 60 }, new[] { 30 }, false)]
		[InlineData(new[] { 57, 58 }, new[] { 9, 10, 11, 12, 13, 14, 15, 16 }, new[] { 30 }, true)]
		// Otherwise the same shape and size with a higher top rank; A-2-3 is the lowest straight.
		[InlineData(new[] { 9, 13, 17 }, new[] { 13, 17, 21 }, new[] { 30 }, true)]
		[InlineData(new[] { 9, 13, 17 }, new[] { 53, 57, 10 }, new[] { 30 }, false)]
		[InlineData(new[] { 9, 13, 17 }, new[] { 13, 17, 21, 25 }, new[] { 30 }, false)]
		[InlineData(new[] { 13, 14 }, new[] { 15, 16 }, new[] { 30 }, false)]
		public void CanThrowFollowsTheRules(int[] table, int[] selection, int[] rest, bool allowed)
		{
			// The hand is the selection plus the rest, so the rule about leaving only 2s can see
			// what would remain.
			Playing(selection.Concat(rest).ToArray(), plays: table.Length == 0 ? new int[0][] : new[] { table });
			Assert.Equal(allowed, Table.CanThrow(selection.ToList()));
		}

		[Theory]
		// Against a single 2, four of a kind; against a single other card, nothing.
		[InlineData(new[] { 21, 22, 23, 24, 30 }, new[] { 60 }, new[] { 21, 22, 23, 24 })]
		[InlineData(new[] { 9, 30 }, new[] { 20 }, new int[0])]
		// Against a pair of 2s, two fours of a kind; one alone is no answer.
		[InlineData(new[] { 9, 10, 11, 12, 13, 14, 15, 16, 30 }, new[] { 57, 58 }, new[] { 9, 10, 11, 12, 13, 14, 15, 16 })]
		[InlineData(new[] { 9, 10, 11, 12, 20, 25, 30, 35, 40 }, new[] { 57, 58 }, new int[0])]
		// Otherwise the lowest straight or set of the same size that beats the table.
		[InlineData(new[] { 14, 18, 22, 30, 41 }, new[] { 9, 13, 17 }, new[] { 14, 18, 22 })]
		[InlineData(new[] { 9, 10, 17, 18, 30 }, new[] { 13, 14 }, new[] { 17, 18 })]
		public void TheTableSuggestsAReply(int[] hand, int[] play, int[] suggested)
		{
			// Seat 2 holds the turn. Its play below passes the turn to seat 1, which triggers the
			// suggestion.
			Playing(hand, curNoPlayer: 2);
			Played(2, 1, play);
			Assert.Equal(suggested, Selected());
			// The deselect button appears only when something has been selected for the player.
			Assert.Equal(suggested.Length > 0, Table._btnBoChon.activeSelf);
		}

		[Fact]
		public void CashChangesAndTheRoundEndsShowingTheHands()
		{
			Playing(new[] { 9, 10 });
			// A cash change updates seat 2's cash, its signed change and its message.
			Push("PLAYER_CHANGE_CASH", Obj("noPlayer", 2, "userCashAffect", -100.0, "userCash", 900.0, "userMessageAffect", "Chặt heo"));
			Player bob = Table._players[1];
			Assert.Equal(new[] { "900", "-100", "Chặt heo" }, new[] { bob.txtCash.text, bob.txtCashAffect.text, bob.txtAffect.text });

			Push("GAME_FINISH", Obj("userAffect", Array(
				Obj("noPlayer", 1, "cardInHand", new int[0], "userCash", 1500.0, "userMessageAffect", "Thắng", "userCashAffect", 500.0),
				Obj("noPlayer", 2, "cardInHand", new[] { 20, 30 }, "userCash", 400.0, "userMessageAffect", "", "userCashAffect", -500.0))));
			// A finished round leaves 1 as the value read for the Sâm zone in GameUserData.
			Assert.Equal(1, GameUserData.GetInt(Config.SFS_ZONE_SAM_LOC, 0));
			Assert.Equal(new[] { "Thắng", "+500", "1,500" }, new[] { Table._players[0].txtAffect.text, Table._players[0].txtCashAffect.text, Table._players[0].txtCash.text });
			// The finish reveals the other seat's remaining cards and hides its card back.
			Assert.True(CardObject(20).activeSelf && CardObject(30).activeSelf && !bob.cardBack.activeSelf);
			Assert.False(Table._btnDanhBai.activeSelf || Table._btnBoLuot.activeSelf || Table._btnSam.activeSelf);
		}

		[Fact]
		public void ExperienceGiftAndFriendNoticesReachTheTable()
		{
			Playing(new[] { 9 });
			// The gain first shows "+25 exp" in the message manager. The seat's cash updates only
			// after a further 2.5 s.
			Push("PLAYER_EARN_EXP", Obj("expEarn", 25.0, "isLevelUp", true, "userCashAffect", 1000.0, "userCash", 6000.0));
			Run(1.2f);
			Assert.Contains(GameObject.FindGameObjectWithTag("MessageManager").GetComponentsInChildren<Text>(), t => t.text == "+25 exp");
			Run(2.5f);
			Assert.Equal("6,000", Table._players[0].txtCash.text);

			GameUserData.SetInt(Config.SFS_ZONE_SAM_LOC, 5);
			Push("ONLINE_GIFT_START", Obj("onlineGiftInfo", Obj("timeRemain", 90)));
			Run(1f);
			// One second into a 90 s gift, the countdown reads "01:29".
			Assert.Equal("01:29", Table.onlineGift.txtTime.text);

			// A friend request is stored under the awaiting-acceptance relation.
			Push("FRIEND_REQUEST_NOTIFY", Obj("userId", "77", "username", "eve", "displayName", "Eve", "star", 1f, "avatar", "3", "state", 1));
			Assert.Contains(UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_ACCEPT_AWAIT), f => f.userId == "77");
		}

		[Fact]
		public void QuickChatsAndEmotesShowOnTheSeats()
		{
			Playing(new[] { 9 });
			Buttons.Chat_OnClick();
			ChatManager chat = Find<ChatManager>();
			Assert.True(chat._panelContent.activeSelf);
			// The second quick-chat entry is "Nhanh lên", and it shows on the local seat.
			chat._panelQuickChatList.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
			Run(0.1f);
			Assert.Contains(Table._players[0].GetComponentsInChildren<Text>(), t => t.text == "Nhanh lên");

			User bob = Server.AddUser("bob", room);
			// A public message flagged isIcon fires an animator trigger named by the message text
			// at the chat slot of seat index 1.
			Server.PublicMessage(room, bob, "cuoi", Obj("isIcon", true));
			Run(0.1f);
			Assert.Contains("SetTrigger(cuoi)", Table._playerChatAnim.transform.GetChild(1).GetComponent<Animator>().Calls);
		}

		[Fact]
		public void LeavingBetweenRoundsIsImmediate()
		{
			EnterTable();
			Snapshot(GameState.CHO_CHOI, 1, 1, Array(Seat(1, "player1")));
			// Between rounds, Back leaves the room and loads the lobby within a second.
			Buttons.Back_OnClick();
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}

		[Fact]
		public void LeavingDuringTheDeclarationIsRegisteredAndDoneWhenTheRoundEnds()
		{
			EnterTable();
			Snapshot(GameState.CHO_BAO_SAM, 1, 2, Array(Seat(1, "player1", true), Seat(2, "bob", true)), "timeRemain", 30f, "cardInHand", new[] { 9 });
			// During the declaration, Back asks for confirmation instead of leaving. OK only
			// registers the leave, so the table scene stays.
			Buttons.Back_OnClick();
			Assert.Equal("Bạn đăng ký rời bàn khi hết ván?", Modal);
			Find<ModalPanel>().okButton.onClick.Invoke();
			Run(1f);
			Assert.Equal("Syrevia SamLoc", ActiveScene);
			Push("GAME_FINISH", Obj("userAffect", Array()));
			// The leave is carried out once the finish is followed by the waiting state: the room
			// is left and the lobby loads.
			Push("GAME_WAITING", Obj("noPlayer", 1, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob"))));
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}
	}
}
