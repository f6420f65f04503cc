using System.Linq;
using KW.UI.Prefaps;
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
		private const string TopWinners = "[{\"time\":\"12:30\",\"displayName\":\"An\",\"wonAmt\":25000,\"result\":\"Tài\"}]";

		/// <summary>Logs in past the review gate; the game list shows the HUD, whose menu the player opens.</summary>
		private HUDCanvas Hud()
		{
			PlayerPrefs.SetInt("TLMN", 5);
			LoginToGames();
			HUDCanvas hud = HUDCanvas.Instance;
			hud.Menu_OnClick();
			Run();
			return hud;
		}

		/// <summary>A reply or push of the mini games' extension.</summary>
		private void Push(string cmd, params object[] pairs)
		{
			Server.Push(cmd, Obj(new object[] { "statusMini", true }.Concat(pairs).ToArray()));
			Run(0.1f);
		}

		private MiniTaiXiuController OpenTaiXiu()
		{
			HUDCanvas hud = Hud();
			hud.taiXiuOnClick();
			Run();
			return hud.TaixiuMini.GetComponent<MiniTaiXiuController>();
		}

		/// <summary>The round's state: Tài 1,000 by 2 players, Xỉu 2,000 by 3, 30 s left; more keys added.</summary>
		private void TaiXiuState(int gameState, params object[] more)
		{
			object[] usual =
			{
				"timeRemain", 30f, "gameState", gameState, "dsMucCuoc", new[] { 100, 500, 1000, 5000, 10000, 50000, 100000 },
				"taiTotalUser", 2, "xiuTotalUser", 3, "taiTotalCash", 1000.0, "xiuTotalCash", 2000.0
			};
			Push("MINI_TAI_XIU_GET_STATE", usual.Concat(more).ToArray());
			Run(1f);
		}

		private static string[] Texts(GameObject row)
		{
			return row.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
		}

		[Fact]
		public void TaiXiuTakesACappedStakeOnASideAndPaysTheResult()
		{
			MiniTaiXiuController tx = OpenTaiXiu();
			Assert.Equal("taiXiu", Server.LastRequest("MINI_TAI_XIU_GET_STATE").Params.GetUtfString("miniGame"));
			// Opened while the round takes stakes.
			TaiXiuState(1, "PHE", 0.03, "MiniTaiXiuHistory", new[] { 12, 5, 17 }, "topWinner", TopWinners);
			Assert.Equal("- Hệ thống sẽ tính phí 3% số Xu dựa trên số xu thắng.", tx.pheTxt.text);
			Assert.Equal(new[] { "tai", "xiu", "tai" }, tx.ListHistory.Take(3).Select(mark => mark.sprite.name));
			Assert.Equal(("2", "1"), (tx.lichSuTaiTxt.text, tx.lichSuXiuTxt.text));
			Assert.Equal(new[] { "1,000", "2,000", "2", "3" }, new[] { tx.SoTienTatCaBetTaiTxt, tx.SoTienTatCaBetXiuTxt, tx.TongSoUserTaiTxt, tx.TongSoUserXiuTxt }.Select(t => t.text));
			Assert.Equal(1.0 / 3, tx.LoadBar_TaiXiu.fillAmount, 5);
			Assert.Equal(("28", "100,000"), (tx.TimeDown.text, tx.ListBtnCuoc[6].GetComponentInChildren<Text>().text));
			Assert.True(tx.ListBtnCuoc[0].interactable && tx.btnCuocTai.interactable);

			tx.Btn_Cuoc_Tai_Xiu(1);
			tx.ListBtnCuoc[1].onClick.Invoke();
			tx.ListBtnCuoc[6].onClick.Invoke();
			Run();
			// 100,500 asked, the player's 5,000 taken; Xỉu locked.
			Assert.Equal(("5,000", false), (tx.SoTienUserBetTaiTxt.text, tx.btnCuocXiu.interactable));
			tx.btn_XacNhanOnClick();
			Sfs2X.Entities.Data.ISFSObject bet = Server.LastRequest("MINI_TAI_XIU_DAT_CUOC").Params;
			Assert.Equal((5000.0, 1), (bet.GetDouble("mucCuoc"), bet.GetInt("kieuCuoc")));
			Push("MINI_TAI_XIU_DAT_CUOC", "kieuCuoc", 1, "totalBet", 5000.0);

			// Matching: betting closes, the larger side shows the matched amount, the bar returns to the middle; the unmatched part comes back.
			Push("MINI_TAI_XIU_CAN_CUA", "message", "", "timeRemain", 5f, "gameState", 2);
			Run(1f);
			Assert.Equal(("1,000", 0.5f, false), (tx.SoTienTatCaBetXiuTxt.text, tx.LoadBar_TaiXiu.fillAmount, tx.ListBtnCuoc[0].interactable));
			Push("MINI_TAI_XIU_TRA_TIEN_CAN_CUA", "kieuCuoc", 1, "totalBet", 1000.0);
			Assert.Equal("1,000", tx.SoTienUserBetTaiTxt.text);

			// 6 + 5 + 4 = 15: Tài. The dice roll, Tài blinks, the win rises, then the history takes the result.
			Push("MINI_TAI_XIU_KQ", "MiniTaiXiuDices", new[] { 6, 5, 4 }, "MiniTaiXiuHistory", new[] { 12, 5, 17, 15 }, "kieuCuoc", 1,
				"userCashAffect", 1960.0, "cash", 40.0, "userCash", 6960.0, "message", "");
			Assert.Equal(new[] { "Play(Dice6)", "Play(Dice5)", "Play(Dice4)" }, tx.ScoreAnimation.Select(a => a.Calls.Last()));
			Assert.False(tx.TimeDown.gameObject.activeSelf);
			Run(1.45f);
			Assert.Equal((new Color(1, 0, 0, 1), new Color(1, 1, 1, 1)), (tx.TaiLogoIma.color, tx.XiuLogoIma.color));
			Assert.Equal(("+1,960", true), (tx.coinReceived.text, tx.coinReceived.gameObject.activeSelf));
			Run(1f);
			Assert.Equal(("3", "1"), (tx.lichSuTaiTxt.text, tx.lichSuXiuTxt.text));

			tx.LoadTopUser();
			Assert.Equal(new[] { "12:30", "An", "25,000 Xu", "Tài" }, Texts(tx.lsXepHang.Single()));
			tx.GuideOnClick();
			tx.btn_ThongKeTaiXiu();
			Assert.True(tx.Guide.activeSelf && tx.ThongKeTaiXiu.activeSelf && tx.ThanhTich.activeSelf);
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
			tx.ListBtnCuoc[2].onClick.Invoke();
			Run();
			Assert.Equal("1,000", tx.SoTienUserBetTaiTxt.text);
			tx.Btn_HuyCUoc();
			Run();
			Assert.Equal(("0", "0", true), (tx.SoTienUserBetTaiTxt.text, tx.SoTienUserBetXiuTxt.text, tx.btnCuocXiu.interactable));

			// Re-opened while the round is matching: no betting.
			tx.Btn_Close(tx.gameObject);
			HUDCanvas.Instance.taiXiuOnClick();
			Run();
			TaiXiuState(2);
			Assert.False(tx.ListBtnCuoc[0].interactable || tx.btnCuocTai.interactable || tx.btnCuocXiu.interactable);
		}
	}
}
