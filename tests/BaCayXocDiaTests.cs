/*
 * Drives the Ba Cây and Xóc Đĩa tables end to end. Each test enters a table, plays the server by
 * pushing its replies, presses the scripts' button handlers, and checks what was sent and what the
 * scene shows. BetTableClient holds the steps both tables share: reading the last request of a
 * command, and reading or picking from the stake picker that each table names through Picker. Run
 * advances frames, so animations and delayed scene changes finish before the asserts that depend
 * on them. Within a test, each push or click assumes the phase and seats that the earlier steps
 * left.
 */
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Syrevia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>A Ba Cây or Xóc Đĩa table, entered as the player rejoins it from the Login scene.</summary>
	public abstract class BetTableClient : TableClient
	{
		/// <summary>Enters the zone's table, whose scene must have loaded.</summary>
		protected void EnterTable(string zone)
		{
			EnterTable(zone, 8);
			// Asserting the scene name right after entering makes a test fail at once, with a
			// plain message, when the zone's scene did not load.
			Assert.Equal("Syrevia " + zone, ActiveScene);
		}

		protected ISFSObject Sent(string cmd)
		{
			// Only the latest request of the command counts, so a test reads what the last click
			// sent. It is null when none was sent, which the tests use to prove that a click was
			// refused.
			return Server.LastRequest(cmd)?.Params;
		}

		/// <summary>The table's stake picker.</summary>
		protected abstract BetManager Picker { get; }

		/// <summary>The stakes the open picker offers (a frame runs first: the last offer's buttons go).</summary>
		protected string[] Stakes()
		{
			Run(0.02f);
			Assert.True(Picker.gameObject.activeSelf);
			// Labels are read in child order, so position i here is the button Pick(i) clicks.
			return Picker._panelStakeList.transform.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();
		}

		/// <summary>Picks the stake at this position in the open picker.</summary>
		protected void Pick(int index)
		{
			// Going through Stakes runs the frame and asserts that the picker is open before any
			// child is clicked.
			Stakes();
			Picker._panelStakeList.transform.GetChild(index).GetComponent<Button>().onClick.Invoke();
		}
	}

	/// <summary>
	/// Ba Cây: seats laid out from a snapshot, bets into the stake table, turns of reveals and
	/// folds, the result, and the stake table and a card each on their own.
	/// </summary>
	public class BaCayTests : BetTableClient
	{
		/// <summary>
		/// Looked up on each use, so it follows whatever table the current scene holds.
		/// </summary>
		private static Syrevia.BaCay.GameManager Table => Find<Syrevia.BaCay.GameManager>();

		private static Syrevia.BaCay.ButtonManager Buttons => Find<Syrevia.BaCay.ButtonManager>();

		protected override BetManager Picker => Table.betPanel;

		/// <summary>A seat of a Ba Cây snapshot: its cards as the server shows them to player1.</summary>
		private static SFSObject Seat(int no, string name, params int[] cards)
		{
			// keCua is 200 times the seat number, so seat 2's shows as "$400" in the stake table.
			// Every seat starts with 1000 cash and not ready.
			return Obj("noPlayer", no, "userID", "id" + no, "userName", name, "displayName", name.ToUpper(), "userCash", 1000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", false, "cardInHand", cards, "cuocBien", 0.0, "keCua", 200.0 * no);
		}

		private static bool Shown(Component part) => part.gameObject.activeSelf;

		/// <summary>
		/// A face-down card reads as 0, so {5, 22, 41} matches only once all three are flipped.
		/// </summary>
		private static int[] Cards(int slot) => Table._players[slot].cardsArray.Select(c => c._isFlip ? c.cardNumber : 0).ToArray();

		private static string[] Row(int slot)
		{
			// Rows are indexed by table slot, not seat number: in the first test bob's row is
			// Row(7).
			Syrevia.BaCay.BetInfoItem row = Table.BetInfoManager.Rows[slot];
			return new[] { row.txtDisplayName.text, row.txtCuocBien.text, row.txtKeCua.text };
		}

		[Fact]
		public void ARoundGoesFromTheSnapshotThroughTheBetsAndTheRevealsToTheResult()
		{
			EnterTable("BaCay");
			Assert.NotNull(Sent("PLAYER_ENTER_ROOM"));
			// player1 holds seat 2 of three: carol (3) sits next, bob (1) last of the eight slots.
			Push("GAME_STATE", Obj("gameCash", 100.0, "gameState", (int)Syrevia.BaCay.GameState.CHO_CHOI, "noPlayer", 2,
				"playerInGame", Array(Seat(1, "bob"), Seat(2, "player1"), Seat(3, "carol"))));
			// player1 takes slot 0 whatever its seat number, and exactly three slots become
			// active.
			Assert.Equal(new[] { "player1", "carol", "bob" }, new[] { 0, 1, 7 }.Select(i => Table._players[i].UserName));
			Assert.Equal(3, Table._players.Count(p => p.IsActive()));
			Buttons.Ready_OnClick();
			Assert.True(Sent("PLAYER_READY").GetBool("isReady"));
			Push("PLAYER_READY", Obj("userName", "player1", "isReady", true));
			// The label changes only when the server's echo arrives. The next click then sends
			// false, so the button toggles by the confirmed state.
			Assert.Equal("HỦY SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
			Buttons.Ready_OnClick();
			Assert.False(Sent("PLAYER_READY").GetBool("isReady"));

			// The banker is drawn from the deck, then the bets are taken into the stake table.
			Push("GAME_START", Obj());
			// Child 1 of the deck is the card shown while the banker is drawn. It is hidden again
			// once bob's draw is confirmed.
			Transform deckCard = Table.stilt.transform.GetChild(1);
			Assert.Equal((false, true), (Shown(Table._btnReady), deckCard.gameObject.activeSelf));
			Buttons.BocCai_OnClick();
			Push("PLAYER_BOC_CAI", Obj("noPlayer", 1));
			Assert.Equal((false, true, true), (deckCard.gameObject.activeSelf, Shown(Table._btnVaoGa), Shown(Table._btnDatCuoc)));
			// khanh enters while the bets are taken: he is not in the round.
			Server.AddUser("khanh", room, new SFSUserVariable("UserID", "8"), new SFSUserVariable("DisplayName", "Khanh"),
				new SFSUserVariable("UserCash", 600.0), new SFSUserVariable("UserAvatar", "2"));
			Buttons.VaoGa_OnClick();
			// The pool entry is confirmed for seat 2, player1's own, and that hides its button.
			Push("PLAYER_VAO_GA", Obj("noPlayer", 2, "userCash", 900.0));
			Assert.False(Shown(Table._btnVaoGa));
			Buttons.DatCuoc_OnClick();
			// At stake 100 the picker offers these four amounts. betRateIndex is the position in
			// that list (1 for 200), not the amount itself.
			Assert.Equal(new[] { "100", "200", "300", "500" }, Stakes());
			Pick(1);
			Assert.Equal((1, 0), (Sent("PLAYER_DAT_CUOC").GetInt("betRateIndex"), Sent("PLAYER_DAT_CUOC").GetInt("noPlayer")));
			Push("PLAYER_DAT_CUOC", Obj("noPlayer", 2, "userCash", 700.0, "cuocBien", 200.0, "keCua", 0.0));
			Push("PLAYER_DAT_CUOC", Obj("noPlayer", 1, "userCash", 500.0, "cuocBien", 0.0, "keCua", 300.0));
			// The stake table counts up to the new amounts, so the frames must run before the rows
			// are read.
			Run(1.1f);
			// Zero amounts keep the "$" form, while the counted-up ones are written without it.
			Assert.Equal(new[] { "PLAYER1", "200", "$0" }, Row(0));
			Assert.Equal(new[] { "BOB", "$0", "300" }, Row(7));
			Assert.Equal("700", Table._players[0].txtCash.text);

			// Three cards a seat from the deck; player1's own turn face up; bob reveals first, then player1, carol folds.
			Push("CHIA_BAI", Obj("cardInHand", new[] { 5, 22, 41 }, "curNoPlayer", 1));
			// curNoPlayer 1 makes it bob's turn, so player1 is offered neither betting nor
			// revealing.
			Assert.False(Shown(Table._btnDatCuoc) || Shown(Table._btnNguaBai));
			// Read mid-deal: a dealt card starts at a fifth of its size at the deck and grows
			// back, so its scale is still between 0.2 and 1.
			Assert.InRange(Table._players[7].cardsArray[0].transform.localScale.x, 0.2f, 0.9f);
			Run(1.1f);
			Assert.Equal(new[] { 5, 22, 41 }, Cards(0));
			// Slot 2 has no player, so its cards stay inactive.
			Assert.False(Table._players[2].cardsArray[0].gameObject.activeSelf);
			// Another seat's cards, lying under the player's own, stay face down when dragged.
			Drag(Vector3.zero, new Vector3(60, 30));
			// The drag starts on player1's cards at the origin and moves 60 across, the same move
			// that reveals a lone card in the drag test.
			Assert.DoesNotContain(Table._players[1].cardsArray, c => c._isFlip);
			// bob's reveal carries his cards and passes the turn to seat 2, player1, which brings
			// up both the reveal and the fold buttons.
			Push("PLAYER_NGUA_BAI", Obj("noPlayer", 1, "cardInHand", new[] { 1, 2, 3 }, "curNoPlayer", 2));
			Assert.Equal(new[] { 1, 2, 3 }, Cards(7));
			Assert.True(Shown(Table._btnNguaBai) && Shown(Table._btnUpBo));
			Buttons.NguaBai_OnClick();
			Assert.NotNull(Sent("PLAYER_NGUA_BAI"));
			// Once player1's own reveal is echoed, the turn moves to carol and the reveal button
			// goes.
			Push("PLAYER_NGUA_BAI", Obj("noPlayer", 2, "cardInHand", new[] { 5, 22, 41 }, "curNoPlayer", 3));
			Assert.False(Shown(Table._btnNguaBai));
			// carol's fold dims her cards to half opacity rather than hiding them.
			Push("PLAYER_UP_BO", Obj("noPlayer", 3, "curNoPlayer", 0));
			Assert.Equal(0.5f, Table._players[1].cardsArray[0].cardBack.GetComponent<Image>().color.a);

			// The result: the hands shown, the cash, no one ready, the stake table cleared, Ready back.
			Push("GAME_FINISH", Obj("userAffect", Array(Obj("noPlayer", 1, "cardInHand", new[] { 1, 2, 3 }, "userCash", 300.0),
				Obj("noPlayer", 2, "cardInHand", new[] { 5, 22, 41 }, "userCash", 1100.0), Obj("noPlayer", 3, "cardInHand", new[] { 9, 10, 11 }, "userCash", 400.0))));
			// The results land after a short delay, so the frames let the hands and cash update
			// first.
			Run(0.6f);
			Assert.Equal(new[] { 9, 10, 11 }, Cards(1));
			// Cash is written with a thousands separator: 1100 shows as "1,100".
			Assert.Equal(new[] { "1,100", "400", "300" }, new[] { 0, 1, 7 }.Select(i => Table._players[i].txtCash.text));
			Assert.False(Table._players[0].IsReady);
			Assert.Equal(new[] { "", "", "" }, Row(7));
			Assert.True(Shown(Table._btnReady));
			Assert.Equal("SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
		}

		[Fact]
		public void ASnapshotInARoundRestoresTheHandsRowsAndTurnAndSeatsComeAndGo()
		{
			EnterTable("BaCay");
			Push("GAME_STATE", Obj("gameCash", 100.0, "gameState", (int)Syrevia.BaCay.GameState.CHO_CHOI, "noPlayer", 1,
				"playerInGame", Array(Seat(1, "player1"), Seat(2, "bob"), Seat(3, "carol"))));
			// The second snapshot replaces the first: a player it omits leaves the table, and the
			// hands it lists are shown face up.
			Push("GAME_STATE", Obj("gameCash", 100.0, "gameState", (int)Syrevia.BaCay.GameState.DANG_CHOI, "noPlayer", 1, "curNoPlayer", 1,
				"playerInGame", Array(Seat(1, "player1", 5, 22, 41), Seat(2, "bob", 1, 2, 3))));
			Run(0.6f);
			// carol, whom the snapshot no longer lists, is gone; the known hands are face up; it is player1's turn.
			Assert.False(Table._players[2].IsActive());
			Assert.Equal(new[] { 5, 22, 41, 1, 2, 3 }, Cards(0).Concat(Cards(1)));
			// Set from a snapshot, the row uses the "$" form: bob's keCua of 200 × 2 = 400 shows
			// as "$400".
			Assert.Equal(new[] { "BOB", "$0", "$400" }, Row(1));
			Assert.True(Shown(Table._btnNguaBai) && !Shown(Table._btnReady));

			// A newcomer takes the first free slot and seat number; a player leaving mid-round is passed over at its end.
			User dave = Server.AddUser("dave", room, new SFSUserVariable("UserID", "9"), new SFSUserVariable("DisplayName", "Dave"),
				new SFSUserVariable("UserCash", 600.0), new SFSUserVariable("UserAvatar", "2"));
			Run(0.1f);
			// carol's seat 3 and slot 2 are free again, so dave takes both; his 600 cash comes
			// from his user variables.
			Assert.Equal(("dave", 3, "600"), (Table._players[2].UserName, Table._players[2].NoPlayer, Table._players[2].txtCash.text));
			Server.RemoveUser(dave, room);
			Run(0.1f);
			Assert.False(Table._players[2].IsActive());
			// The result still lists seat 3, now empty. That entry is passed over, and player1's
			// cash, listed after it, is still applied.
			Push("GAME_FINISH", Obj("userAffect", Array(Obj("noPlayer", 3, "cardInHand", new[] { 9, 10, 11 }, "userCash", 0.0),
				Obj("noPlayer", 1, "cardInHand", new[] { 5, 22, 41 }, "userCash", 1300.0))));
			Assert.Equal("1,300", Table._players[0].txtCash.text);
		}

		[Fact]
		public void ARefusedEntryGoesBackToTheGameList()
		{
			EnterTable("BaCay");
			// Pushed as a failed reply, the entry sends the client back to the game list once the
			// frames run.
			Push("PLAYER_ENTER_ROOM", Obj(), false);
			Run(1f);
			Assert.Equal("Syrevia Games", ActiveScene);
		}

		[Fact]
		public void TheStakeTableShowsRowsAnimatesAmountsAndCloses()
		{
			EnterTable("BaCay");
			Syrevia.BaCay.BetInfo info = Table.BetInfoManager;
			// Child 0 of the content is the panel whose scale animates as it opens and closes.
			Transform panel = info.PanelContent.transform.GetChild(0);
			Buttons.BetInfo_OnClick();
			Assert.True(info.PanelContent.activeSelf);
			Run(0.1f);
			// A tenth of a second after opening, the panel is still growing.
			Assert.InRange(panel.localScale.x, 0.1f, 0.9f);

			// Set writes its amounts at once in the "$" form. SetBien and SetKe count up to the
			// new value over about a second and write it without "$".
			info.Set(1, "bob", "Bob", 1000, 500);
			Syrevia.BaCay.BetInfoItem bob = info.Rows[1];
			Assert.Equal(new[] { "Bob", "$1,000", "$500" }, new[] { bob.txtDisplayName.text, bob.txtCuocBien.text, bob.txtKeCua.text });
			info.SetBien("bob", 3000, 1000);
			info.SetKe("bob", 800, 500);
			// A name with no row is ignored, so row 0 stays empty.
			info.SetBien("carol", 9000, 0);
			Run(1.1f);
			Assert.Equal(new[] { "3,000", "800" }, new[] { bob.txtCuocBien.text, bob.txtKeCua.text });
			Assert.Equal("", info.Rows[0].txtCuocBien.text);
			info.Clear();
			// After Clear, bob's row has no name, so this update finds no row and the row stays
			// blank.
			info.SetBien("bob", 5000, 3000);
			Run(1.1f);
			Assert.Equal(new[] { "", "", "" }, new[] { bob.txtDisplayName.text, bob.txtCuocBien.text, bob.txtKeCua.text });

			// Closed while it grows, the panel shrinks from its full size.
			Buttons.BetInfo_OnClick();
			Run(0.1f);
			// The snap to full size happens in the click itself, before any frame runs; Run(0.5)
			// then covers the whole shrink and the hiding.
			info.Close_OnClick();
			Assert.Equal(Vector3.one, panel.localScale);
			Run(0.5f);
			Assert.False(info.PanelContent.activeSelf);
			Assert.Equal(Vector3.zero, panel.localScale);
		}

		/// <summary>A card on the Ba Cây table, its faces of the size the engine's default gives.</summary>
		private static Syrevia.BaCay.Card NewCard()
		{
			// Made directly rather than dealt, so a test can set its number and drive it alone.
			return Host.AddSceneComponent<Syrevia.BaCay.Card>(Host.CreateSceneObject("card"));
		}

		[Fact]
		public void ACardShowsItsFaceHidesFlipsIsDealtAndDims()
		{
			EnterTable("BaCay");
			Syrevia.BaCay.Card card = NewCard();
			Image small = card.cardFront.GetChild(2).GetComponent<Image>(), picture = card.cardFront.GetChild(3).GetComponent<Image>();
			// A rank below the jack has a large suit and no picture; a queen (45) a picture; 53 wraps to an ace.
			foreach ((int number, bool face) in new[] { (6, false), (45, true), (53, false) })
			{
				card.cardNumber = number;
				// The unused face part carries the blank "1pixel" sprite: the picture for a plain
				// rank, the small mark for a face card.
				Assert.Equal("1pixel", (face ? small : picture).sprite.name);
			}
			// A negative number hides the whole card, and a valid number shows it again.
			card.cardNumber = -1;
			Assert.False(card.gameObject.activeSelf);
			card.cardNumber = 45;
			Assert.True(card.gameObject.activeSelf);

			// Flip narrows the back to zero width and widens the front to full width over about
			// half a second.
			card.Flip();
			Run(0.6f);
			Assert.True(card._isFlip);
			Assert.Equal((0f, 1f), (card.cardBack.localScale.x, card.cardFront.localScale.x));

			GameObject deck = GameObject.FindGameObjectWithTag("Stilt");
			deck.transform.position = new Vector3(300, 200);
			card.transform.position = new Vector3(10, 20);
			// MoveCard jumps the card to the deck at a fifth of its size, then flies it back to
			// where it stood, at full size.
			card.MoveCard();
			Assert.Equal((deck.transform.position, 0.2f), (card.transform.position, card.transform.localScale.x));
			Run(0.6f);
			Assert.Equal((new Vector3(10, 20), Vector3.one), (card.transform.position, card.transform.localScale));

			// Transparency halves the alpha of the front's first image, and clearing it restores
			// the alpha to 1.
			card.isTransparent = true;
			Assert.Equal(0.5f, card.cardFront.GetChild(0).GetComponent<Image>().color.a);
			card.isTransparent = false;
			Assert.Equal(1f, card.cardFront.GetChild(0).GetComponent<Image>().color.a);
		}

		[Fact]
		public void ACardDraggedFurtherThanHalfItsSizeIsRevealed()
		{
			EnterTable("BaCay");
			Syrevia.BaCay.Card card = NewCard();
			card.cardNumber = 45;
			// One frame lets the new card settle before it is pressed.
			Run(0.02f);
			// A press beside the card drags nothing; a peek of less than half the card's width leaves it face down.
			Drag(new Vector3(80, 0), new Vector3(200, 0));
			// The press at 80 across misses the card, so its back stays where it was.
			Assert.Equal(Vector3.zero, card.cardBack.position);
			// A press on the card drags the back along with the pointer. Ending at (40, 30) is too
			// short a peek to reveal it.
			Drag(Vector3.zero, new Vector3(40, 30));
			Assert.False(card._isFlip);
			Assert.Equal(new Vector3(40, 30), card.cardBack.position);
			// The second drag starts where the back was left and ends 60 across, which is far
			// enough: the card flips, and its back returns to the card and folds to zero width.
			Drag(new Vector3(40, 30), new Vector3(60, 30));
			Assert.True(card._isFlip);
			Assert.Equal((Vector3.zero, 0f), (card.cardBack.position, card.cardBack.localScale.x));
		}
	}

	/// <summary>
	/// Xóc Đĩa: player bets with repeat and double, becoming and leaving banker, the banker's sales
	/// and the players' buys, and the side buttons.
	/// </summary>
	public class XocDiaTests : BetTableClient
	{
		private static Syrevia.XocDiaNew.GameManager Table => Find<Syrevia.XocDiaNew.GameManager>();

		private static Syrevia.XocDiaNew.ButtonManager Buttons => Find<Syrevia.XocDiaNew.ButtonManager>();

		protected override BetManager Picker => Table.betPanel;

		/// <summary>
		/// Enters a table of stake 100 with stake levels 1, 2, 5, 10 and 50, player1 at seat 1 with the cash given, the
		/// banker and the round's phase as given; more keys are added to the snapshot.
		/// </summary>
		private void EnterXocDia(Syrevia.XocDiaNew.GameState state, double cash = 1000, string banker = "", params object[] more)
		{
			EnterTable("XocDiaNew");
			Assert.NotNull(Sent("PLAYER_ENTER_ROOM"));
			// player1 is the only player listed. An empty banker name stands for the system
			// holding the bank, as the refusal message later shows.
			SFSObject me = Obj("noPlayer", 1, "userID", "42", "userName", "player1", "displayName", "Player One", "userCash", cash, "userAvatar", "1");
			object[] usual =
			{
				"gameCash", 100.0, "gameState", (int)state, "noPlayer", 1, "mucCuocList", new[] { 1, 2, 5, 10, 50 }, "minCashToHost", 10000.0,
				"playerLamCai", banker, "userBetList", Array(), "lastUserBetList", Array(), "playerInGame", Array(me)
			};
			// The extra keys are appended after the usual ones, so a caller can add entries that
			// the usual snapshot lacks.
			Push("GAME_STATE", Obj(usual.Concat(more).ToArray()));
		}

		private static bool[] Shown(params Button[] buttons) => buttons.Select(b => b.gameObject.activeSelf).ToArray();

		/// <summary>player1's bets as the server takes them: (side, level) pairs, and the cash after them.</summary>
		private void Bets(string cmd, double cash, params (int Side, int Level)[] bets)
		{
			// Each (side, level) pair becomes a userBetList entry with kieuCuoc and mucCuoc, the
			// same keys the client sends.
			Push(cmd, Obj("userName", "player1", "userCash", cash, "userBetList", Array(bets.Select(b => (object)Obj("kieuCuoc", b.Side, "mucCuoc", b.Level)).ToArray())));
		}

		[Fact]
		public void BetsAreTakenInTheBettingPhaseAndRepeatedOrDoubledInTheNext()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.DAT_CUOC);
			Assert.True(Table._btnMucCuoc.Concat(Table._btnKieuCuoc).Append(Table.btnDatLai).All(b => b.gameObject.activeSelf));
			// Only the chosen level's Image is enabled, which marks it, and level 0 is chosen on
			// entry.
			Assert.Equal(new[] { true, false, false, false, false }, Table._btnMucCuoc.Select(b => b.GetComponent<Image>().enabled));
			Buttons.MucCuoc_OnClick(2);
			Assert.Equal(new[] { false, false, true, false, false }, Table._btnMucCuoc.Select(b => b.GetComponent<Image>().enabled));
			Buttons.KieuCuoc_OnClick(1);
			// mucCuoc carries the level's value from mucCuocList (index 2 gives 5), not its index,
			// unlike Ba Cây's betRateIndex.
			Assert.Equal((1, 5), (Sent("PLAYER_DAT_CUOC").GetInt("kieuCuoc"), Sent("PLAYER_DAT_CUOC").GetInt("mucCuoc")));
			Bets("PLAYER_DAT_CUOC", 500, (1, 5));
			Assert.Equal("500", Table._players[0].txtCash.text);

			// With the system as banker only even and odd are taken; a level beyond the cash is refused; ten bets at most.
			Buttons.KieuCuoc_OnClick(2);
			Assert.Equal("Hệ thống làm cái, chỉ được đặt cược chẵn lẻ!", Modal);
			// Level 50 is refused while only 500 cash is left.
			Buttons.MucCuoc_OnClick(4);
			Buttons.KieuCuoc_OnClick(0);
			Assert.Equal("Bạn không đủ xu để đặt cược", Modal);
			Buttons.MucCuoc_OnClick(0);
			// With nine bets on the server's list, the next click is refused before any request
			// goes out.
			Bets("PLAYER_DAT_CUOC", 400, Enumerable.Repeat((0, 1), 9).ToArray());
			Buttons.KieuCuoc_OnClick(0);
			Assert.Equal("Tối đa được 10 lần đặt trong 1 ván", Modal);
			// Across all three refusals, only the first bet ever reached the server.
			Assert.Single(Server.RequestsOf("PLAYER_DAT_CUOC"));

			// The bowl opens: the coins with their sound, the cash; no bet until the next round, which repeats or doubles this one.
			Push("GAME_FINISH", Obj("ketQua", new[] { 1, 0, 1, 1 }, "userAffect", Array(Obj("userName", "player1", "userCash", 1400.0))));
			// Each coin of ketQua shows red for 1 and white for 0, and a hidden coin reads as
			// clear.
			Assert.Equal(new[] { Color.red, Color.white, Color.red, Color.red }, Table._imgKetQua.Select(c => c.gameObject.activeSelf ? c.color : Color.clear));
			Assert.Equal("mo_bat", Assert.Single(Table.GetComponent<AudioSource>().Played));
			Assert.Equal("1,400", Table._players[0].txtCash.text);
			// Between the result and GAME_START, betting and repeating are closed, and their
			// clicks send nothing.
			Assert.False(Table._btnKieuCuoc[0].gameObject.activeSelf || Table.btnDatLai.gameObject.activeSelf);
			Buttons.KieuCuoc_OnClick(0);
			Buttons.DatLai_OnClick();
			Assert.Single(Server.RequestsOf("PLAYER_DAT_CUOC"));
			Assert.Null(Sent("PLAYER_DAT_LAI_CUOC"));
			Push("GAME_START", Obj());
			// A new round offers both repeating and doubling the last round's bets, and the coins
			// are hidden.
			Assert.Equal(new[] { true, true }, Shown(Table.btnDatLai, Table.btnDatX2));
			Assert.False(Table._imgKetQua[0].gameObject.activeSelf);
			Buttons.DatGapDoi_OnClick();
			Assert.NotNull(Sent("PLAYER_DAT_GAP_DOI"));
			Bets("PLAYER_DAT_GAP_DOI", 400, (1, 10));
			// Once the double is confirmed, repeating sends nothing.
			Buttons.DatLai_OnClick();
			Assert.Null(Sent("PLAYER_DAT_LAI_CUOC"));
		}

		[Fact]
		public void APlayerWithEnoughCashBecomesBankerAndSellsConcedesOrOpens()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.DAT_CUOC, cash: 5000);
			Buttons.LamCai_OnClick();
			// 5,000 is under minCashToHost, which the message writes as 10,000. The refusal also
			// disables the button.
			Assert.Equal("Bạn cần tối thiểu 10,000 để làm cái!", Modal);
			Assert.False(Table.btnLamCai.interactable);
			Push("GAME_FINISH", Obj("ketQua", new[] { 0, 0, 1, 1 }, "userAffect", Array(Obj("userName", "player1", "userCash", 20000.0))));
			Push("GAME_START", Obj());
			// With 20,000 after the result and a new round started, the button is enabled again.
			Assert.True(Table.btnLamCai.interactable);
			Buttons.LamCai_OnClick();
			Assert.NotNull(Sent("PLAYER_LAM_CAI"));
			Push("PLAYER_LAM_CAI", Obj("playerLamCai", "player1"));
			Assert.True(Table.btnLamCai.interactable);
			Buttons.HuyLamCai_OnClick();
			Assert.NotNull(Sent("PLAYER_HUY_LAM_CAI"));
			// The server refuses the resignation, so player1 stays banker and the cancel button is
			// usable again.
			Push("PLAYER_HUY_LAM_CAI", Obj(), false);
			Assert.Equal(("player1", true), (Table._playerLamCaiName, Table.btnHuyLamCai.interactable));

			// The banker's phase: the banker's choices, none of the players'; a side with nothing to sell stays.
			Push("CAI_LUA_CHON", Obj("banLeCash", 600.0, "thuaChanCash", 150.0));
			Button[] choices = { Table.btnBanChan, Table.btnBanLe, Table.btnThuaChan, Table.btnThuaLe, Table.btnMoBat, Table.btnCanCua };
			Assert.True(choices.All(b => b.gameObject.activeSelf));
			Assert.False(Table.btnMuaLe.gameObject.activeSelf);
			// The offer came with no banChanCash, so selling even does nothing and all choices
			// stay up.
			Buttons.BanCua_OnClick(0);
			Assert.True(choices.All(b => b.gameObject.activeSelf));
			Buttons.BanCua_OnClick(1);
			Assert.True(choices.All(b => !b.gameObject.activeSelf));
			// The picker lists the levels whose amount fits the side's cash: 100, 200 and 500 fit
			// under banLeCash 600, and 1,000 does not.
			Assert.Equal(new[] { "100", "200", "500" }, Stakes());
			Pick(2);
			Assert.Equal((1, 5), (Sent("CAI_BAN_CUA").GetInt("cua"), Sent("CAI_BAN_CUA").GetInt("mucCuoc")));
			Push("CAI_LUA_CHON", Obj("thuaChanCash", 150.0));
			Buttons.ThuaCua_OnClick(0);
			Pick(0);
			Assert.Equal((0, 1), (Sent("CAI_THUA_CUA").GetInt("cua"), Sent("CAI_THUA_CUA").GetInt("mucCuoc")));
			Push("CAI_LUA_CHON", Obj());
			Buttons.MoBat_OnClick();
			Assert.True(choices.All(b => !b.gameObject.activeSelf));
			Buttons.CanCua_OnClick();
			Assert.NotNull(Sent("CAI_MO_BAT"));
			Assert.NotNull(Sent("CAI_CAN_CUA"));
		}

		[Fact]
		public void PlayersBuyOrAddToASideOnlyWhileTheBankerOffersOne()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.CAI_LUA_CHON, banker: "bob");
			// With bob as banker and nothing offered yet, none of these buttons shows and their
			// clicks send nothing.
			Assert.Equal(new[] { false, false, false, false, false }, Shown(Table.btnMoBat, Table.btnMuaChan, Table.btnMuaLe, Table.btnThemChan, Table.btnThemLe));
			Buttons.MoBat_OnClick();
			Buttons.MuaCua_OnClick(0);
			Buttons.ThemCua_OnClick(0);
			Assert.DoesNotContain(Server.Requests, r => r.Cmd == "CAI_MO_BAT" || r.Cmd == "PLAYER_MUA_CUA" || r.Cmd == "PLAYER_THEM_CUA");

			Push("CAI_BAN_CUA", Obj("banChanCash", 250.0, "thuaLeCash", 1000.0));
			// Only the sides named in CAI_BAN_CUA open: banChanCash lets players buy even, and
			// thuaLeCash lets them add to odd.
			Assert.Equal(new[] { true, false, false, true }, Shown(Table.btnMuaChan, Table.btnMuaLe, Table.btnThemChan, Table.btnThemLe));
			Buttons.MuaCua_OnClick(0);
			Assert.False(Table.btnMuaChan.gameObject.activeSelf || Table.btnThemLe.gameObject.activeSelf);
			// banChanCash 250 leaves room for only the 100 and 200 levels.
			Assert.Equal(new[] { "100", "200" }, Stakes());
			Pick(1);
			Assert.Equal((0, 2), (Sent("PLAYER_MUA_CUA").GetInt("cua"), Sent("PLAYER_MUA_CUA").GetInt("mucCuoc")));
			// The confirmation lists only thuaLeCash, so buying even closes and adding to odd
			// stays open.
			Push("PLAYER_MUA_CUA", Obj("thuaLeCash", 1000.0));
			Assert.Equal(new[] { false, true }, Shown(Table.btnMuaChan, Table.btnThemLe));
			Buttons.ThemCua_OnClick(1);
			// With 1,000 on odd all four levels fit, and index 3 sends level 10.
			Pick(3);
			Assert.Equal((1, 10), (Sent("PLAYER_THEM_CUA").GetInt("cua"), Sent("PLAYER_THEM_CUA").GetInt("mucCuoc")));
			Buttons.ThemCua_OnClick(1);
			// Leaves the picker open, so GAME_FINISH is seen closing it along with the add button.
			Stakes();
			Push("GAME_FINISH", Obj("ketQua", new[] { 0, 0, 0, 0 }, "userAffect", Array()));
			Assert.False(Table.btnThemLe.gameObject.activeSelf || Table.betPanel.gameObject.activeSelf);
		}

		[Fact]
		public void TheSideButtonsOpenChatCaptureSettingsTopUpInviteAndLeave()
		{
			// The friend list comes back with one friend, whose invite button is the first in the
			// panel.
			Server.Respond("GET_FRIENDS", req => Obj("status", true, "friends", Array(Obj("userId", "71", "username", "u71", "type", 1, "state", 1))));
			EnterTable("XocDiaNew");
			Buttons.Invite_OnClick();
			Find<InviteManager>().panelFriends.GetComponentInChildren<Button>().onClick.Invoke();
			Assert.Equal(("71", "XocDiaNew"), (Sent("FRIEND_REQUEST_INVITE_GAME").GetUtfString("userId"), Sent("FRIEND_REQUEST_INVITE_GAME").GetUtfString("gameName")));
			Buttons.Chat_OnClick();
			Assert.True(Find<ChatManager>()._panelContent.activeSelf);
			Buttons.Camera_OnClick();
			Run(0.1f);
			// The screenshot is taken after a frame and named from the game and fourteen digits.
			Assert.Matches(@"^XocDia_\d{14}\.png$", Assert.Single(Host.Screenshots));
			Assert.True(Find<CaptureScreen>().captureDialog.activeSelf);
			Buttons.Setting_OnClick();
			Assert.True(Find<SettingDialog>().settingDialogObject.activeSelf);
			Buttons.NapTien_OnClick();
			Assert.Equal("Chức năng đang chờ nâng cấp!", Modal);
			Buttons.Back_OnClick();
			Run(1f);
			// Leaving takes the client out of every room, and once the frames run the lobby loads.
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
			// The table, gone with its scene, no longer hears the server.
			Push("GAME_FINISH", Obj("ketQua", new[] { 0, 0, 1, 1 }, "userAffect", Array()));
		}
	}
}
