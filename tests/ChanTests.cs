/*
 * Drives the Chan table scene through TableClient's helpers. Each test builds server replies (seat
 * rows, GAME_STATE snapshots, turn, card and result events) as SFSObjects, pushes them, advances
 * time with Run, then asserts on the GameManager's seats, cards and buttons, on the UI texts and
 * sounds, and on the requests the client sent. Shared builders give every test the same seat rows
 * and snapshot keys, and small readers turn the visible state into arrays or strings that compare
 * directly. A test first enters the table, and Playing does that for a round in progress, so a
 * snapshot always comes after entry.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Syrevia;
using Syrevia.Chan;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ChanTests : TableClient
	{
		/// <summary>
		/// Re-read on every use rather than cached, so it reflects whatever table exists at the
		/// moment of the call.
		/// </summary>
		private static GameManager Table => Find<GameManager>();

		private static ButtonManager Buttons => Find<ButtonManager>();

		private void EnterTable()
		{
			EnterTable(Config.SFS_ZONE_CHAN, 8);
		}

		/// <summary>
		/// Builds one listPlayer row: userID is "id" plus the index and displayName the upper-cased
		/// name, so Seat(2, "carol") gives "id2" and "CAROL". Unlike Snapshot it does not merge:
		/// the pairs in more are appended after the usual ones, so callers pass only keys the usual
		/// set lacks, such as the piles from Piles.
		/// </summary>
		private static SFSObject Seat(int index, string name, bool ready = false, params object[] more)
		{
			object[] usual =
			{
				"playerIndex", index, "userID", "id" + index, "userName", name, "displayName", name.ToUpper(), "userCash", 1000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", ready, "playerGopGa", 0.0
			};
			return Obj(usual.Concat(more).ToArray());
		}

		/// <summary>A GAME_STATE snapshot; more keys are added to (or replace) the usual ones.</summary>
		private void Snapshot(GameState state, SFSArray seats, params object[] more)
		{
			object[] usual =
			{
				"gameCash", 500.0, "huongDan", false, "coGa", false, "u417", false, "gopGa", 0.0, "timeWaiting", 20, "gameState", (int)state,
				"quickChatList", new[] { "Hi", "Nhanh lên" }, "listCuocId", new[] { 1, 2 }, "listCuocTitle", new[] { "Thông", "Chì" },
				"listCuocMaxCount", new[] { 1, 1 }, "listCuocOrder", new[] { 2, 1 }, "listPlayer", seats
			};
			// A dictionary so that a key given in more overwrites the usual one instead of
			// appearing twice. For example, Playing passes "turningCard", 99 and then a test's
			// "turningCard", 6; the second write wins and the snapshot carries 6.
			Dictionary<string, object> pairs = new Dictionary<string, object>();
			for (int i = 0; i < usual.Length; i += 2)
			{
				pairs[(string)usual[i]] = usual[i + 1];
			}
			for (int i = 0; i < more.Length; i += 2)
			{
				pairs[(string)more[i]] = more[i + 1];
			}
			// Flattens the pairs back into the alternating key, value list that Obj takes.
			Push("GAME_STATE", Obj(pairs.SelectMany(p => new[] { p.Key, p.Value }).ToArray()));
			// Every snapshot is followed by 1.5 s of Run, so the assertions after a Snapshot call
			// see the table after that time has passed.
			Run(1.5f);
		}

		private static string[] Names()
		{
			// An inactive seat reads as "", so the result compares seat by seat in ListPlayers
			// order, which the assertions show begins with the local player's row.
			return Table.ListPlayers.Select(p => p.IsActive() ? p.UserName : "").ToArray();
		}

		private User Joins(string name)
		{
			// A joining user gets cash 800 and avatar "2", which differ from Seat's 1000 and "1".
			User user = Server.AddUser(name, room, new SFSUserVariable("UserID", "id-" + name), new SFSUserVariable("DisplayName", name.ToUpper()),
				new SFSUserVariable("UserCash", 800.0), new SFSUserVariable("UserAvatar", "2"), new SFSUserVariable("Sex", 0), new SFSUserVariable("UserVipID", 0));
			Run(0.1f);
			return user;
		}

		private void Leaves(User user)
		{
			Server.RemoveUser(user, room);
			Run(0.1f);
		}

		[Fact]
		public void SeatsArePlacedAroundTheTableAndReplacedAsPlayersComeAndGo()
		{
			EnterTable();
			Assert.Equal("Syrevia Chan", ActiveScene);
			Assert.NotNull(Server.LastRequest("PLAYER_ENTER_ROOM"));
			// The rows go round the table after the local one: carol next, then bob, and the top seat stays empty for three.
			Snapshot(GameState.WAITING, Array(Seat(0, "bob"), Seat(1, "player1"), Seat(2, "carol")), "coGa", true, "u417", true);
			// coGa and u417 set in the snapshot give the bracketed suffix of the table info and
			// make the pot text visible.
			Assert.Equal("Bàn: " + room.Id + " [nuôi gà, ù 4-17 ]", Table._txtTableInf.text);
			Assert.Equal("Cược: $500", Table._txtGameCash.text);
			Assert.True(Table._txtGa.gameObject.activeSelf && Table._btnReady.activeSelf);
			Assert.Equal(new[] { "player1", "carol", "", "bob" }, Names());
			User bob = Joins("bob"), carol = Joins("carol");

			// dave takes the only free row, the top one, and gets server index 3 while the others
			// keep 1, 2 and 0.
			User dave = Joins("dave");
			Assert.Equal(new[] { "player1", "carol", "dave", "bob" }, Names());
			Assert.Equal(new[] { 1, 2, 3, 0 }, Table.ListPlayers.Select(p => p.Index));

			// Leaving renumbers the seats that remain: dave goes from index 3 to 2 and moves into
			// carol's row.
			Leaves(carol);
			Assert.Equal(new[] { "player1", "dave", "", "bob" }, Names());
			Assert.Equal(2, Table.ListPlayers[1].Index);
			// With two players left they sit opposite each other, their indices close up to 0 and
			// 1, and the empty rows read -1.
			Leaves(bob);
			Assert.Equal(new[] { "player1", "", "dave", "" }, Names());
			Assert.Equal(new[] { 0, -1, 1, -1 }, Table.ListPlayers.Select(p => p.Index));

			Buttons.Ready_OnClick();
			Assert.True(Server.LastRequest("PLAYER_READY").Params.GetBool("isReady"));
			Button back = Table._btnBack.GetComponent<Button>();
			// Right after the ready request the back button is disabled; it becomes interactable
			// again only after the answer and 1.5 s of Run.
			Assert.False(back.interactable);
			Push("PLAYER_READY", Obj("userName", "player1", "isReady", true, "playerIndex", 0));
			// The local player's own PLAYER_READY answer switches the button's label to the cancel
			// text.
			Assert.Equal("HUỶ SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
			Run(1.5f);
			Assert.True(back.interactable);
			// dave's server index 1 maps to row 2, so the ready flag lands there.
			Push("PLAYER_READY", Obj("userName", "dave", "isReady", true, "playerIndex", 1));
			Assert.True(Table.ListPlayers[2].IsReady);

			Leaves(dave);
			// Alone at the table, the local player no longer sees the ready button.
			Assert.False(Table._btnReady.activeSelf);

			// A dropped connection shows the spinner until it is back; then the table asks for the state again.
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RETRY, null);
			Run(0.1f);
			Assert.NotNull(GameObject.Find("Waiting"));
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RESUME, null);
			Run(0.1f);
			Assert.Null(GameObject.Find("Waiting"));
			// The second PLAYER_ENTER_ROOM is the state request sent after the resume.
			Assert.Equal(2, Server.RequestsOf("PLAYER_ENTER_ROOM").Count);
		}

		[Fact]
		public void APlayerWhoLeavesARoundIsRemovedWhenItEnds()
		{
			EnterTable();
			// Three seated and playing, with bob to draw.
			Snapshot(GameState.PLAYING, Array(Seat(0, "player1", true, Piles(0)), Seat(1, "bob", true, Piles()), Seat(2, "carol", true, Piles())),
				"currentPlayer", 1, "playerState", (int)PLAYER_STATE.GET, "turningCard", 99, "cardsRemain", 20, "timeRemain", 20f);
			Joins("bob");
			Leaves(Joins("carol"));
			// During the round her row keeps her name even though she has left.
			Assert.Equal("carol", Table.ListPlayers[3].UserName);

			// The finish list leaves her out, which is when her seat is cleared.
			Push("GAME_FINISH", Obj("listPlayer", Array(Seat(0, "player1"), Seat(1, "bob"))));
			Run(0.5f);
			// The two left sit as two do: bob opposite.
			Assert.Equal(new[] { "player1", "", "bob", "" }, Names());
			// Her seat keeps no number, so the next player to come takes the one after bob's.
			Joins("dave");
			Assert.Equal(new[] { "player1", "bob", "", "dave" }, Names());
			// dave gets index 2, after bob's 1.
			Assert.Equal(2, Table.ListPlayers[3].Index);
		}

		[Fact]
		public void ARefusedEntryGoesBackToTheGameList()
		{
			EnterTable();
			// A refused entry carries only a message; one second of Run is enough to reach the
			// game list.
			Push("PLAYER_ENTER_ROOM", Obj("message", "Bàn đã đủ người"), status: false);
			Run(1f);
			Assert.Equal("Syrevia Games", ActiveScene);
		}

		private static object[] Piles(params int[] hand)
		{
			// The four piles of a seat: only the hand is filled, the left, claimed-left and right
			// piles start empty.
			return new object[] { "cardInHand", hand, "cardLeft", new int[0], "cardLeftChiu", new int[0], "cardRight", new int[0] };
		}

		/// <summary>A round in play between player1 (server seat 0) and bob (1); the turn, its state and more keys as given.</summary>
		private void Playing(int[] hand, PLAYER_STATE state = PLAYER_STATE.TURN, int current = 0, params object[] more)
		{
			EnterTable();
			// The round keys come first so that any repeated key in more replaces them when
			// Snapshot merges.
			object[] round = { "currentPlayer", current, "playerState", (int)state, "turningCard", 99, "cardsRemain", 20, "timeRemain", 20f };
			// Server seat 1 sits opposite the local player, on row 2, as the result test reads it.
			Snapshot(GameState.PLAYING, Array(Seat(0, "player1", true, Piles(hand)), Seat(1, "bob", true, Piles())), round.Concat(more).ToArray());
		}

		private void Next(PLAYER_STATE state, int current)
		{
			Push("NEXT_PLAYER", Obj("timeRemain", 20f, "playerState", (int)state, "currentPlayer", current));
		}

		/// <summary>The play buttons shown, in a fixed order.</summary>
		private static string Shown()
		{
			// Fixed order so the joined names compare as one string; no visible button gives "".
			GameManager t = Table;
			(string, GameObject)[] buttons =
			{
				("BocBai", t._btnBocBai), ("AnBai", t._btnAnBai), ("DanhBai", t._btnDanhBai), ("Duoi", t._btnDuoi), ("Chiu", t._btnChiu),
				("BoChiu", t._btnBoChiu), ("U", t._btnU), ("BoU", t._btnBoU)
			};
			return string.Join(" ", buttons.Where(b => b.Item2.activeSelf).Select(b => b.Item1));
		}

		private static Card CardOf(int id)
		{
			// ListCards is indexed by card id.
			return Table.ListCards[id].GetComponent<Card>();
		}

		private static int[] Selected()
		{
			// Returned in hand order, not in the order the cards were clicked.
			return Table.ListPlayers[0].CardInHand.Where(id => CardOf(id).WasSelected).ToArray();
		}

		private static IEnumerable<string> Messages()
		{
			// Every text under the object tagged MessageManager, banners included.
			return GameObject.FindGameObjectWithTag("MessageManager").GetComponentsInChildren<Text>().Select(t => t.text);
		}

		private static List<string> Sounds()
		{
			// The table's AudioSource records the names played; tests read the newest with
			// TakeLast.
			return Table.GetComponent<AudioSource>().Played;
		}

		[Fact]
		public void JoiningARoundInPlayWatchesItWithoutItsButtons()
		{
			EnterTable();
			// The local player is server seat 3 and not ready, so only watching.
			SFSArray rows = Array(Seat(0, "bob", true, Piles()), Seat(1, "carol", true, Piles()), Seat(2, "dave", true, Piles()), Seat(3, "player1", false, Piles()));
			Snapshot(GameState.PLAYING, rows, "currentPlayer", 0, "playerState", (int)PLAYER_STATE.CHO_U, "turningCard", 9, "cardsRemain", 20, "timeRemain", 20f);
			Assert.Equal(new[] { "player1", "bob", "carol", "dave" }, Names());
			Assert.Contains("Hãy chờ kết thúc ván đấu để tham gia!", Messages());
			// The turn is bob's: no button of his, and the seats were known, so the state is not asked again.
			Assert.Equal("", Shown());
			Assert.Single(Server.RequestsOf("PLAYER_ENTER_ROOM"));
			Assert.True(Table.Dock.activeSelf && Table._txtCardRemain.gameObject.activeSelf);

			// One more watcher finds no seat, and leaving changes no seat's number.
			Leaves(Joins("eve"));
			// The extra watcher's join and leave leave every index as it was: 3, 0, 1, 2.
			Assert.Equal(new[] { 3, 0, 1, 2 }, Table.ListPlayers.Select(p => p.Index));
		}

		[Fact]
		public void TheDealFansTheHandAndEachTurnShowsTheButtonsOfItsState()
		{
			EnterTable();
			Snapshot(GameState.WAITING, Array(Seat(0, "player1", true), Seat(1, "bob", true)));
			// Nineteen card ids 0, 5, …, 90.
			int[] hand = Enumerable.Range(0, 19).Select(i => i * 5).ToArray();
			Push("GAME_START", Obj("gameState", (int)GameState.PLAYING, "listPlayer", Array(Seat(0, "player1", true, Piles()), Seat(1, "bob", true, Piles())),
				"gameCash", 500.0, "huongDan", false, "coGa", false, "u417", false, "gopGa", 0.0, "timeWaiting", 20, "playerState", (int)PLAYER_STATE.TURN,
				"totalPlayer", 2, "currentPlayer", 0, "lastWinner", 1, "turningCard", 99, "cardsRemain", 23, "cardInHand", hand, "timeRemain", 20f));
			Run(10f);
			Assert.False(Table._btnReady.activeSelf);
			Assert.Equal(hand, Table.ListPlayers[0].CardInHand);
			Assert.True(hand.All(id => Table.ListCards[id].activeSelf && CardOf(id).CanSelect));
			// 19 cards fan 12.2 degrees apart around the middle one.
			Assert.Equal(new[] { 109.8f, 0f, 250.2f }, new[] { 0, 9, 18 }.Select(i => Table.ListCards[hand[i]].transform.localEulerAngles.z % 360f), new FloatComparer());
			Assert.Equal("23", Table._txtCardRemain.text);
			Assert.Equal("DanhBai", Shown());

			// A state given to bob shows none of the local player's buttons; the same GET given to
			// seat 0 shows draw and take.
			Next(PLAYER_STATE.GET, 1);
			Assert.Equal("", Shown());
			Next(PLAYER_STATE.GET, 0);
			Assert.Equal("BocBai AnBai", Shown());
			// A resume's snapshot of its turn to throw shows that button alone.
			Snapshot(GameState.PLAYING, Array(Seat(0, "player1", true, Piles(hand)), Seat(1, "bob", true, Piles())), "currentPlayer", 0,
				"playerState", (int)PLAYER_STATE.TURN, "turningCard", 99, "cardsRemain", 23, "timeRemain", 20f);
			Assert.Equal("DanhBai", Shown());
			Next(PLAYER_STATE.GET, 1);
			// OPEN offers take and let go, CHIU offers claim and refuse, TURN offers throw.
			Next(PLAYER_STATE.OPEN, 0);
			Assert.Equal("AnBai Duoi", Shown());
			Next(PLAYER_STATE.CHIU, 0);
			Assert.Equal("Chiu BoChiu", Shown());
			Next(PLAYER_STATE.TURN, 0);
			Assert.Equal("DanhBai", Shown());

			// With the stock's last card drawn there is nothing to let go.
			Next(PLAYER_STATE.GET, 1);
			Push("OPEN_CARD", Obj("timeRemain", 20f, "cardsRemain", 1, "playerState", (int)PLAYER_STATE.OPEN, "currentPlayer", 1, "turningCard", 98, "cardRight", new[] { 98 }));
			// With cardsRemain at 1, not even the take button shows for this OPEN.
			Next(PLAYER_STATE.OPEN, 0);
			Assert.Equal("", Shown());
		}

		[Fact]
		public void ADrawnCardIsTakenOrLetGoAndTheSelectedCardThrown()
		{
			int[] hand = { 0, 10, 20, 30, 41 };
			Playing(hand, PLAYER_STATE.GET);
			Assert.Equal("BocBai AnBai", Shown());
			// Drawing sends OPEN_CARD; the drawn card 40 arrives in the reply that follows.
			Buttons.BocBai_OnClick();
			Assert.NotNull(Server.LastRequest("OPEN_CARD"));
			Push("OPEN_CARD", Obj("timeRemain", 20f, "cardsRemain", 19, "playerState", (int)PLAYER_STATE.OPEN, "currentPlayer", 0, "turningCard", 40, "cardRight", new[] { 40 }));
			Push("GAME_CONTINUE", Obj("lastCmd", "OPEN_CARD", "currentPlayer", 0));
			Assert.True(Table.ListCards[40].activeSelf);
			Assert.Equal("AnBai Duoi", Shown());
			// Letting go sends NEXT_PLAYER.
			Buttons.Duoi_OnClick();
			Assert.NotNull(Server.LastRequest("NEXT_PLAYER"));

			// A take hides the buttons until the answer; a refusal brings them back and shows the
			// server's message.
			Buttons.AnBai_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_EAT_CARD"));
			Assert.Equal("", Shown());
			Push("PLAYER_EAT_CARD", Obj("message", "Không ăn được"), status: false);
			Assert.Equal("AnBai Duoi", Shown());
			Assert.Contains("Không ăn được", Messages());
			Buttons.AnBai_OnClick();
			// The accepted take moves 40 and 41 into the left pile, and 41 can no longer be
			// selected.
			Push("PLAYER_EAT_CARD", Obj("playerState", (int)PLAYER_STATE.TURN, "currentPlayer", 0, "timeRemain", 20f, "cardInHand", new[] { 0, 10, 20, 30 },
				"cardLeft", new[] { 40, 41 }, "cardLeftChiu", new int[0], "cardRight", new int[0], "turningCard", 40, "prePlayer", 0));
			Assert.Equal(new[] { 0, 10, 20, 30 }, Table.ListPlayers[0].CardInHand);
			Assert.Equal(new[] { 40, 41 }, Table.ListPlayers[0].CardLeft);
			Assert.False(CardOf(41).CanSelect);
			Assert.Equal("DanhBai", Shown());

			// Nothing is thrown without a selected card; a refused throw gives the button back.
			Buttons.DanhBai_OnClick();
			Assert.Null(Server.LastRequest("PLAYER_THROW_CARD"));
			// Clicking a second card moves the selection, so only 20 stays selected.
			Host.Click(Table.ListCards[10]);
			Host.Click(Table.ListCards[20]);
			Assert.Equal(new[] { 20 }, Selected());
			Buttons.DanhBai_OnClick();
			Assert.Equal(20, Server.LastRequest("PLAYER_THROW_CARD").Params.GetInt("turningCard"));
			Assert.Equal("", Shown());
			// An empty failed answer is enough to show the throw button again.
			Push("PLAYER_THROW_CARD", Obj(), status: false);
			Assert.Equal("DanhBai", Shown());
			// The accepted throw takes 20 out of the hand and clears its selection.
			Push("PLAYER_THROW_CARD", Obj("currentPlayer", 0, "turningCard", 20, "cardRight", new[] { 20 }));
			Assert.Equal(new[] { 0, 10, 30 }, Table.ListPlayers[0].CardInHand);
			Assert.False(CardOf(20).WasSelected);

			// The next throw is the one card then selected.
			Next(PLAYER_STATE.TURN, 0);
			Host.Click(Table.ListCards[30]);
			Buttons.DanhBai_OnClick();
			Assert.Equal(30, Server.LastRequest("PLAYER_THROW_CARD").Params.GetInt("turningCard"));
		}

		[Fact]
		public void AClaimLocksTheHandOnTheSameCardsAndAWinningHandIsDeclaredOrLetGo()
		{
			int[] hand = { 1, 20, 21, 22, 50 };
			// Hints on, bob to draw.
			Playing(hand, PLAYER_STATE.GET, 1, "huongDan", true);
			// With hints on, the claim selects 20, 21 and 22 and locks every hand card.
			Push("PLAYER_CHO_CHIU", Obj("playerState", (int)PLAYER_STATE.CHIU, "turningCard", 23, "currentPlayer", 0));
			Assert.Equal(new[] { 20, 21, 22 }, Selected());
			Assert.True(hand.All(id => !CardOf(id).CanSelect));
			Assert.Equal("Chiu BoChiu", Shown());
			// Refusing sends PLAYER_HUY_CHIU and hides the buttons; its answer clears the
			// selection and unlocks the hand.
			Buttons.BoChiu_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_HUY_CHIU"));
			Assert.Equal("", Shown());
			Push("PLAYER_HUY_CHIU", Obj("currentPlayer", 0));
			Assert.Empty(Selected());
			Assert.True(hand.All(id => CardOf(id).CanSelect));

			Push("PLAYER_CHO_CHIU", Obj("playerState", (int)PLAYER_STATE.CHIU, "turningCard", 23, "currentPlayer", 0));
			Buttons.Chiu_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_CHIU"));
			// The accepted claim moves 20–23 into the left pile, 23 also marked as claimed.
			Push("PLAYER_CHIU", Obj("playerState", (int)PLAYER_STATE.TURN, "currentPlayer", 0, "timeRemain", 20f, "cardInHand", new[] { 1, 50 },
				"cardLeft", new[] { 20, 21, 22, 23 }, "cardLeftChiu", new[] { 23 }, "cardRight", new int[0], "turningCard", 23, "prePlayer", 1));
			Run(0.5f);
			// The claimed set lies as one column of four, the grid raised to make room.
			Vector3 origin = Table.ListPlayers[0].CardHolderBackground[0].transform.position;
			// Each card lies 0.68 below the one before: 1.2, 0.52, −0.16, −0.84 above the first
			// holder background.
			Assert.Equal(new[] { 1.2f, 0.52f, -0.16f, -0.84f }, new[] { 20, 21, 22, 23 }.Select(id => Table.ListCards[id].transform.position.y - origin.y),
				new FloatComparer());
			Assert.Equal("DanhBai", Shown());

			// Waiting for a win: with hints on, the cards named like the one in play are picked.
			Push("PLAYER_CHO_U", Obj("playerState", (int)PLAYER_STATE.CHO_U, "turningCard", 2, "currentPlayer", 1, "listPlayer", new[] { 0 }));
			// Only card 1 is picked for the card in play.
			Assert.Equal(new[] { 1 }, Selected());
			Assert.Equal("U BoU", Shown());
			// Declaring sends PLAYER_U and hides both win buttons; the second wait is then refused
			// with PLAYER_BO_U.
			Buttons.U_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_U"));
			Assert.Equal("", Shown());
			Push("PLAYER_CHO_U", Obj("playerState", (int)PLAYER_STATE.CHO_U, "turningCard", 2, "currentPlayer", 1, "listPlayer", new[] { 0 }));
			Buttons.BoU_OnClick();
			Assert.NotNull(Server.LastRequest("PLAYER_BO_U"));
			Assert.Equal("", Shown());
			Next(PLAYER_STATE.GET, 1);
			Assert.Equal("", Shown());
		}

		private class FloatComparer : IEqualityComparer<float>
		{
			/// <summary>
			/// Floats within 0.01 count as equal, which absorbs layout rounding.
			/// </summary>
			public bool Equals(float a, float b) => System.Math.Abs(a - b) < 0.01f;

			/// <summary>
			/// A constant hash puts every float in one bucket so that Equals alone decides, since
			/// nearly equal floats would hash apart.
			/// </summary>
			public int GetHashCode(float f) => 0;
		}

		[Theory]
		// The last card named like the one in play, alone.
		[InlineData(new[] { 4, 9, 5 }, 6, new[] { 5 })]
		// Else every card of its numeral in another suit, but not one already paired with its neighbour.
		[InlineData(new[] { 8, 17, 13, 16 }, 6, new[] { 8, 13 })]
		[InlineData(new[] { 8, 13, 17 }, 6, new int[0])]
		public void OnItsTurnTheHintPicksTheCardsToTakeWith(int[] hand, int turning, int[] picked)
		{
			// The later "turningCard", turning replaces Playing's 99 in the snapshot, so the card
			// in play is the one given.
			Playing(hand, PLAYER_STATE.TURN, 1, "huongDan", true, "turningCard", turning);
			// The hint runs when the turn comes to the local player in GET state.
			Next(PLAYER_STATE.GET, 0);
			Assert.Equal(picked, Selected());
		}

		[Fact]
		public void AFaultBlocksThePlayersButtonsUntilTheRoundEnds()
		{
			Playing(new[] { 0, 10 }, PLAYER_STATE.GET, 1);
			// A failed PLAYER_ERROR naming seat 0 shows its message as a banner and on that seat.
			Push("PLAYER_ERROR", Obj("errorPlayer", 0, "message", "Dưới nọc sai luật"), status: false);
			Assert.Contains("Dưới nọc sai luật", Messages());
			Assert.Equal("Dưới nọc sai luật", Table.ListPlayers[0].txtMessage.text);
			// Even its own GET turn shows no buttons after the fault.
			Next(PLAYER_STATE.GET, 0);
			Assert.Equal("", Shown());

			// The finish clears the fault flag and the seat's message.
			Push("GAME_FINISH", Obj("listPlayer", Array(Seat(0, "player1"), Seat(1, "bob"))));
			Run(0.5f);
			Assert.False(Table.ListPlayers[0].LoiDuoiNoc);
			Assert.Equal("", Table.ListPlayers[0].txtMessage.text);
		}

		private static SFSObject Result(string name, double cashAffect, double cash)
		{
			return Obj("userName", name, "userCashAffect", cashAffect, "userCash", cash);
		}

		[Fact]
		public void AWinIsLaidDownThenTheResultPaysAndTheRoundEnds()
		{
			// Pot on with 300 in it; bob is the current player.
			Playing(new[] { 0, 1, 4, 5, 8, 12, 16 }, PLAYER_STATE.CHO_U, 1, "coGa", true, "gopGa", 300.0);
			// listNoc is kept from this event: the stock shown later comes from here.
			Push("PLAYER_FULL_WIN", Obj("currentPlayer", 0, "listNoc", new[] { 90, 91, 92 }, "timeRemain", 30f, "message", "PLAYER1 ù",
				"listChan", new[] { 0, 1, 4, 5 }, "listCa", new[] { 8, 12 }, "listU", new[] { 16 }));
			Assert.Contains("PLAYER1 ù", Messages());
			Assert.Contains("u_roi", Sounds());
			Run(6f);
			// The winning hand lies in rows under the top seat: the pairs, then the cạ, then the rest.
			Assert.Equal(new[] { -1.175f, -0.7f, -0.4f, -1.9f, 0.375f, -3.1f }, new[] { 0, 8, 16 }.SelectMany(id =>
				new[] { Table.ListCards[id].transform.position.x, Table.ListCards[id].transform.position.y }), new FloatComparer());
			Assert.True(Table.ChooseResultDialog.activeSelf);
			// Listed as Chì then Thông, matching ascending listCuocOrder: Chì has 1, Thông 2.
			Assert.Equal(new[] { "Chì", "Thông" }, Find<Syrevia.Register.XuongU_Manager>().panelItems.GetComponentsInChildren<Text>().Select(t => t.text));

			Push("GAME_RESULT", Obj("anGa", true, "tienGa", 300.0, "gameFinishType", (int)GAME_FINISH_TYPE.U, "message", "PLAYER1 ù thông", "audioList", new[] { "u_thong" },
				"errorMessage", "", "listPlayer", Array(Result("player1", 600.0, 1600.0), Result("bob", -600.0, 400.0))));
			ResultDialog result = Find<ResultDialog>();
			// The result closes the choice dialog and opens the result panel.
			Assert.False(Table.ChooseResultDialog.activeSelf);
			Assert.True(result.panel.activeSelf);
			Assert.Equal("PLAYER1 ù thông", result.txtMessage.text);
			Assert.Contains("u_thong", Sounds());
			// After 7.2 s the panel is gone and the seats show the outcome: cash grouped with
			// commas and the change signed.
			Run(7.2f);
			Assert.False(result.panel.activeSelf);
			Player me = Table.ListPlayers[0], bob = Table.ListPlayers[2];
			Assert.Equal(new[] { "Thắng", "1,600", "+600", "Thua", "400", "-600" },
				new[] { me.txtAffect.text, me.txtCash.text, me.txtCashAffect.text, bob.txtAffect.text, bob.txtCash.text, bob.txtCashAffect.text });
			// anGa true with tienGa paid out empties the pot to $0.
			Assert.Equal("$0", Table._txtGa.text);
			// The stock button shows only 3.5 s later.
			Run(3.5f);
			Assert.True(Table._btnXemNoc.activeSelf);

			Push("GAME_FINISH", Obj("listPlayer", Array(Seat(0, "player1"), Seat(1, "bob"))));
			Run(0.5f);
			Assert.Equal(1, GameUserData.GetInt(Config.SFS_ZONE_CHAN, 0));
			Assert.True(Table._btnReady.activeSelf);
			Assert.Equal("SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
			Assert.Empty(me.CardInHand);

			// The stock the server showed at the win is laid out in a row by the button for three seconds.
			Buttons.XemNoc_OnClick();
			Button xemNoc = Table._btnXemNoc.GetComponent<Button>();
			Assert.False(xemNoc.interactable);
			Assert.NotNull(Server.LastRequest("XEM_NOC"));
			// The answer's empty listNoc still shows 90–92, because the cards come from
			// PLAYER_FULL_WIN.
			Push("XEM_NOC", Obj("listNoc", new int[0]));
			Assert.True(new[] { 90, 91, 92 }.All(id => Table.ListCards[id].activeSelf));
			// Card 91, the second of the row, lies 1.12 right of the button.
			Assert.Equal(Table._btnXemNoc.transform.position.x + 1.12f, Table.ListCards[91].transform.position.x, 3);
			// After 3.2 s the row is hidden and the button usable again.
			Run(3.2f);
			Assert.False(Table.ListCards[91].activeSelf);
			Assert.True(xemNoc.interactable);
		}

		[Fact]
		public void TheSidePotGrowsAndIsSharedAndARunOutStockIsADraw()
		{
			Playing(new[] { 0, 10 }, PLAYER_STATE.GET, 1, "coGa", true, "gopGa", 300.0);
			Assert.Equal("$300", Table._txtGa.text);
			// bob's 100 goes into the pot: after 4.5 s his cash reads 900 and the pot 300 + 100 =
			// 400.
			Push("GOP_GA", Obj("message", "Góp gà", "listPlayer", Array(Result("bob", 100.0, 900.0))));
			Assert.Contains("Góp gà", Messages());
			Run(4.5f);
			Assert.Equal("900", Table.ListPlayers[2].txtCash.text);
			Assert.Equal("$400", Table._txtGa.text);
			// The pot then shows tienGa, $100, not 400 minus the 200 shared out.
			Push("CHIA_GA", Obj("message", "Chia gà", "userCashAffect", 200.0, "tienGa", 100.0));
			Run(2.5f);
			Assert.Equal("$100", Table._txtGa.text);
			// A pot shared out to nothing starts again from nothing.
			Push("CHIA_GA", Obj("message", "Chia gà", "userCashAffect", 100.0, "tienGa", 0.0));
			// A pot left at 0 grows by bob's 50 to $50.
			Push("GOP_GA", Obj("message", "Góp gà", "listPlayer", Array(Result("bob", 50.0, 850.0))));
			Run(6f);
			Assert.Equal("$50", Table._txtGa.text);

			// A draw needs only the finish type and message.
			Push("GAME_RESULT", Obj("gameFinishType", (int)GAME_FINISH_TYPE.HET_NOC, "message", "Hết nọc, hòa cả làng"));
			Run(2.5f);
			Assert.Contains("Hết nọc, hòa cả làng", Messages());
		}

		[Fact]
		public void DrawnAndThrownCardsAreCalledOutWithTheirSayings()
		{
			Playing(new[] { 0, 10 }, PLAYER_STATE.GET, 1);
			// The drawn card plays the draw sound followed by its saying.
			Push("OPEN_CARD", Obj("timeRemain", 20f, "cardsRemain", 19, "playerState", (int)PLAYER_STATE.OPEN, "currentPlayer", 1, "turningCard", 4, "cardRight", new[] { 4 }));
			Assert.Equal(new[] { "boc_bai", "nhi_vawn" }, Sounds().TakeLast(2));
			Next(PLAYER_STATE.TURN, 1);
			Push("PLAYER_THROW_CARD", Obj("currentPlayer", 1, "turningCard", 21, "cardRight", new[] { 4, 21 }));
			// A throw plays the throw sound and then the card's sayings.
			Assert.Equal(new[] { "danh_bai", "tam_vajn", "bo_tom_om_leo" }, Sounds().TakeLast(3));
			Push("PLAYER_THROW_CARD", Obj("currentPlayer", 1, "turningCard", 97, "cardRight", new[] { 4, 21, 97 }));
			Assert.Equal(new[] { "cuu_sach", "tay_do" }, Sounds().TakeLast(2));
		}

		[Fact]
		public void ChatsAndEmotesShowOnTheSeatsAndOthersAsABanner()
		{
			EnterTable();
			Snapshot(GameState.WAITING, Array(Seat(0, "player1"), Seat(1, "bob")));
			User bob = Joins("bob");
			Buttons.Chat_OnClick();
			ChatManager chat = Find<ChatManager>();
			Assert.True(chat._panelContent.activeSelf);
			// The second quick-chat entry, "Nhanh lên", shows on the local player's seat.
			chat._panelQuickChatList.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
			Run(0.1f);
			Assert.Contains(Table.ListPlayers[0].GetComponentsInChildren<Text>(), t => t.text == "Nhanh lên");

			// bob's icon message fires the animator trigger named by the message.
			Server.PublicMessage(room, bob, "cuoi", Obj("isIcon", true));
			Run(0.1f);
			Assert.Contains("SetTrigger(cuoi)", Table._animator.Calls);
			// A message from eve, who is in the lobby room and not at the table, appears only as a
			// banner, on no seat.
			Server.PublicMessage(room, Server.AddUser("eve", Server.CreateRoom("Sảnh", "lobby")), "Chào cả bàn", Obj("isIcon", false));
			Run(0.1f);
			Assert.Contains("Chào cả bàn", Messages());
			Assert.DoesNotContain(Table.ListPlayers.SelectMany(p => p.GetComponentsInChildren<Text>()), t => t.text == "Chào cả bàn");
		}

		[Fact]
		public void OnlineFriendsAreListedAndInvitedToTheTable()
		{
			Playing(new[] { 0 });
			// One online and one offline friend; only the online one is listed.
			foreach ((string id, int state) in new[] { ("71", UserFriends.USER_STATE_ONLINE), ("72", UserFriends.USER_STATE_OFFLINE) })
			{
				Push("FRIEND_REQUEST_NOTIFY", Obj("userId", id, "username", "u" + id, "displayName", "Bạn " + id, "star", 1f, "avatar", "3", "state", state));
				Push("USER_RELATIONSHIP_UPDATE", Obj("userId", id, "action", UserFriends.RELATION_TYPE_FRIEND));
			}
			Buttons.Invite_OnClick();
			InviteManager invite = Find<InviteManager>();
			Assert.True(invite.panelInvite.activeSelf);
			Text[] rows = invite.panelFriends.GetComponentsInChildren<Text>();
			Assert.DoesNotContain(rows, t => t.text == "Bạn 72");
			// The invite carries the friend's id, the room id and "Chan" as both game and zone
			// name.
			rows.First(t => t.text == "Bạn 71").GetComponentInParent<Button>().onClick.Invoke();
			ISFSObject sent = Server.LastRequest("FRIEND_REQUEST_INVITE_GAME").Params;
			Assert.Equal(new object[] { "71", room.Id, "Chan", "Chan" },
				new object[] { sent.GetUtfString("userId"), sent.GetInt("roomID"), sent.GetUtfString("gameName"), sent.GetUtfString("zone_name") });
		}

		[Fact]
		public void LeavingInARoundIsRegisteredAndDoneWhenItEnds()
		{
			Playing(new[] { 0 });
			// During a round, leaving asks first; cancel sends isLeave false and OK sends true.
			Buttons.Back_OnClick();
			Assert.Equal("Bạn muốn rời khỏi bàn khi hết ván?", Modal);
			Find<ModalPanel>().cancelButton.onClick.Invoke();
			Assert.False(Server.LastRequest("PLAYER_LEAVE").Params.GetBool("isLeave"));
			Buttons.Back_OnClick();
			Find<ModalPanel>().okButton.onClick.Invoke();
			Assert.True(Server.LastRequest("PLAYER_LEAVE").Params.GetBool("isLeave"));
			Push("PLAYER_LEAVE", Obj("isLeave", true));
			// The accepted leave keeps the table open until the round ends.
			Assert.Equal("Syrevia Chan", ActiveScene);

			// Between rounds the leave is sent at once, the back button held until the answer.
			Push("GAME_FINISH", Obj("listPlayer", Array(Seat(0, "player1"), Seat(1, "bob"))));
			// The finish sends the registered leave again, making two isLeave requests, and holds
			// the back button.
			Assert.Equal(2, Server.RequestsOf("PLAYER_LEAVE").Count(r => r.Params.GetBool("isLeave")));
			Assert.False(Table._btnBack.GetComponent<Button>().interactable);
			Push("PLAYER_LEAVE", Obj("isLeave", true));
			// After the answer, one second of Run is enough to reach the lobby.
			Run(1f);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}
	}
}
