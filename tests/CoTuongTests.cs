/*
 * Drives the Cờ Tướng and Cờ Úp table scenes through the server's pushes and taps on pieces, and
 * checks board layout, move hints, clocks, draw and resign rules and the end of a game.
 * ChessClient builds the pushes (seats, pieces, the opening and moves, all in the server's
 * coordinates) and reads back hints, trays and on-screen messages, turning coordinates around for
 * a black player. Each test enters the table, then sends GAME_STATE or GAME_START; every push runs
 * the engine a moment so the asserts see it applied. Cờ Úp numbers pieces by fixed slots per kind,
 * Cờ Tướng numbers each kind from 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Syrevia;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A chess table entered from the start: player1 logs in with a table of the game's zone to rejoin.
	/// Boards are given in the server's coordinates (red on rows 0..4); "player1" sits on the side asked.
	/// </summary>
	public abstract class ChessClient : TableClient
	{
		protected abstract string Zone { get; }

		protected void EnterTable()
		{
			// Two seats, and the room variable Nhanh set to true, which shows up as "Nhanh" in the
			// table name.
			EnterTable(Zone, 2, null, new SFSRoomVariable("Nhanh", true));
		}

		/// <summary>Both seats: player1 on its side, bob on the other; a spectator watches alice (red) and bob.</summary>
		protected static SFSArray Seats(ePhe me, bool ready = false)
		{
			// The opponent's side is red only when player1 is black; for a spectator side
			// (KHONG_CO or XEM) alice takes red and bob black.
			ePhe other = me == ePhe.DEN ? ePhe.DO : ePhe.DEN;
			string first = me == ePhe.DO || me == ePhe.DEN ? "player1" : "alice";
			// player1's seat (or alice's) always comes first in the array, which makes it
			// Table._players[0] in the tests.
			return Array(Seat(me == ePhe.DEN ? ePhe.DEN : ePhe.DO, first, ready), Seat(other, "bob", ready));
		}

		protected static SFSObject Seat(ePhe phe, string name, bool ready)
		{
			// The display name is the user name in capitals, so the name checks go by userName.
			return Obj("phe", (int)phe, "userID", "id-" + name, "userName", name, "displayName", name.ToUpper(), "userCash", 1000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", ready);
		}

		protected static SFSObject Piece(ePhe phe, eQuanCo ten, int thuTu, int cot, int hang, bool isUp = false)
		{
			return Obj("phe", (int)phe, "quanCo", (int)ten, "thuTu", thuTu, "cot", cot, "hang", hang, "isUp", isUp);
		}

		/// <summary>The opening position, each piece numbered as the game numbers it.</summary>
		protected static SFSArray Opening(Func<eQuanCo, int, int> thuTu)
		{
			// The back rank from column 0 to 8; black's rank is the same columns with the rows
			// mirrored.
			eQuanCo[] backRank = { eQuanCo.XE, eQuanCo.MA, eQuanCo.TINH, eQuanCo.SY, eQuanCo.TUONG, eQuanCo.SY, eQuanCo.TINH, eQuanCo.MA, eQuanCo.XE };
			SFSArray board = new SFSArray();
			foreach (ePhe phe in new[] { ePhe.DO, ePhe.DEN })
			{
				Dictionary<eQuanCo, int> count = new Dictionary<eQuanCo, int>();
				Action<eQuanCo, int, int> add = (ten, cot, hang) =>
				{
					// Counts each kind from 0 within one side: the first chariot gets 0 and the
					// second 1, and thuTu then maps that count to the game's own number.
					count[ten] = count.TryGetValue(ten, out int n) ? n + 1 : 0;
					// Black's rows are mirrored: row 0 becomes 9, the cannons' row 2 becomes 7 and
					// the soldiers' row 3 becomes 6.
					board.AddSFSObject(Piece(phe, ten, thuTu(ten, count[ten]), cot, phe == ePhe.DO ? hang : 9 - hang));
				};
				for (int cot = 0; cot < 9; cot++)
				{
					add(backRank[cot], cot, 0);
				}
				// Cannons on columns 1 and 7 and soldiers on the even columns give 9 + 2 + 5 = 16
				// pieces a side, 32 in all.
				add(eQuanCo.PHAO, 1, 2);
				add(eQuanCo.PHAO, 7, 2);
				for (int cot = 0; cot < 9; cot += 2)
				{
					add(eQuanCo.TOT, cot, 3);
				}
			}
			return board;
		}

		// The server's numbers of the phases: waiting to start, playing.
		protected const int Ready = 1, Playing = 2;

		/// <summary>A GAME_STATE snapshot; a game in play has clocks, the board and the taken pieces.</summary>
		protected void Snapshot(int state, ePhe me, ePhe cur = ePhe.DO, SFSArray board = null, SFSArray taken = null)
		{
			// In play both seats are sent as ready. The clocks are 500 s for red and 450 s for
			// black, and the board and the taken list default to empty.
			Push("GAME_STATE", Obj("gameCash", 500.0, "timeWaiting", 15f, "gameState", state, "quickChatList", new[] { "Hi" }, "smsNumber", "8x79",
				"smsContent", "NAP", "phe", (int)me, "curPhe", (int)cur, "playerInGame", Seats(me, state == Playing), "timeRemainDo", 500f,
				"timeRemainDen", 450f, "timeRemain", 30f, "banCo", board ?? new SFSArray(), "quanBiAnList", taken ?? new SFSArray()));
		}

		/// <summary>The cells whose hint shows, as "cot,hang" in the server's coordinates, in order.</summary>
		protected static string Hints(Syrevia.BaseOCo[,] viTri, bool turned)
		{
			// Flattens the grid and keeps the cells whose hint shows. For a turned board each cell
			// maps back to the server's coordinates, so client (6,2) reads as "2,7". The strings
			// are sorted so the expected text has a fixed order.
			return string.Join(" ", viTri.Cast<Syrevia.BaseOCo>().Where(o => o.IsShown)
				.Select(o => turned ? (8 - o.Cot) + "," + (9 - o.Hang) : o.Cot + "," + o.Hang).OrderBy(s => s));
		}

		protected static SFSObject Move(ePhe phe, eQuanCo ten, int thuTu, int toCot, int toHang, params object[] more)
		{
			// Red is left with 440 s and black with 450 s, so 1200 − 890 = 310 s of a 600 s + 600
			// s game have been used: more than five minutes.
			return Obj(new object[] { "phe", (int)phe, "quanCo", (int)ten, "thuTu", thuTu, "toCot", toCot, "toHang", toHang, "timeRemainDo", 440f,
				"timeRemainDen", 450f, "timeRemain", 30f }.Concat(more).ToArray());
		}

		protected static IEnumerable<string> Messages()
		{
			// Inactive texts are included, so a message counts even once it has been hidden again.
			return GameObject.FindGameObjectWithTag("MessageManager").GetComponentsInChildren<Text>(true).Select(t => t.text);
		}

		protected static string[] Tray(Syrevia.CoTuong.Player seat)
		{
			// The names of the taken pieces in the seat's tray, in the order they were added.
			return Enumerable.Range(0, seat.quanAnHolder.childCount).Select(i => seat.quanAnHolder.GetChild(i).name).ToArray();
		}

		protected static void Ok()
		{
			Find<ModalPanel>().okButton.onClick.Invoke();
		}
	}

	public class CoTuongTests : ChessClient
	{
		protected override string Zone => Config.SFS_ZONE_CO_TUONG;

		private static Syrevia.CoTuong.GameManager Table => Find<Syrevia.CoTuong.GameManager>();
		private static Syrevia.CoTuong.ButtonManager Buttons => Find<Syrevia.CoTuong.ButtonManager>();
		private static Syrevia.CoTuong.cPhe Do => Syrevia.CoTuong.BanCo.PheDo;
		private static Syrevia.CoTuong.cPhe Den => Syrevia.CoTuong.BanCo.PheDen;

		/// <summary>
		/// Cờ Tướng numbers each kind from 0, in the order Opening lays them out.
		/// </summary>
		private static int ThuTu(eQuanCo ten, int nth) => nth;

		/// <summary>
		/// Gets to a started game: waiting snapshot, player1's ready confirmed, then GAME_START
		/// with the full opening and red to move.
		/// </summary>
		private void Start(ePhe me, float timeRemain = 60f)
		{
			EnterTable();
			Snapshot(Ready, me);
			Push("PLAYER_READY", Obj("userName", "player1", "isReady", true));
			Push("GAME_START", Obj("phe", (int)me, "curPhe", (int)ePhe.DO, "timeRemainDo", 600f, "timeRemainDen", 600f, "timeRemain", timeRemain, "banCo", Opening(ThuTu)));
		}

		[Fact]
		public void EnteringAsBlackBuildsTheTurnedBoardWithTraysAndClocksAndAResumeRebuildsIt()
		{
			EnterTable();
			Assert.Equal("Syrevia CoTuong", ActiveScene);
			Assert.NotNull(Server.LastRequest("PLAYER_ENTER_ROOM"));
			SFSArray board = Array(Piece(ePhe.DO, eQuanCo.TUONG, 0, 4, 0), Piece(ePhe.DO, eQuanCo.XE, 1, 8, 0), Piece(ePhe.DEN, eQuanCo.TUONG, 0, 4, 9),
				Piece(ePhe.DEN, eQuanCo.MA, 0, 1, 9));
			SFSArray taken = Array(Obj("phe", (int)ePhe.DO, "quanCo", (int)eQuanCo.XE));
			Snapshot(Playing, ePhe.DEN, ePhe.DEN, board, taken);

			// The table name is made from the room id, the Nhanh variable and the snapshot's
			// gameCash of 500.
			Assert.Equal("Cờ tướng - B" + room.Id + " - Nhanh - cược 500", Table._txtTableName.text);
			// The board is fitted to the table's height.
			Assert.Equal(720f / 484, Table._boardCanMove.transform.localScale.x, 4);
			Syrevia.CoTuong.Player me = Table._players[0], bob = Table._players[1];
			Assert.Equal(new[] { "player1", "bob" }, new[] { me.UserName, bob.UserName });
			// Black's view is turned around: red's general stands at the top, black's horse at the bottom right.
			Assert.Equal((4, 9), (Do.qTuong.Cot, Do.qTuong.Hang));
			Assert.Equal((7, 0), (Den.qMa[0].Cot, Den.qMa[0].Hang));
			// Black has no chariot on this board, so its chariot objects stay hidden.
			Assert.True(Den.qMa[0].gameObject.activeSelf && !Den.qXe[0].gameObject.activeSelf);
			// Red's chariot at server (8,0) lands on client cell (0,9).
			Assert.Equal(eQuanCo.XE, Syrevia.CoTuong.BanCo.ViTri[0, 9].TenQuanCo);
			// The taken red chariot goes into player1's tray, the black seat that took it.
			Assert.Equal(new[] { "XE" }, Tray(me));
			Assert.Empty(Tray(bob));
			// It is black's turn, so player1's 30 s turn clock runs and bob's stays at −1.
			Assert.InRange(me.TimeTurn, 29.8f, 30f);
			Assert.Equal((true, -1f, false), (me.turnActive.activeSelf, bob.TimeTurn, bob.turnActive.activeSelf));
			// Black's 450 s shows as 07:30 on player1's seat, red's 500 s as 08:20 on bob's.
			Assert.Equal(("07:30", "08:20"), (me.txtTimePlay.text, bob.txtTimePlay.text));
			Assert.True(Table._xinHoaButtonHolder.activeSelf && Table._xinThuaButtonHolder.activeSelf);

			// A resumed connection must make the client ask for GAME_STATE again.
			Server.PushEvent(Server.Current, SFSEvent.CONNECTION_RESUME, null);
			Run(0.1f);
			Assert.NotNull(Server.LastRequest("GAME_STATE"));
			// The snapshot's board is the whole board: black's horse, taken meanwhile, is off it.
			Snapshot(Playing, ePhe.DEN, ePhe.DO, Array(Enumerable.Range(0, 3).Select(board.GetSFSObject).ToArray()), taken);
			Assert.True(Den.qMa[0].IsDead && !Den.qMa[0].gameObject.activeSelf);
			Assert.Equal(new[] { "XE" }, Tray(me));
			Assert.Equal((-1f, false, true), (me.TimeTurn, me.turnActive.activeSelf, bob.turnActive.activeSelf));
		}

		[Fact]
		public void TheReadyButtonTogglesTheSeatAndASpectatorHasNone()
		{
			EnterTable();
			Snapshot(Ready, ePhe.DO);
			Assert.True(Table._btnReady.activeSelf);
			Assert.Equal("SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);
			Buttons.Ready_OnClick();
			// The request goes out at once, but the button stays hidden until the server echoes
			// the change.
			Assert.True(Server.LastRequest("PLAYER_READY").Params.GetBool("isReady"));
			Assert.False(Table._btnReady.activeSelf);
			Push("PLAYER_READY", Obj("userName", "player1", "isReady", true));
			Assert.True(Table._btnReady.activeSelf && Table._players[0].imgReady.activeSelf);
			Assert.Equal("HỦY SẴN SÀNG", Table._btnReady.GetComponentInChildren<Text>().text);

			// Waiting for players empties the second seat.
			Push("GAME_WAIT_PLAYER", Obj());
			Run(0.5f);
			Assert.False(Table._players[1].IsActive());
			Assert.StartsWith("Chờ thêm người để chơi", Table._txtWaitPlayer.text);
			// A user joining the room takes the empty seat, and their cash of 800.0 shows as
			// "800".
			Server.AddUser("carol", room, new SFSUserVariable("UserID", "9"), new SFSUserVariable("DisplayName", "Carol"),
				new SFSUserVariable("UserCash", 800.0), new SFSUserVariable("UserAvatar", "2"));
			Run(0.1f);
			Assert.Equal(("carol", "800"), (Table._players[1].UserName, Table._players[1].txtCash.text));

			// As a spectator, alice and bob fill the seats and there is no ready button.
			Push("GAME_WAITING", Obj("phe", (int)ePhe.KHONG_CO, "playerList", Seats(ePhe.KHONG_CO)));
			Assert.Equal(new[] { "alice", "bob" }, Table._players.Select(p => p.UserName));
			Assert.False(Table._btnReady.activeSelf);
			Buttons.XinHoa_OnClick();
			Assert.Equal("Bạn là người xem", Modal);
		}

		[Fact]
		public void TheGameStartsFromTheServersBoardWithTheTurnAndClocks()
		{
			Start(ePhe.DO);
			// All 32 pieces of the opening are on the grid.
			Assert.Equal(32, Syrevia.CoTuong.BanCo.ViTri.Cast<Syrevia.BaseOCo>().Count(o => o.TenQuanCo != eQuanCo.KHONG_CO));
			// Red's view is not turned, so black's second chariot sits at the server's (8,9).
			Assert.Equal((8, 9, ePhe.DEN), (Den.qXe[1].Cot, Den.qXe[1].Hang, Syrevia.CoTuong.BanCo.ViTri[8, 9].Phe));
			Assert.True(Do.qTot.All(t => t.gameObject.activeSelf && !t.IsDead));
			Assert.False(Table._btnReady.activeSelf);
			Assert.True(Table._xinHoaButtonHolder.activeSelf);
			// The start vibrates once; the check later brings the count to two.
			Assert.Equal(1, Host.Vibrations);
			Run(1f);
			// One second after a 60 s turn and a 600 s game clock, both have gone down by about a
			// second; bob's turn clock stays at −1.
			Assert.InRange(Table._players[0].TimeTurn, 58.7f, 59.1f);
			Assert.InRange(Table._players[0].TimePlay, 598.7f, 599.1f);
			Assert.Equal(-1f, Table._players[1].TimeTurn);
		}

		[Fact]
		public void OnItsTurnATappedPieceShowsItsMovesAndATappedHintAsksTheServerWhichMovesAndTakes()
		{
			Start(ePhe.DEN);
			// It is red's turn, so tapping black's own horse shows no hints.
			Host.Click(Den.qMa[0].gameObject);
			Assert.Equal("", Hints(Syrevia.CoTuong.BanCo.ViTri, true));
			// Red's second cannon (column 7) moves to (4,2); nothing is taken, so bob's tray stays
			// empty.
			Push("PLAYER_MOVE", Move(ePhe.DO, eQuanCo.PHAO, 1, 4, 2));
			Assert.Empty(Tray(Table._players[1]));

			// Black's horse (server 1,9) stands at the bottom right; its leg towards the elephant is blocked.
			Host.Click(Den.qMa[0].gameObject);
			Assert.Equal("0,7 2,7", Hints(Syrevia.CoTuong.BanCo.ViTri, true));
			// Client cell (6,2) is the server's (2,7), one of the two hints.
			Host.Click(Syrevia.CoTuong.BanCo.ViTri[6, 2].gameObject);
			ISFSObject request = Server.LastRequest("PLAYER_MOVE").Params;
			Assert.Equal(new[] { (int)eQuanCo.MA, 0, 2, 7 }, new[] { "quanCo", "thuTu", "toCot", "toHang" }.Select(request.GetInt));
			// The horse stays put until the server confirms the move.
			Assert.Equal((7, 0), (Den.qMa[0].Cot, Den.qMa[0].Hang));

			Push("PLAYER_MOVE", Move(ePhe.DEN, eQuanCo.MA, 0, 2, 7));
			// Once the move is confirmed the horse is drawn at client (6,2), and the hints and the
			// selection are cleared.
			Assert.Equal((6, 2), (Den.qMa[0].Cot, Den.qMa[0].Hang));
			Assert.Equal("", Hints(Syrevia.CoTuong.BanCo.ViTri, true));
			Assert.True(Syrevia.CoTuong.BanCo.QuanCoSelected == null);
			GameObject from = GameObject.Find("LastMoveFrom"), to = GameObject.Find("LastMoveTo");
			// The last-move markers are placed, and the target marker sits on the destination
			// cell.
			Assert.Equal(Syrevia.CoTuong.BanCo.ViTri[6, 2].transform.position, to.transform.position);
			Assert.True(from.activeSelf && to.activeSelf);

			// Red's cannon takes the middle soldier over its own soldier and gives check.
			Push("PLAYER_MOVE", Move(ePhe.DO, eQuanCo.PHAO, 1, 4, 6, "chieuTuong", true));
			// Black's third soldier (index 2, column 4) is the one taken, and it goes into red
			// bob's tray.
			Assert.True(Den.qTot[2].IsDead && !Den.qTot[2].gameObject.activeSelf);
			Assert.Equal(new[] { "TOT" }, Tray(Table._players[1]));
			Assert.True(Den.qTuong.IsEatThreaten);
			// The check message shows only after a moment, so the test runs the engine before
			// looking.
			Run(1.2f);
			Assert.Contains("CHIẾU TƯỚNG", Messages());
			Assert.Equal(2, Host.Vibrations);
		}

		/// <summary>
		/// Each case is traced from the server's coordinates, for example a horse at (1,0) with its
		/// own soldier on (1,1): that soldier blocks (0,2) and (2,2), (−1,1) is off the board, and
		/// only (3,1) is left.
		/// </summary>
		[Theory]
		// Server coordinates; the tapped piece comes first, the generals where the case needs them.
		[InlineData("DO MA 1,0; DO TOT 1,1", "3,1")]
		[InlineData("DO MA 1,0; DEN TOT 2,2", "0,2 2,2 3,1")]
		[InlineData("DO PHAO 0,2; DO TOT 1,2; DEN XE 0,5; DEN MA 0,7", "0,0 0,1 0,3 0,4 0,7")]
		[InlineData("DO TINH 2,4; DO TOT 3,3", "0,2")]
		[InlineData("DO SY 3,0", "4,1")]
		[InlineData("DO TUONG 4,0; DEN TUONG 3,9", "4,1 5,0")]
		[InlineData("DO TOT 0,3", "0,4")]
		[InlineData("DO TOT 2,5", "1,5 2,6 3,5")]
		// Nothing may leave the generals facing; a check must be answered.
		[InlineData("DO MA 4,4; DO TUONG 4,0; DEN TUONG 4,9", "")]
		[InlineData("DO XE 4,3; DEN XE 4,8", "4,1 4,2 4,4 4,5 4,6 4,7 4,8")]
		[InlineData("DO SY 3,0; DEN XE 4,5", "4,1")]
		// A black player's soldier goes down the server's rows, and sideways once across the river.
		[InlineData("DEN TOT 4,6", "4,5", "DEN")]
		[InlineData("DEN TOT 4,4", "3,4 4,3 5,4", "DEN")]
		public void TheHintsFollowEachPiecesRule(string pieces, string hints, string side = "DO")
		{
			ePhe me = Enum.Parse<ePhe>(side);
			// Each entry reads "SIDE KIND cot,hang"; splitting on space and comma gives the four
			// fields.
			List<(ePhe phe, eQuanCo ten, int cot, int hang)> list = pieces.Split("; ").Select(p => p.Split(' ', ','))
				.Select(p => (Enum.Parse<ePhe>(p[0]), Enum.Parse<eQuanCo>(p[1]), int.Parse(p[2]), int.Parse(p[3]))).ToList();
			// Without generals in the case, red's is put on (4,0) and black's on (3,9), on
			// different files so they never face each other.
			if (!list.Any(p => p.ten == eQuanCo.TUONG))
			{
				list.Add((ePhe.DO, eQuanCo.TUONG, 4, 0));
				list.Add((ePhe.DEN, eQuanCo.TUONG, 3, 9));
			}
			// Numbers each kind from 0 per side, in the order listed, as Opening does.
			Dictionary<(ePhe, eQuanCo), int> count = new Dictionary<(ePhe, eQuanCo), int>();
			SFSArray board = Array(list.Select(p =>
			{
				count[(p.phe, p.ten)] = count.TryGetValue((p.phe, p.ten), out int n) ? n + 1 : 0;
				return (ISFSObject)Piece(p.phe, p.ten, count[(p.phe, p.ten)], p.cot, p.hang);
			}).ToArray());
			EnterTable();
			// player1 is on the asked side and it is that side's turn, so a tap selects the piece.
			Snapshot(Playing, me, me, board);

			// For a black player the grid is turned, so the first piece's server cell (cot,hang)
			// becomes (8 − cot, 9 − hang).
			int cot = me == ePhe.DEN ? 8 - list[0].cot : list[0].cot, hang = me == ePhe.DEN ? 9 - list[0].hang : list[0].hang;
			Host.Click(Syrevia.CoTuong.BanCo.ViTri[cot, hang].QuanCo.gameObject);
			Assert.Equal(hints, Hints(Syrevia.CoTuong.BanCo.ViTri, me == ePhe.DEN));
		}

		[Fact]
		public void ItsOwnClockRunningOutResignsOnce()
		{
			// With a 1 s turn, two seconds of running must send exactly one resign request and
			// stop the turn clock at −1.
			Start(ePhe.DO, timeRemain: 1f);
			Run(2f);
			Assert.Single(Server.RequestsOf("PLAYER_XIN_THUA"));
			Assert.Equal(-1f, Table._players[0].TimeTurn);
		}

		[Fact]
		public void ADrawIsOfferedAfterFiveMinutesOnceInFiveMovesAndAnOfferIsAnswered()
		{
			Start(ePhe.DO);
			Buttons.XinHoa_OnClick();
			// No move has been made yet, so none of the 1200 s of clocks has been used.
			Assert.Equal("Phải đủ 5 phút mới có thể xin hòa", Modal);
			// 1200 s of clocks less 440 and 450 left: more than 5 minutes played.
			Push("PLAYER_MOVE", Move(ePhe.DO, eQuanCo.TOT, 0, 0, 4));
			// The first offer goes to the server; a second one right after is refused with a
			// message and not sent.
			Buttons.XinHoa_OnClick();
			Assert.Single(Server.RequestsOf("PLAYER_XIN_HOA"));
			Buttons.XinHoa_OnClick();
			Assert.Equal("Bạn vừa xin hòa xong", Modal);
			// Moves alternate black, red, black, red, black between rows 8, 1, 9, 0 and 8, so each
			// corner chariot goes out and back.
			for (int i = 0; i < 5; i++)
			{
				// The chariots in the corner go out and back.
				Push("PLAYER_MOVE", Move(i % 2 == 0 ? ePhe.DEN : ePhe.DO, eQuanCo.XE, 0, 0, new[] { 8, 1, 9, 0, 8 }[i]));
			}
			// After five moves a new offer is sent again, making two in all.
			Buttons.XinHoa_OnClick();
			Assert.Equal(2, Server.RequestsOf("PLAYER_XIN_HOA").Count);

			Push("PLAYER_XIN_HOA", Obj());
			Assert.Equal("Đối thủ xin hòa!", Modal);
			// Cancel on the opponent's offer sends the refusal.
			Find<ModalPanel>().cancelButton.onClick.Invoke();
			Assert.NotNull(Server.LastRequest("PLAYER_TU_CHOI_HOA"));
			Push("PLAYER_TU_CHOI_HOA", Obj());
			Assert.Equal("Đối thủ từ chối hòa!", Modal);

			Buttons.XinThua_OnClick();
			Assert.Equal("Bạn có chắc chắn chịu thua?", Modal);
			// Resigning asks first; the request is sent only after OK.
			Assert.Null(Server.LastRequest("PLAYER_XIN_THUA"));
			Ok();
			Assert.NotNull(Server.LastRequest("PLAYER_XIN_THUA"));
		}

		[Fact]
		public void TheGameEndsWithTheResultCashAndExperienceAndALeaveRegisteredInPlayIsDoneAfter()
		{
			Start(ePhe.DO);
			// During play, leaving asks whether to leave after the game; OK registers the leave.
			Buttons.Back_OnClick();
			Assert.Equal("Bạn đăng ký rời bàn khi hết ván?", Modal);
			Ok();
			Push("GAME_FINISH", Obj("phe", (int)ePhe.DO, "userAffect", Array(Obj("phe", (int)ePhe.DO, "userCash", 1500.0, "userCashAffect", 500.0),
				Obj("phe", (int)ePhe.DEN, "userCash", 500.0, "userCashAffect", -500.0))));
			Run(1.5f);
			Assert.Contains("THẮNG", Messages());
			// The winner's 1500.0 shows as "1,500", and bob's loss as "-500".
			Assert.Equal(("1,500", "-500"), (Table._players[0].txtCash.text, Table._players[1].txtCashAffect.text));
			// A finished game adds one to the zone's saved game count, the count the review gate
			// reads.
			Assert.Equal(1, GameUserData.GetInt(Config.SFS_ZONE_CO_TUONG, 0));
			Push("PLAYER_EARN_EXP", Obj("expEarn", 25.0, "isLevelUp", false, "userCashAffect", 0.0, "userCash", 1500.0));
			Run(1.2f);
			Assert.Contains("+25 Elo", Messages());

			Buttons.History_OnClick();
			// The history holds the one game played.
			Assert.Equal(1, Buttons.Btn.childCount);
			Buttons.Camera_OnClick();
			Run(0.1f);
			// The screenshot file name has CoTuong_, fourteen digits and .png.
			Assert.Matches(@"^CoTuong_\d{14}\.png$", Assert.Single(Host.Screenshots));

			// The next waiting phase carries out the registered leave: the room is left and the
			// lobby loads.
			Push("GAME_WAITING", Obj("phe", (int)ePhe.DO, "playerList", Seats(ePhe.DO)));
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}
	}
	public class CoUpTests : ChessClient
	{
		protected override string Zone => Config.SFS_ZONE_CO_UP;

		private static Syrevia.CoUp.GameManager Table => Find<Syrevia.CoUp.GameManager>();
		private static Syrevia.CoUp.ButtonManager Buttons => Find<Syrevia.CoUp.ButtonManager>();
		private static Syrevia.CoUp.cPhe Do => Syrevia.CoUp.BanCo.PheDo;
		private static Syrevia.CoUp.cPhe Den => Syrevia.CoUp.BanCo.PheDen;

		// Each side's fifteen slots: advisors 0-1, elephants 2-3, chariots 4-5, cannons 6-7, horses 8-9, soldiers 10-14.
		private static int Slot(eQuanCo ten, int nth) => new Dictionary<eQuanCo, int>
		{
			{ eQuanCo.TUONG, 0 }, { eQuanCo.SY, 0 }, { eQuanCo.TINH, 2 }, { eQuanCo.XE, 4 }, { eQuanCo.PHAO, 6 }, { eQuanCo.MA, 8 }, { eQuanCo.TOT, 10 }
		}[ten] + nth;

		/// <summary>
		/// Needs the table entered first. Starts with player1 red and to move, and the opening
		/// numbered by slot, so the general shares 0 with the first advisor and, for example, the
		/// third soldier gets 10 + 2 = 12.
		/// </summary>
		private void Start()
		{
			Push("GAME_START", Obj("phe", (int)ePhe.DO, "curPhe", (int)ePhe.DO, "timeRemainDo", 600f, "timeRemainDen", 600f, "timeRemain", 60f, "banCo", Opening(Slot)));
		}

		[Fact]
		public void EveryPieceButTheGeneralsStartsFaceDownShowsItselfOnItsFirstMoveAndIsTakenUnseen()
		{
			EnterTable();
			Assert.Equal("Syrevia CoUp", ActiveScene);
			Snapshot(Ready, ePhe.DO);
			Start();
			// The generals are not face down (IsUp false), while every other piece starts face
			// down and visible.
			Assert.False(Do.qTuong.IsUp || Den.qTuong.IsUp);
			Assert.True(Do.qCo.Concat(Den.qCo).All(q => q.IsUp && q.gameObject.activeSelf));

			// The face-down piece in the corner goes as the chariot that starts there, on the Cờ Úp board.
			Host.Click(Do.qCo[4].gameObject);
			// It moves like a chariot: (0,1) and (0,2) are free, the soldier on (0,3) and the
			// horse on (1,0) are its own.
			Assert.Equal("0,1 0,2", Hints(Syrevia.CoUp.BanCo.ViTri, false));
			Host.Click(Syrevia.CoUp.BanCo.ViTri[0, 2].gameObject);
			ISFSObject request = Server.LastRequest("PLAYER_MOVE").Params;
			Assert.Equal(new[] { (int)eQuanCo.XE, 4, 0, 2 }, new[] { "quanCo", "thuTu", "toCot", "toHang" }.Select(request.GetInt));

			// The server reveals the piece as a horse while it keeps slot 4.
			Push("PLAYER_MOVE", Move(ePhe.DO, eQuanCo.MA, 4, 0, 2));
			Syrevia.QuanCo revealed = Do.qCo[4];
			// The revealed piece becomes a Ma component, face up and named MA, and only one QuanCo
			// component is left on it.
			Assert.True(revealed is Syrevia.Ma && !revealed.IsUp && revealed.name == "MA");
			Assert.Equal((0, 2, eQuanCo.MA), (revealed.Cot, revealed.Hang, Syrevia.CoUp.BanCo.ViTri[0, 2].TenQuanCo));
			Assert.Single(revealed.GetComponents<Syrevia.QuanCo>());

			// Black's cannon takes a face-down horse: black is not shown what it was.
			Push("PLAYER_MOVE", Move(ePhe.DEN, eQuanCo.PHAO, 6, 1, 0, "quanCoBiAn", (int)eQuanCo.SY, "isUp", true));
			Assert.True(Do.qCo[8].IsDead && !Den.qCo[6].IsUp);
			Assert.Equal(new[] { "KHONG_CO" }, Tray(Table._players[1]));
			// This client's cannon, shown to be a soldier, takes a face-down horse and is shown what it was.
			Push("PLAYER_MOVE", Move(ePhe.DO, eQuanCo.TOT, 7, 7, 9, "quanCoBiAn", (int)eQuanCo.XE, "isUp", true));
			Assert.True(Do.qCo[7] is Syrevia.Tot && Den.qCo[9].IsDead);
			Assert.Equal(new[] { "XE" }, Tray(Table._players[0]));
		}

		[Fact]
		public void AnAdvisorOrElephantFaceUpLeavesItsPalaceOrHalfAndAFaceDownOneKeepsToIt()
		{
			EnterTable();
			// The advisor on (1,3) and the elephant on (6,4) are face up; the advisor on (5,0) is
			// face down.
			SFSArray board = Array(Piece(ePhe.DO, eQuanCo.TUONG, 0, 4, 0), Piece(ePhe.DEN, eQuanCo.TUONG, 0, 3, 9), Piece(ePhe.DO, eQuanCo.SY, 0, 1, 3),
				Piece(ePhe.DO, eQuanCo.SY, 1, 5, 0, true), Piece(ePhe.DO, eQuanCo.TINH, 2, 6, 4));
			Snapshot(Playing, ePhe.DO, ePhe.DO, board);
			Host.Click(Do.qCo[0].gameObject);
			// Face up, the advisor steps one diagonal anywhere, here out of the palace.
			Assert.Equal("0,2 0,4 2,2 2,4", Hints(Syrevia.CoUp.BanCo.ViTri, false));
			Host.Click(Do.qCo[1].gameObject);
			// Face down, the advisor keeps to the palace, so (4,1) is its only hint.
			Assert.Equal("4,1", Hints(Syrevia.CoUp.BanCo.ViTri, false));
			Host.Click(Do.qCo[2].gameObject);
			// The face-up elephant jumps two diagonals either way, across the river to (4,6) and
			// (8,6) as well.
			Assert.Equal("4,2 4,6 8,2 8,6", Hints(Syrevia.CoUp.BanCo.ViTri, false));

			// A resume's snapshot is the whole board: the elephant taken meanwhile is off it.
			Snapshot(Playing, ePhe.DO, ePhe.DO, Array(Enumerable.Range(0, 4).Select(board.GetSFSObject).ToArray()));
			Assert.True(Do.qCo[2].IsDead && !Do.qCo[2].gameObject.activeSelf);
		}

		[Fact]
		public void ASpectatorMayNotOfferADrawOrResignAndAPlayersOfferComesBackAfterFiveMoves()
		{
			EnterTable();
			// A spectator (XEM) sees alice and bob, has no draw button, and gets the spectator
			// message on offer or resign.
			Snapshot(Playing, ePhe.XEM, ePhe.DO, Array(Piece(ePhe.DO, eQuanCo.TUONG, 0, 4, 0), Piece(ePhe.DEN, eQuanCo.TUONG, 0, 4, 9)));
			Assert.Equal(new[] { "alice", "bob" }, Table._players.Select(p => p.UserName));
			Assert.False(Table._btnXinHoa.gameObject.activeSelf);
			Buttons.XinHoa_OnClick();
			Assert.Equal("Bạn là người xem", Modal);
			Buttons.XinThua_OnClick();
			Assert.Equal("Bạn là người xem", Modal);
			Push("GAME_FINISH", Obj("phe", (int)ePhe.DEN));
			Assert.Contains("ĐEN THẮNG", Messages());
			// Red has left: black keeps its seat and red's is emptied.
			Push("GAME_WAITING", Obj("phe", (int)ePhe.XEM, "playerList", Array(Seat(ePhe.DEN, "bob", false))));
			Assert.Equal(new[] { false, true }, Table._players.Select(p => p.IsActive()));

			// player1 now sits as red, and the game starts.
			Push("GAME_WAITING", Obj("phe", (int)ePhe.DO, "playerList", Seats(ePhe.DO)));
			Start();
			// Red's first soldier (slot 10) moves, and its clocks of 440 s and 450 s mean 310 s
			// have been played, so an offer is allowed.
			Push("PLAYER_MOVE", Move(ePhe.DO, eQuanCo.TOT, 10, 0, 4));
			Buttons.XinHoa_OnClick();
			Buttons.XinHoa_OnClick();
			Assert.Equal("Bạn vừa xin hòa xong", Modal);
			for (int i = 0; i < 5; i++)
			{
				// Slot 4 is each side's corner chariot, moved out and back over five turns as in
				// the Cờ Tướng test.
				Push("PLAYER_MOVE", Move(i % 2 == 0 ? ePhe.DEN : ePhe.DO, eQuanCo.XE, 4, 0, new[] { 8, 1, 9, 0, 8 }[i]));
			}
			Buttons.XinHoa_OnClick();
			Assert.Equal(2, Server.RequestsOf("PLAYER_XIN_HOA").Count);
		}
	}
}
