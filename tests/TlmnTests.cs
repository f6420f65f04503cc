/*
 * Plays the shedding-card table through its GameManager: entering, rebuilding from server
 * snapshots, seating and readiness, the deal, choosing and playing cards, the CanThrow rule check,
 * suggested replies, timeouts, the end-of-round counted-cards dialog, notices, chat and leaving. A
 * card code indexes the table's card objects after subtracting 9, so code 9 is _cards[0]; CardOf
 * and Selected use this to read which own cards are raised. Playing starts a round already in
 * progress, and each test pushes server messages or calls ButtonManager handlers, advancing time
 * with Run so timers and animations act.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.StandIn;
using Syrevia;
using Syrevia.TLMN;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class TlmnTests : SheddingTableClient
	{
		private static GameManager Table => Find<GameManager>();

		/// <summary>
		/// Enters a four-seat TLMN room whose DemLa room variable switches on the counted-cards
		/// variant, which shows in the table name and the end-of-round dialog.
		/// </summary>
		private void EnterTable(bool owner = false, bool demLa = false)
		{
			EnterTable(Config.SFS_ZONE_TLMN, 4, owner, new SFSRoomVariable("DemLa", demLa));
		}

		/// <summary>
		/// One seat entry as a snapshot sends it. The display name is the user name upper-cased,
		/// which is what the result rows show, and each seat starts with 1,000 cash.
		/// </summary>
		private static SFSObject Seat(int no, string name, bool ready = false, bool boLuot = false)
		{
			return Obj("noPlayer", no, "userID", "id" + no, "userName", name, "displayName", name.ToUpper(), "userCash", 1000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", ready, "isConfirm", false, "boLuot", boLuot);
		}

		/// <summary>A round in play: player1 (seat 1), bob (2) and carol (3); whose turn and the plays on the table as given.</summary>
		private void Playing(int[] hand, int curNoPlayer = 1, float timeRemain = 30f, bool demLa = false, params int[][] plays)
		{
			EnterTable(demLa: demLa);
			Snapshot(GameState.DANG_CHOI, 1, 3, Array(Seat(1, "player1", true), Seat(2, "bob", true), Seat(3, "carol", true)),
				"curNoPlayer", curNoPlayer, "timeRemain", timeRemain, "cardInHand", hand, "cardThrowList", Array(plays));
		}

		/// <summary>
		/// Maps a card code to its card component through the offset of 9.
		/// </summary>
		private static Card CardOf(int code)
		{
			return Table._cards[code - 9].GetComponent<Card>();
		}

		/// <summary>
		/// Codes in the player's own hand whose cards are raised, sorted ascending so the
		/// assertions do not depend on click order.
		/// </summary>
		private static int[] Selected()
		{
			return Table._players[0].CardInHand.Where(c => CardOf(c).wasSelected).OrderBy(c => c).ToArray();
		}

		private static ButtonManager Buttons => Find<ButtonManager>();

		[Fact]
		public void EnteringRebuildsTheTableFromTheSnapshotAndAResumeAsksForANewOne()
		{
			EnterTable(demLa: true);
			Assert.Equal("Syrevia TLMN", ActiveScene);
			Assert.NotNull(Server.LastRequest("PLAYER_ENTER_ROOM"));
			SFSArray seats = Array(Seat(1, "player1", true), Seat(2, "bob", true, boLuot: true), Seat(3, "carol", true), Seat(4, "dave", true));
			object[] round = { "curNoPlayer", 1, "timeRemain", 30f, "cardInHand", new[] { 33, 9, 20 }, "cardThrowList", Array(new[] { 40 }) };
			Snapshot(GameState.DANG_CHOI, 1, 4, seats, round);

			// The name joins the game, the room id, the counted-cards label (because DemLa is
			// true) and the bet.
			Assert.Equal("TLMN - B" + room.Id + " - đếm lá - cược 500", Table._txtTableName.text);
			Assert.Equal(new[] { "player1", "bob", "carol", "dave" }, Table._players.Select(p => p.UserName));
			Assert.True(Table._players.Skip(1).All(p => p.IsActive() && p.cardBack.activeSelf));
			// The snapshot hand 33, 9, 20 is sorted on arrival, and the 40 already on the table is
			// shown too.
			Assert.Equal(new[] { 9, 20, 33 }, Table._players[0].CardInHand);
			Assert.True(new[] { 9, 20, 33, 40 }.All(c => Table._cards[c - 9].activeSelf));
			// It is the player's turn with nothing chosen, so the play button shows but is
			// disabled while passing is available.
			Assert.True(Table._btnDanhBai.activeSelf && !Table._btnDanhBai.GetComponent<Button>().interactable && Table._btnBoLuot.activeSelf);

			// A resumed connection asks for GAME_STATE, and the same snapshot is then applied a
			// second time.
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RESUME, null);
			Run(0.1f);
			Assert.NotNull(Server.LastRequest("GAME_STATE"));
			Snapshot(GameState.DANG_CHOI, 1, 4, seats, round);
			// bob's pass was counted once: carol's makes two of the three needed, so the play stays.
			Passed(3, 4);
			Assert.True(Table._cards[40 - 9].activeSelf);

			// The trick closed while away: the snapshot's empty table replaces the old play, so the turn leads.
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RESUME, null);
			Run(0.1f);
			Snapshot(GameState.DANG_CHOI, 1, 4, Array(Seat(1, "player1", true), Seat(2, "bob", true), Seat(3, "carol", true), Seat(4, "dave", true)),
				"curNoPlayer", 1, "timeRemain", 30f, "cardInHand", new[] { 33, 9, 20 }, "cardThrowList", Array());
			// With an empty cardThrowList the old play is hidden, and a lone card is accepted as a
			// lead.
			Assert.False(Table._cards[40 - 9].activeSelf);
			Assert.True(Table.CanThrow(new List<int> { 9 }));
		}

		[Fact]
		public void SeatsFillAndEmptyAndTheOwnerStartsWhenEveryoneIsReady()
		{
			EnterTable(owner: true);
			// The owner is alone, so the ready button reads as the start label and stays disabled.
			Snapshot(GameState.CHO_CHOI, 1, 1, Array(Seat(1, "player1")));
			Button start = Table._btnReady.GetComponent<Button>();
			Assert.Equal("BẮT ĐẦU", Table._btnReady.GetComponentInChildren<Text>().text);
			Assert.False(start.interactable);

			// The joining user is seated from its user variables: seat 2 takes the name and shows
			// cash 800.
			User bob = Server.AddUser("bob", room, new SFSUserVariable("UserID", "7"), new SFSUserVariable("DisplayName", "Bob"),
				new SFSUserVariable("UserCash", 800.0), new SFSUserVariable("UserAvatar", "2"));
			Run(0.1f);
			Assert.Equal("bob", Table._players[1].UserName);
			Assert.Equal("800", Table._players[1].txtCash.text);
			Push("PLAYER_READY", Obj("userName", "bob", "isReady", true));
			Assert.True(start.interactable);
			// A newcomer is not ready yet: Start waits for them.
			User carol = Server.AddUser("carol", room, new SFSUserVariable("UserID", "8"), new SFSUserVariable("DisplayName", "Carol"),
				new SFSUserVariable("UserCash", 900.0), new SFSUserVariable("UserAvatar", "3"));
			Run(0.1f);
			Assert.False(start.interactable);
			Server.RemoveUser(carol, room);
			Run(0.1f);
			Assert.True(start.interactable);

			// The owner's press sends isReady true and hides the button.
			Buttons.Ready_OnClick();
			Assert.True(Server.LastRequest("PLAYER_READY").Params.GetBool("isReady"));
			Assert.False(Table._btnReady.activeSelf);

			// With seat 2 gone, only the owner remains, so Start is disabled again.
			Server.RemoveUser(bob, room);
			Run(0.1f);
			Assert.False(Table._players[1].IsActive());
			Assert.False(start.interactable);

			Push("GAME_WAIT_PLAYER", Obj());
			Run(0.5f);
			Assert.StartsWith("Chờ thêm người để chơi.", Table._txtWaitPlayer.text);
		}

		[Fact]
		public void TheDealSortsThirteenCardsIntoTheHandAndStartsTheTurn()
		{
			EnterTable();
			Snapshot(GameState.CHO_CHOI, 1, 2, Array(Seat(1, "player1", true), Seat(2, "bob", true)));
			// Thirteen unsorted codes: the hand must come back in ascending order, with each card
			// shown and marked as in the hand.
			int[] hand = { 60, 9, 33, 12, 48, 21, 17, 56, 10, 29, 41, 44, 25 };
			Push("GAME_START", Obj("noPlayer", 1, "totalPlayer", 2, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob")), "cardInHand", hand,
				"curNoPlayer", 1, "timeRemain", 20f));

			Assert.Equal(hand.OrderBy(c => c), Table._players[0].CardInHand);
			Assert.True(hand.All(c => Table._cards[c - 9].activeSelf && CardOf(c).inUser));
			Assert.True(Table._players[1].cardBack.activeSelf);
			Assert.False(Table._btnReady.activeSelf);
			Assert.True(Table._btnDanhBai.activeSelf);
			// Half of the 20-second turn has passed, so the timer fill is about 10 / 20 = 0.5,
			// checked within 0.4 to 0.6.
			Run(10f);
			Assert.InRange(Table._players[0].progressTimer.fillAmount, 0.4f, 0.6f);
		}

		[Fact]
		public void TappedCardsArePlayedWhenTheyBeatTheTableAndPassesCloseTheTrick()
		{
			Playing(new[] { 9, 10, 20, 30 });
			// _cards[0] is code 9 and _cards[11] is code 20.
			Host.Click(Table._cards[0]);
			Host.Click(Table._cards[20 - 9]);
			Assert.Equal(new[] { 9, 20 }, Selected());
			Assert.True(Table._btnBoChon.activeSelf && Table._btnDanhBai.GetComponent<Button>().interactable);
			// Any selection enables the play button, but 9 with 20 fails the rule check, so
			// nothing is sent.
			Buttons.DanhBai_OnClick();
			Assert.Null(Server.LastRequest("PLAYER_DANH_BAI"));

			Buttons.BoChon_OnClick();
			Assert.Empty(Selected());
			Assert.False(Table._btnBoChon.activeSelf);
			Host.Click(Table._cards[0]);
			Host.Click(Table._cards[1]);
			Buttons.DanhBai_OnClick();
			Assert.Equal(new[] { 9, 10 }, Server.LastRequest("PLAYER_DANH_BAI").Params.GetIntArray("cardThrow"));

			// Seat 1's play of 9 and 10 leaves 20 and 30 in hand, and the played cards shrink on
			// the table.
			Played(1, 2, 9, 10);
			Assert.Equal(new[] { 20, 30 }, Table._players[0].CardInHand);
			Assert.True(!CardOf(9).inUser && Table._cards[0].transform.localScale.x == 0.35f);
			Assert.False(Table._btnDanhBai.activeSelf);
			// Seat 2 beats it, seat 3 passes, and the turn comes back to the player, who may pass.
			Played(2, 3, 13, 14);
			Passed(3, 1);
			Assert.True(Table._btnBoLuot.activeSelf);
			Buttons.BoLuot_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_BO_LUOT"));

			// Two passes after seat 2's play close the trick, and every card on the table is
			// hidden.
			Passed(1, 2);
			Assert.False(Table._cards[13 - 9].activeSelf);
			Assert.False(Table._cards[0].activeSelf);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void OnTimeoutTheTableLeadsItsLowestCardOrPassesOnce(bool tableEmpty)
		{
			// Half a second of turn, then two seconds of play. With an empty table the lowest card
			// is led, 9 out of 30, 9 and 20; with 50 on the table the turn is passed. Either way
			// exactly one request is sent.
			Playing(new[] { 30, 9, 20 }, timeRemain: 0.5f, plays: tableEmpty ? new int[0][] : new[] { new[] { 50 } });
			Run(2f);
			List<ExtensionCall> plays = Server.RequestsOf("PLAYER_DANH_BAI"), passes = Server.RequestsOf("PLAYER_BO_LUOT");
			Assert.Equal(tableEmpty ? 1 : 0, plays.Count);
			Assert.Equal(tableEmpty ? 0 : 1, passes.Count);
			if (tableEmpty)
			{
				Assert.Equal(new[] { 9 }, plays[0].Params.GetIntArray("cardThrow"));
			}
		}
		[Theory]
		// An empty table takes a single card or any combination, never junk or a straight through the 2.
		[InlineData(new int[0], new[] { 9 }, true)]
		[InlineData(new int[0], new[] { 9, 10, 11 }, true)]
		[InlineData(new int[0], new[] { 9, 13 }, false)]
		[InlineData(new int[0], new[] { 49, 53, 57 }, false)]
		[InlineData(new int[0], new[] { 49, 50, 53, 54, 57, 58 }, false)]
		// A single is beaten by a higher single (the suit breaks a tie), a 2 also by a run of pairs or four of a kind.
		[InlineData(new[] { 20 }, new[] { 21 }, true)]
		[InlineData(new[] { 20 }, new[] { 19 }, false)]
		[InlineData(new[] { 20 }, new[] { 21, 22 }, false)]
		[InlineData(new[] { 57 }, new[] { 9, 10, 13, 14, 17, 18 }, true)]
		[InlineData(new[] { 57 }, new[] { 9, 10, 11, 12 }, true)]
		[InlineData(new[] { 57 }, new[] { 9, 10 }, false)]
		// A pair of 2s falls to a higher pair of 2s, four of a kind or four pairs in a run; three 2s to nothing.
		[InlineData(new[] { 57, 58 }, new[] { 59, 60 }, true)]
		[InlineData(new[] { 57, 58 }, new[] { 9, 10, 11, 12 }, true)]
		[InlineData(new[] { 57, 58 }, new[] { 9, 10, 13, 14, 17, 18, 21, 22 }, true)]
		[InlineData(new[] { 57, 58 }, new[] { 9, 10, 13, 14, 17, 18 }, false)]
		[InlineData(new[] { 57, 58, 59 }, new[] { 9, 10, 11, 12 }, false)]
		// Three pairs in a run fall to four of a kind, four of a kind to four pairs in a run; else same shape, higher top.
		[InlineData(new[] { 29, 30, 33, 34, 37, 38 }, new[] { 9, 10, 11, 12 }, true)]
		[InlineData(new[] { 29, 30, 33, 34, 37, 38 }, new[] { 9, 10, 13, 14, 17, 18 }, false)]
		[InlineData(new[] { 9, 10, 11, 12 }, new[] { 13, 14, 17, 18, 21, 22, 25, 26 }, true)]
		[InlineData(new[] { 9, 10, 11, 12 }, new[] { 13, 14, 15, 16 }, true)]
		[InlineData(new[] { 9, 13, 17 }, new[] { 13, 17, 21, 25 }, false)]
		[InlineData(new[] { 13, 14 }, new[] { 11, 12 }, false)]
		public void CanThrowFollowsTheRules(int[] table, int[] selection, bool allowed)
		{
			// The one-card hand does not matter here: CanThrow is asked directly against the given
			// last play, or against an empty table.
			Playing(new[] { 60 }, plays: table.Length == 0 ? new int[0][] : new[] { table });
			Assert.Equal(allowed, Table.CanThrow(selection.ToList()));
		}

		[Theory]
		// Against a single 2: three pairs in a run, else four of a kind; a run of pairs never reaches the 2s.
		[InlineData(new[] { 9, 10, 13, 14, 17, 18, 30 }, new[] { 60 }, new[] { 9, 10, 13, 14, 17, 18 })]
		[InlineData(new[] { 21, 22, 23, 24, 30 }, new[] { 60 }, new[] { 21, 22, 23, 24 })]
		[InlineData(new[] { 9, 49, 50, 53, 54, 57, 58 }, new[] { 60 }, new int[0])]
		// Otherwise the lowest play of the same shape that beats the table.
		[InlineData(new[] { 9, 10, 17, 18, 30 }, new[] { 13, 14 }, new[] { 17, 18 })]
		[InlineData(new[] { 10, 14, 22, 25, 30 }, new[] { 9, 13, 17 }, new[] { 22, 25, 30 })]
		public void TheTableSuggestsAReply(int[] hand, int[] play, int[] suggested)
		{
			// The turn starts at seat 2; its play hands the turn to the player, and the table then
			// raises its suggested reply.
			Playing(hand, curNoPlayer: 2);
			Played(2, 1, play);
			Assert.Equal(suggested, Selected());
			// Deselect appears only when a suggestion was raised.
			Assert.Equal(suggested.Length > 0, Table._btnBoChon.activeSelf);
		}

		[Fact]
		public void CashChangesAndTheRoundEndsWithTheCountedCardsTable()
		{
			Playing(new[] { 9, 10 }, demLa: true);
			Push("PLAYER_CHANGE_CASH", Obj("noPlayer", 2, "userCashAffect", -100.0, "userCash", 900.0, "userMessageAffect", "Chặt heo"));
			Player bob = Table._players[1];
			// The cash change updates seat 2's balance, the signed change and its reason.
			Assert.Equal(new[] { "900", "-100", "Chặt heo" }, new[] { bob.txtCash.text, bob.txtCashAffect.text, bob.txtAffect.text });

			Push("GAME_FINISH", Obj("userAffect", Array(
				Obj("noPlayer", 1, "cardInHand", new int[0], "userCash", 1500.0, "userMessageAffect", "", "userCashAffect", 500.0),
				Obj("noPlayer", 2, "cardInHand", new[] { 20, 30 }, "userCash", 400.0, "userMessageAffect", "", "userCashAffect", -500.0))));
			// The finished round adds one to the zone's games-played count, the count the gated
			// features wait on.
			Assert.Equal(1, GameUserData.GetInt(Config.SFS_ZONE_TLMN, 0));
			// The loser's remaining cards are turned face up in place of the card back.
			Assert.True(Table._cards[20 - 9].activeSelf && !bob.cardBack.activeSelf);
			Run(1f);
			Assert.True(Table.demLaDialog.activeSelf);
			ItemDemLa[] rows = Table.panelDemLa.GetComponentsInChildren<ItemDemLa>();
			// Each row joins the upper-cased display name, the note and the signed amount; two
			// cards left read as losing two.
			Assert.Equal(new[] { "PLAYER1 Thắng 500", "BOB Thua 2 lá -500" }, rows.Select(r => r.txtTenNguoiChoi.text + " " + r.txtGhiChu.text + " " + r.txtKetQua.text));
			// About 8.5 seconds after the finish, the dialog has closed by itself and its rows
			// have been removed.
			Run(7.5f);
			Assert.False(Table.demLaDialog.activeSelf);
			Assert.Empty(Table.panelDemLa.GetComponentsInChildren<ItemDemLa>());
		}

		[Theory]
		[InlineData(new int[0], "", "Thắng")]
		[InlineData(new[] { 9, 13, 17, 21, 25 }, "", "Thua 5 lá")]
		[InlineData(new[] { 9, 13, 17, 21, 25, 29, 33, 37, 41, 45, 49, 53, 57 }, "", "Thua cóng")]
		[InlineData(new[] { 9, 10, 11, 12, 30 }, "", "Thúi tứ quý")]
		[InlineData(new[] { 9, 10, 13, 14, 17, 18 }, "", "Thúi đôi thông")]
		[InlineData(new[] { 49, 50, 53, 54, 57, 58 }, "", "Thua 6 lá")]
		[InlineData(new[] { 9 }, "Cháy", "Cháy")]
		public void TheResultTableNotesEachHand(int[] hand, string message, string note)
		{
			// Only the note of the one finishing row is read; when userMessageAffect is not empty,
			// the note is that message.
			Playing(new[] { 9 }, demLa: true);
			Push("GAME_FINISH", Obj("userAffect", Array(Obj("noPlayer", 2, "cardInHand", hand, "userCash", 400.0, "userMessageAffect", message, "userCashAffect", -500.0))));
			Assert.Equal(note, Table.panelDemLa.GetComponentInChildren<ItemDemLa>().txtGhiChu.text);
		}

		[Fact]
		public void ExperienceGiftAndFriendNoticesReachTheTable()
		{
			Playing(new[] { 9 });
			Push("PLAYER_EARN_EXP", Obj("expEarn", 25.0, "isLevelUp", true, "userCashAffect", 1000.0, "userCash", 6000.0));
			// The exp text shows after 1.2 seconds, and the new cash 2.5 seconds after that.
			Run(1.2f);
			Assert.Contains(GameObject.FindGameObjectWithTag("MessageManager").GetComponentsInChildren<Text>(), t => t.text == "+25 exp");
			Run(2.5f);
			Assert.Equal("6,000", Table._players[0].txtCash.text);

			// The gift shows once the review-gated features do, after five rounds in one zone.
			Push("ONLINE_GIFT_START", Obj("onlineGiftInfo", Obj("timeRemain", 90)));
			Assert.False(Table.onlineGift.gameObject.activeSelf);
			GameUserData.SetInt(Config.SFS_ZONE_TLMN, 5);
			Push("ONLINE_GIFT_START", Obj("onlineGiftInfo", Obj("timeRemain", 90)));
			Run(1f);
			// A 90-second gift reads 01:29 after one second.
			Assert.Equal("01:29", Table.onlineGift.txtTime.text);

			Push("FRIEND_REQUEST_NOTIFY", Obj("userId", "77", "username", "eve", "displayName", "Eve", "star", 1f, "avatar", "3", "state", 1));
			// A friend request lists the user as awaiting acceptance; the relationship update then
			// moves that user to friends.
			Assert.Contains(UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_ACCEPT_AWAIT), f => f.userId == "77");
			Push("USER_RELATIONSHIP_UPDATE", Obj("userId", "77", "action", UserFriends.RELATION_TYPE_FRIEND));
			Assert.Contains(UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_FRIEND), f => f.userId == "77");
		}

		[Fact]
		public void QuickChatsAndEmotesShowOnTheSeats()
		{
			Playing(new[] { 9 });
			Buttons.Chat_OnClick();
			ChatManager chat = Find<ChatManager>();
			Assert.True(chat._panelContent.activeSelf);
			Transform quickChats = chat._panelQuickChatList.transform;
			// The room offers two quick chats; choosing the first closes the panel and shows Hi on
			// the player's own seat.
			Assert.Equal(2, quickChats.childCount);
			quickChats.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Run(0.1f);
			Assert.False(chat._panelContent.activeSelf);
			Assert.Contains(Table._players[0].GetComponentsInChildren<Text>(), t => t.text == "Hi");

			User bob = Server.AddUser("bob", room);
			Server.PublicMessage(room, bob, "cuoi", Obj("isIcon", true));
			Run(0.1f);
			// An icon message plays its trigger on the chat animator at child 1.
			Assert.Contains("SetTrigger(cuoi)", Table._playerChatAnim.transform.GetChild(1).GetComponent<Animator>().Calls);
		}

		[Fact]
		public void LeavingBetweenRoundsIsImmediate()
		{
			EnterTable();
			Snapshot(GameState.CHO_CHOI, 1, 1, Array(Seat(1, "player1")));
			// With no round in play, back leaves the room and the lobby loads within a second.
			Buttons.Back_OnClick();
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}

		[Fact]
		public void LeavingDuringARoundIsRegisteredAndDoneWhenItEnds()
		{
			Playing(new[] { 9 });
			Buttons.Back_OnClick();
			Assert.Equal("Bạn đăng ký rời bàn khi hết ván?", Modal);
			// Confirming only registers the leave; the table stays until the round finishes and
			// the next waiting message arrives.
			Find<ModalPanel>().okButton.onClick.Invoke();
			Run(1f);
			Assert.Equal("Syrevia TLMN", ActiveScene);
			Push("GAME_FINISH", Obj("userAffect", Array()));
			Push("GAME_WAITING", Obj("noPlayer", 1, "noPlayerList", Array(Seat(1, "player1"), Seat(2, "bob"))));
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}
	}
}
