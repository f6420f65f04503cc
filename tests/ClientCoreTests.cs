/*
 * Checks behaviour every scene shares: global server messages, cash-update animations on balance
 * labels, the return to Login when a request has no connection, the review gate and hidden news
 * kept in saved settings, and the HUD. Tests that need the game list log in through the base
 * class; the settings tests call GameUserData directly.
 */
using KW.UI.Prefaps;
using Scripts.Network;
using Syrevia;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>The connection holder, the saved settings and the HUD menu, as every scene uses them.</summary>
	public class ClientCoreTests : Client
	{
		/// <summary>The game list's Xu balance label, the one the server's cash updates animate by default.</summary>
		private static Text XuLabel => Find<Syrevia.Game.King7GamesController>().btnNapTienK.GetComponentInChildren<Text>(true);

		/// <summary>Logs in past the review gate, where the game list shows the balances.</summary>
		private void LoginShowingBalances()
		{
			// Five saved games in the TLMN zone are enough to pass the review gate, as the gate
			// test below shows.
			GameUserData.SetInt(Config.SFS_ZONE_TLMN, 5);
			LoginToGames();
		}

		[Fact]
		public void AGlobalMessageShowsItsNotice()
		{
			LoginToGames();
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "notice", "message", "Bảo trì lúc 2h"));
			Run();
			Assert.True(NotificationShowInstance.Instance.panel.activeSelf);
			Assert.Equal("Bảo trì lúc 2h", NotificationShowInstance.Instance.txtMessage.text);
		}

		[Fact]
		public void CashUpdatesAnimateTheXuLabelAndAQuickSecondOneStartsFromTheFirstsTarget()
		{
			LoginShowingBalances();
			// The login's UserCash of 5000.0, shown with a thousands separator.
			Assert.Equal("5,000", XuLabel.text);
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 200.0));
			Run(0.5f);
			Assert.NotEqual("5,000", XuLabel.text);
			// Pushed mid-animation, this update starts from the first one's target of 5,200, so
			// the label ends at 5,000 + 200 + 300 = 5,500.
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 300.0));
			Run(1.5f);
			Assert.Equal("5,500", XuLabel.text);
		}

		[Fact]
		public void ACashUpdateStoppingOneStillInItsDelayKeepsItsChange()
		{
			LoginShowingBalances();
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 200.0, "delay", 1f));
			Run(0.5f);
			// This arrives while the first update still waits out its one-second delay; the total
			// of 5,500 shows the stopped update's +200 is kept.
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 300.0));
			Run(2f);
			Assert.Equal("5,500", XuLabel.text);
		}

		[Fact]
		public void ACashUpdateForAnotherLabelSettlesTheLabelWhoseAnimationItStops()
		{
			LoginShowingBalances();
			Text siling = Host.AddSceneComponent<Text>(Host.CreateSceneObject("Siling", "TextUserCashS"));
			siling.text = "500";
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 100.0));
			Run(0.5f);
			// Sent to the other label through TAG, this update stops the Xu animation, which must
			// settle at 5,100, while the new label goes 500 + 20 = 520.
			Server.Push("GLOBAL_MESSAGE", Obj("globalMsgType", "updateCash", "userCashAffect", 20.0, "TAG", "TextUserCashS"));
			Run(1.5f);
			Assert.Equal(("5,100", "520"), (XuLabel.text, siling.text));
		}

		[Fact]
		public void ARequestWithoutAConnectionReturnsToLogin()
		{
			SceneManager.LoadScene("Syrevia Lobby");
			// No login has run, so there is no connection to send over.
			ConnectionManager.SendRequest("GET_USER_INFO", Obj());
			Run();
			Assert.Equal("Login", ActiveScene);
		}

		[Fact]
		public void ReviewGatedFeaturesOpenAfterEnoughGamesInOneZoneOrInAll()
		{
			GameUserData.SetAppInReviewStatus(true);
			// In review, 4 games in one zone are not enough but 5 are; 4 + 3 + 3 across three
			// zones are enough too.
			GameUserData.SetInt(Config.SFS_ZONE_TLMN, 4);
			Assert.False(GameUserData.IsAppReviewFinished());
			GameUserData.SetInt(Config.SFS_ZONE_TLMN, 5);
			Assert.True(GameUserData.IsAppReviewFinished());
			GameUserData.SetInt(Config.SFS_ZONE_TLMN, 4);
			GameUserData.SetInt(Config.SFS_ZONE_CHAN, 3);
			GameUserData.SetInt(Config.SFS_ZONE_CO_UP, 3);
			Assert.True(GameUserData.IsAppReviewFinished());
			GameUserData.SetAppInReviewStatus(false);
			Assert.False(GameUserData.IsAppReviewFinished());
		}

		[Fact]
		public void AHiddenNewsItemHidesOnlyItsOwnId()
		{
			GameUserData.SetHideThongBao(12);
			Assert.True(GameUserData.IsHideNew(12));
			Assert.False(GameUserData.IsHideNew(1));
		}

		[Fact]
		public void TheHudShowsOnlyWithMiniGamesOnAndHides()
		{
			SceneManager.LoadScene("Login");
			Run();
			// With no saved games the HUD is not created; 5 TLMN games let Show create it active.
			HUDCanvas.Show();
			Assert.Null(GameObject.Find("HUDCanvas"));
			GameUserData.SetInt(Config.SFS_ZONE_TLMN, 5);
			HUDCanvas.Show();
			GameObject canvas = GameObject.Find("HUDCanvas");
			Assert.True(canvas.activeSelf);
			HUDCanvas.Hide();
			Assert.False(canvas.activeSelf);
		}
	}
}
