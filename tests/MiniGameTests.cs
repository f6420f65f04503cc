/*
 * Drives the three mini games opened from the HUD menu against a scripted server. Each test logs
 * in, opens a game, feeds extension replies through Push, then checks the labels, buttons and
 * requests that follow. Hud has to run before either Open helper, because it sets the preference,
 * logs in and opens the menu whose buttons launch the games. TaiXiuState and PokerState send the
 * full snapshot each game expects on opening. CardSheet supplies named sprites so the card faces
 * can be checked by name.
 */
using System.Linq;
using KW.UI.Prefaps;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Syrevia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The mini games (Tài Xỉu, Mini Poker, 3 Cây), opened from the HUD menu of the game list.</summary>
	public class MiniGameTests : Client
	{
		/// <summary>
		/// JSON for the topWinner key, with one row. Both games render its four fields in this
		/// order: time, name, amount (as "25,000 Xu") and result.
		/// </summary>
		private const string TopWinners = "[{\"time\":\"12:30\",\"displayName\":\"An\",\"wonAmt\":25000,\"result\":\"Tài\"}]";

		/// <summary>Logs in past the review gate; the game list shows the HUD, whose menu the player opens.</summary>
		private HUDCanvas Hud()
		{
			// The preference is written before LoginToGames, so it is already in place when login
			// decides what to show.
			PlayerPrefs.SetInt("TLMN", 5);
			LoginToGames();
			HUDCanvas hud = HUDCanvas.Instance;
			// Menu_OnClick followed by Run lets the menu open before any game button is pressed.
			hud.Menu_OnClick();
			Run();
			return hud;
		}

		/// <summary>A reply or push of the mini games' extension.</summary>
		private void Push(string cmd, params object[] pairs)
		{
			// statusMini true comes first and the caller's pairs are appended after it; the
			// refused-stake test sends statusMini false this way. Run(0.1f) gives the controller
			// time to handle the push.
			Server.Push(cmd, Obj(new object[] { "statusMini", true }.Concat(pairs).ToArray()));
			Run(0.1f);
		}

		private MiniTaiXiuController OpenTaiXiu()
		{
			HUDCanvas hud = Hud();
			hud.taiXiuOnClick();
			Run();
			// The controller is read from the HUD's TaixiuMini object, so reopening from the HUD
			// hands back the same instance.
			return hud.TaixiuMini.GetComponent<MiniTaiXiuController>();
		}

		/// <summary>The round's state: Tài 1,000 by 2 players, Xỉu 2,000 by 3, 30 s left; more keys added.</summary>
		private void TaiXiuState(int gameState, params object[] more)
		{
			// These totals drive the opening asserts: the bar fill is 1,000 / (1,000 + 2,000) =
			// 1/3. The seventh and last stake, 100,000, is the label of ListBtnCuoc[6].
			object[] usual =
			{
				"timeRemain", 30f, "gameState", gameState, "dsMucCuoc", new[] { 100, 500, 1000, 5000, 10000, 50000, 100000 },
				"taiTotalUser", 2, "xiuTotalUser", 3, "taiTotalCash", 1000.0, "xiuTotalCash", 2000.0
			};
			Push("MINI_TAI_XIU_GET_STATE", usual.Concat(more).ToArray());
			// After the 0.1 s in Push and this second, the countdown that started at 30 reads
			// "28".
			Run(1f);
		}

		private static string[] Texts(GameObject row)
		{
			// Reads every Text under the row in hierarchy order, so a leaderboard row can be
			// compared column by column.
			return row.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
		}

		[Fact]
		public void TaiXiuTakesACappedStakeOnASideAndPaysTheResult()
		{
			MiniTaiXiuController tx = OpenTaiXiu();
			// Opening the game already sends a state request tagged miniGame "taiXiu", before any
			// state arrives.
			Assert.Equal("taiXiu", Server.LastRequest("MINI_TAI_XIU_GET_STATE").Params.GetUtfString("miniGame"));
			// Opened while the round takes stakes.
			TaiXiuState(1, "PHE", 0.03, "MiniTaiXiuHistory", new[] { 12, 5, 17 }, "topWinner", TopWinners);
			// PHE 0.03 appears as "3%" in the fee text.
			Assert.Equal("- Hệ thống sẽ tính phí 3% số Xu dựa trên số xu thắng.", tx.pheTxt.text);
			// The sprite names show that totals 12 and 17 are marked Tài and 5 is marked Xỉu,
			// which gives the 2-to-1 history counts.
			Assert.Equal(new[] { "tai", "xiu", "tai" }, tx.ListHistory.Take(3).Select(mark => mark.sprite.name));
			Assert.Equal((3, 3), (tx.ListHistory.Count(mark => mark.gameObject.activeSelf), tx.listLichSuShow.Count(mark => mark.gameObject.activeSelf)));
			Assert.Equal(("2", "1"), (tx.lichSuTaiTxt.text, tx.lichSuXiuTxt.text));
			Assert.Equal(new[] { "1,000", "2,000", "2", "3" }, new[] { tx.SoTienTatCaBetTaiTxt, tx.SoTienTatCaBetXiuTxt, tx.TongSoUserTaiTxt, tx.TongSoUserXiuTxt }.Select(t => t.text));
			// Compared to five decimal places, because the fill is a float.
			Assert.Equal(1.0 / 3, tx.LoadBar_TaiXiu.fillAmount, 5);
			Assert.Equal(("28", "100,000"), (tx.TimeDown.text, tx.ListBtnCuoc[6].GetComponentInChildren<Text>().text));
			Assert.True(tx.ListBtnCuoc[0].interactable && tx.btnCuocTai.interactable);

			// Choosing side 1 puts the stake on Tài's label and locks Xỉu. The two presses add the
			// stakes at indexes 1 and 6 of dsMucCuoc.
			tx.Btn_Cuoc_Tai_Xiu(1);
			tx.ListBtnCuoc[1].onClick.Invoke();
			tx.ListBtnCuoc[6].onClick.Invoke();
			Run();
			// 100,500 asked, the player's 5,000 taken; Xỉu locked.
			Assert.Equal(("5,000", false), (tx.SoTienUserBetTaiTxt.text, tx.btnCuocXiu.interactable));
			// Confirming sends the stake as a double and the side as kieuCuoc. The pushed echo
			// then carries totalBet 5,000.
			tx.btn_XacNhanOnClick();
			ISFSObject bet = Server.LastRequest("MINI_TAI_XIU_DAT_CUOC").Params;
			Assert.Equal((5000.0, 1), (bet.GetDouble("mucCuoc"), bet.GetInt("kieuCuoc")));
			Push("MINI_TAI_XIU_DAT_CUOC", "kieuCuoc", 1, "totalBet", 5000.0);

			// Matching: betting closes, the larger side shows the matched amount, the bar returns to the middle; the unmatched part comes back.
			Push("MINI_TAI_XIU_CAN_CUA", "message", "", "timeRemain", 5f, "gameState", 2);
			// The extra second passes before the matched total, the bar and the stake buttons are
			// read.
			Run(1f);
			Assert.Equal(("1,000", 0.5f, false), (tx.SoTienTatCaBetXiuTxt.text, tx.LoadBar_TaiXiu.fillAmount, tx.ListBtnCuoc[0].interactable));
			// The refund reply's totalBet of 1,000 replaces the 5,000 shown as the player's stake.
			Push("MINI_TAI_XIU_TRA_TIEN_CAN_CUA", "kieuCuoc", 1, "totalBet", 1000.0);
			Assert.Equal("1,000", tx.SoTienUserBetTaiTxt.text);

			// 6 + 5 + 4 = 15: Tài. The dice roll, Tài blinks, the win rises, then the history takes the result.
			Push("MINI_TAI_XIU_KQ", "MiniTaiXiuDices", new[] { 6, 5, 4 }, "MiniTaiXiuHistory", new[] { 12, 5, 17, 15 }, "kieuCuoc", 1,
				"userCashAffect", 1960.0, "cash", 40.0, "userCash", 6960.0, "message", "");
			// Each of the three dice animators ends with Play(DiceN) for its rolled value. The
			// countdown is hidden as soon as the result arrives.
			Assert.Equal(new[] { "Play(Dice6)", "Play(Dice5)", "Play(Dice4)" }, tx.ScoreAnimation.Select(a => a.Calls.Last()));
			Assert.False(tx.TimeDown.gameObject.activeSelf);
			// After 1.45 s the winning logo is red, the other is white, and userCashAffect 1,960
			// shows as "+1,960".
			Run(1.45f);
			Assert.Equal((new Color(1, 0, 0, 1), new Color(1, 1, 1, 1)), (tx.TaiLogoIma.color, tx.XiuLogoIma.color));
			Assert.Equal(("+1,960", true), (tx.coinReceived.text, tx.coinReceived.gameObject.activeSelf));
			// Only after one more second does the history take the new total 15, so the Tài count
			// rises from 2 to 3.
			Run(1f);
			Assert.Equal(("3", "1"), (tx.lichSuTaiTxt.text, tx.lichSuXiuTxt.text));

			// LoadTopUser builds exactly one row from the topWinner JSON received with the state.
			tx.LoadTopUser();
			Assert.Equal(new[] { "12:30", "An", "25,000 Xu", "Tài" }, Texts(tx.lsXepHang.Single()));
			tx.GuideOnClick();
			tx.btn_ThongKeTaiXiu();
			Assert.True(tx.Guide.activeSelf && tx.ThongKeTaiXiu.activeSelf && tx.ThanhTich.activeSelf);
			// Closing sends MINI_TAI_XIU_CLOSE, hides the game and leaves the HUD active.
			tx.Btn_Close(tx.gameObject);
			Run();
			Assert.NotNull(Server.LastRequest("MINI_TAI_XIU_CLOSE"));
			Assert.False(tx.gameObject.activeSelf);
			Assert.True(HUDCanvas.Instance.gameObject.activeSelf);
		}

		[Fact]
		public void TaiXiuCancelRollsBackThePendingSideAndReopeningWhileMatchingTakesNoStake()
		{
			MiniTaiXiuController tx = OpenTaiXiu();
			TaiXiuState(1);
			tx.Btn_Cuoc_Tai_Xiu(1);
			// Stake button 2 is 1,000 in dsMucCuoc, the value checked next.
			tx.ListBtnCuoc[2].onClick.Invoke();
			Run();
			Assert.Equal("1,000", tx.SoTienUserBetTaiTxt.text);
			// Cancelling before confirming zeroes both sides' pending stakes and unlocks Xỉu
			// again.
			tx.Btn_HuyCUoc();
			Run();
			Assert.Equal(("0", "0", true), (tx.SoTienUserBetTaiTxt.text, tx.SoTienUserBetXiuTxt.text, tx.btnCuocXiu.interactable));

			// Re-opened while the round is matching: no betting.
			tx.Btn_Close(tx.gameObject);
			// Reopening through the HUD reuses the same controller, so tx still refers to the live
			// view when state 2 arrives.
			HUDCanvas.Instance.taiXiuOnClick();
			Run();
			TaiXiuState(2);
			Assert.False(tx.ListBtnCuoc[0].interactable || tx.btnCuocTai.interactable || tx.btnCuocXiu.interactable);
		}

		[Fact]
		public void TaiXiuShowsARefusedStakeAsNotPlacedWithTheServersMessage()
		{
			MiniTaiXiuController tx = OpenTaiXiu();
			TaiXiuState(1);
			tx.Btn_Cuoc_Tai_Xiu(1);
			tx.ListBtnCuoc[2].onClick.Invoke();
			Run();
			tx.btn_XacNhanOnClick();
			// The refusal resets the pending Tài stake to "0" and shows the server's message in
			// the shared notification.
			Push("MINI_TAI_XIU_DAT_CUOC", "statusMini", false, "message", "Hết thời gian đặt cược");
			Assert.Equal(("0", "Hết thời gian đặt cược"), (tx.SoTienUserBetTaiTxt.text, NotificationShowInstance.Instance.txtMessage.text));
		}

		private MiniPokerCardManager OpenPoker()
		{
			HUDCanvas hud = Hud();
			hud.Poker_OnClick();
			Run();
			// As with Tài Xỉu, the manager comes from the HUD's own object, so later reopenings
			// reach the same instance.
			return hud.objPokerMini.GetComponent<MiniPokerCardManager>();
		}

		/// <summary>The poker state at a stake: the three stakes, the jackpot of that stake, the top winners.</summary>
		private void PokerState(double stake, double jackpot)
		{
			// Three stakes are offered. jackpotBanker is shown as a raw number without separators,
			// as the "500000" assert shows.
			Push("MINI_POKER_GET_STATE", "message", "", "dsMucCuoc", new[] { 200, 1000, 2000 }, "mucCuoc", stake, "jackpotBanker", jackpot, "topWinner", TopWinners);
			Run(0.5f);
		}

		private void Cash(double cash)
		{
			// Changes the UserCash user variable of the current user. The poker checks read it
			// before spinning.
			Server.SetUserVariables(Server.Current, new SFSUserVariable("UserCash", cash));
			Run(0.1f);
		}

		/// <summary>The card sheet the engine loads: values, suits (small and large) and the court portraits.</summary>
		private static Sprite[] CardSheet()
		{
			// Builds 40 sprites, each named by its texture: 13 faces in den and do, 4 suits in be
			// and to, then quan portraits for the last three faces, which Skip(10) selects.
			string[] faces = { "at", "2", "3", "4", "5", "6", "7", "8", "9", "10", "j", "q", "k" };
			string[] suits = { "bich", "tep", "co", "ro" };
			return faces.SelectMany(f => new[] { f + "den", f + "do" }).Concat(suits.SelectMany(s => new[] { s + "be", s + "to" }))
				.Concat(faces.Skip(10).SelectMany(f => new[] { "quan" + f + "den", "quan" + f + "do" }))
				.Select(name => Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
		}

		[Fact]
		public void MiniPokerSpinsAtTheChosenStakeAndShowsTheFiveCardsAndTheWin()
		{
			MiniPokerCardManager poker = OpenPoker();
			PokerPriceButton prices = PokerPriceButton.Instance;
			// Opening asks for the first stake, 200, before the player chooses anything.
			Assert.Equal(200.0, Server.LastRequest("MINI_POKER_GET_STATE").Params.GetDouble("mucCuoc"));
			PokerState(200, 500000);
			// The label's tag joins txtHuMiniPoker_ with the current stake, so it names the
			// jackpot shown.
			Assert.Equal(("500000", "txtHuMiniPoker_200"), (poker.HuTxt.text, poker.HuTxt.tag));
			// Index 1 picks 1,000, requests that stake's state and highlights only the second
			// price mark.
			prices.BtnMucTien(1);
			Run();
			Assert.Equal(1000.0, Server.LastRequest("MINI_POKER_GET_STATE").Params.GetDouble("mucCuoc"));
			PokerState(1000, 2000000);
			Assert.Equal(("2000000", "txtHuMiniPoker_1000"), (poker.HuTxt.text, poker.HuTxt.tag));
			Assert.Equal(new[] { false, true, false }, prices.ListPrice.Select(mark => mark.activeSelf));

			// The sheet is assigned before Quay, so the result can take its sprites from it by
			// name.
			poker.PokerCard = CardSheet();
			poker.Quay();
			Assert.Equal(1000.0, Server.LastRequest("MINI_POKER_QUAY").Params.GetDouble("mucCuoc"));
			// The five codes decide the value, suit and portrait sprites read back below. Cash
			// 8,000 and jackpotBanker are applied once the reels stop.
			Push("MINI_POKER_KQ", "MiniPokerCards", new[] { 0, 41, 58, 50, 47 }, "cash", 8000.0, "userCash", 12000.0, "mucCuoc", 1000.0, "jackpotBanker", 2001000.0, "message", "");
			Assert.Equal(new[] { "atden", "jden", "2do", "kdo", "qdo" }, poker.cardNumber.Select(card => card.GiaTri.sprite.name));
			Assert.Equal(new[] { "bichbe", "tepbe", "cobe", "cobe", "robe" }, poker.cardNumber.Select(card => card.Chat.sprite.name));
			Assert.Equal(new[] { "bichto", "quanjden", "coto", "quankdo", "quanqdo" }, poker.cardNumber.Select(card => card.HinhDaiDien.sprite.name));
			// The win rises as the last reel turns its last card.
			Assert.True(poker.DangQuay);
			// After 1.5 s the win label is up, the jackpot label holds the new raw value and
			// DangQuay is cleared.
			Run(1.5f);
			Assert.Equal(("+8,000", true, "2001000", false), (poker.coinReceived.text, poker.coinReceived.gameObject.activeSelf, poker.HuTxt.text, poker.DangQuay));

			poker.Btn_ThanhTichOnclick(poker.ThanhTich);
			Assert.Equal(new[] { "12:30", "An", "25,000 Xu", "Tài" }, Texts(poker.lsXepHang.Single()));
			// 500 is below the 1,000 stake, so the spin that follows sends no request and the
			// earlier spin stays the only one.
			Cash(500);
			poker.Quay();
			Assert.Single(Server.RequestsOf("MINI_POKER_QUAY"));
			Assert.Equal("Số xu còn lại của bạn không đủ!\nVui lòng nạp thêm xu để tiếp tục chơi!", NotificationShowInstance.Instance.txtMessage.text);
		}

		[Fact]
		public void MiniPokerAutoSpinsEveryThreeSecondsUntilTheCashRunsShort()
		{
			MiniPokerCardManager poker = OpenPoker();
			PokerState(200, 500000);
			// Switching auto on shows the checkAuto mark and spins at once.
			poker.AutoBtn(poker.checkAuto);
			Run(0.1f);
			Assert.Single(Server.RequestsOf("MINI_POKER_QUAY"));
			// Three seconds later the second automatic spin goes out.
			Run(3f);
			Assert.Equal(2, Server.RequestsOf("MINI_POKER_QUAY").Count);
			// With 100 left, below the 200 stake, the next auto spin is skipped, auto switches off
			// and the notification opens.
			Cash(100);
			Run(3f);
			Assert.Equal(2, Server.RequestsOf("MINI_POKER_QUAY").Count);
			Assert.False(poker.checkAuto.activeSelf);
			Assert.True(NotificationShowInstance.Instance.panel.activeSelf);
			// Topped up: one click starts it again.
			Cash(5000);
			// After the top-up, a single click turns auto back on and spins straight away.
			poker.AutoBtn(poker.checkAuto);
			Run(0.1f);
			Assert.Equal(3, Server.RequestsOf("MINI_POKER_QUAY").Count);
			Assert.True(poker.checkAuto.activeSelf);
		}

		[Fact]
		public void ThreeCayOpensFromTheMenuAndClosesBackToIt()
		{
			HUDCanvas hud = Hud();
			// The 3 Cây game is found in the scene rather than through a HUD field. Opening it
			// hides the HUD.
			hud.BaCay_OnClick();
			Run();
			Mini3CayCardManager threeCay = Find<Mini3CayCardManager>();
			Assert.True(threeCay.gameObject.activeSelf);
			Assert.False(hud.gameObject.activeSelf);
			// BtnCloseClick swaps the two back without any Run, so the swap happens within the
			// call.
			threeCay.BtnCloseClick();
			Assert.True(hud.gameObject.activeSelf);
			Assert.False(threeCay.gameObject.activeSelf);
		}

		[Fact]
		public void AReelKeepsACardInItsWindowWhileTurningAndRestsOnTheMiddleCard()
		{
			MiniPokerCardManager poker = OpenPoker();
			PokerState(200, 500000);
			// The first reel of the poker game is a Mini3CayCardAnimation, and its first three
			// children are the cards it cycles.
			Mini3CayCardAnimation reel = poker.CardAniQuay[0];
			Transform[] cards = Enumerable.Range(0, 3).Select(reel.transform.GetChild).ToArray();
			// The first spin and the ones after the reel has rested.
			for (int spin = 0; spin < 3; spin++)
			{
				poker.Quay();
				// Steps one frame at a time while reel.time is positive. The 100-frame cap turns
				// an endless spin into a failure.
				for (int frame = 0; reel.time > 0; frame++)
				{
					Assert.True(frame < 100);
					Host.RunFrames(1);
					// The window is one card high around the resting place (y -186).
					Assert.Contains(cards, card => Mathf.Abs(card.localPosition.y + 186f) <= 93f);
				}
				// Once the reel rests, only the middle card stays active, placed exactly on y
				// -186.
				Run(1f);
				Assert.Equal(new[] { false, true, false }, cards.Select(card => card.gameObject.activeSelf));
				Assert.Equal(-186f, cards[1].localPosition.y);
			}
		}

		[Fact]
		public void JackpotPushesFeedTheLabelOfTheStakeShownAndReopeningTagsItForTwoHundred()
		{
			MiniPokerCardManager poker = OpenPoker();
			PokerState(200, 500000);
			PokerPriceButton.Instance.BtnMucTien(1);
			Run();
			PokerState(1000, 2000000);
			// A global updateCash whose TAG matches the 1,000 label adds its 500, so 2,000,000
			// becomes "2,000,500" with separators after 1.5 s.
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 500.0, "TAG", "txtHuMiniPoker_1000"));
			Run(1.5f);
			Assert.Equal("2,000,500", poker.HuTxt.text);

			// Closing and reopening returns to stake 200: the label's tag and the requested
			// mucCuoc both go back to it.
			poker.BtnCloseClick();
			Run();
			HUDCanvas.Instance.Poker_OnClick();
			Run();
			Assert.Equal(("txtHuMiniPoker_200", 200.0), (poker.HuTxt.tag, Server.LastRequest("MINI_POKER_GET_STATE").Params.GetDouble("mucCuoc")));
		}

	}
}
