using System.Linq;
using Sfs2X.Entities.Data;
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
			Assert.Equal("Syrevia " + zone, ActiveScene);
		}

		protected ISFSObject Sent(string cmd)
		{
			return Server.LastRequest(cmd)?.Params;
		}

		/// <summary>The table's stake picker.</summary>
		protected abstract BetManager Picker { get; }

		/// <summary>The stakes the open picker offers (a frame runs first: the last offer's buttons go).</summary>
		protected string[] Stakes()
		{
			Run(0.02f);
			Assert.True(Picker.gameObject.activeSelf);
			return Picker._panelStakeList.transform.Cast<Transform>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();
		}

		/// <summary>Picks the stake at this position in the open picker.</summary>
		protected void Pick(int index)
		{
			Stakes();
			Picker._panelStakeList.transform.GetChild(index).GetComponent<Button>().onClick.Invoke();
		}

		/// <summary>Chat, capture, settings and top-up open what they should; back leaves for the lobby.</summary>
		protected void SideButtonsWork(System.Action chat, System.Action capture, System.Action settings, System.Action topUp, System.Action back, string shot)
		{
			chat();
			Assert.True(Find<ChatManager>()._panelContent.activeSelf);
			capture();
			Run(0.1f);
			Assert.Matches("^" + shot + @"_\d{14}\.png$", Assert.Single(Host.Screenshots));
			Assert.True(Find<CaptureScreen>().captureDialog.activeSelf);
			settings();
			Assert.True(Find<SettingDialog>().settingDialogObject.activeSelf);
			topUp();
			Assert.Equal("Chức năng đang chờ nâng cấp!", Modal);
			back();
			Run(1f);
			Assert.Empty(Server.Current.Rooms);
			Assert.Equal("Syrevia Lobby", ActiveScene);
		}
	}

	public class BaCayTests : BetTableClient
	{
		private static Syrevia.BaCay.GameManager Table => Find<Syrevia.BaCay.GameManager>();

		private static Syrevia.BaCay.ButtonManager Buttons => Find<Syrevia.BaCay.ButtonManager>();

		protected override BetManager Picker => Table.betPanel;

		[Fact]
		public void TheTurnsButtonsSendTheirRequests()
		{
			EnterTable("BaCay");
			Buttons.Ready_OnClick();
			Assert.True(Sent("PLAYER_READY").GetBool("isReady"));
			Assert.False(Table._btnReady.gameObject.activeSelf);
			Table._players[0].IsReady = true;
			Buttons.Ready_OnClick();
			Assert.False(Sent("PLAYER_READY").GetBool("isReady"));

			Buttons.VaoGa_OnClick();
			Assert.NotNull(Sent("PLAYER_VAO_GA"));
			Buttons.BocCai_OnClick();
			Assert.NotNull(Sent("PLAYER_BOC_CAI"));
			Assert.False(GameObject.FindGameObjectWithTag("Stilt").transform.GetChild(1).gameObject.activeSelf);

			// The stakes offered are those seat 0's cash covers; the pick goes out with its position.
			Table.gameCash = 100;
			Table._players[0].UserCash = 350;
			Buttons.DatCuoc_OnClick();
			Assert.Equal(new[] { "100", "200", "300" }, Stakes());
			Pick(1);
			Assert.Equal((1, 0), (Sent("PLAYER_DAT_CUOC").GetInt("betRateIndex"), Sent("PLAYER_DAT_CUOC").GetInt("noPlayer")));
			Assert.False(Table.betPanel.gameObject.activeSelf);

			foreach (System.Action action in new System.Action[] { Buttons.NguaBai_OnClick, Buttons.UpBo_OnClick })
			{
				Buttons.DatCuoc_OnClick();
				Table._btnNguaBai.gameObject.SetActive(true);
				Table._btnUpBo.gameObject.SetActive(true);
				action();
				Assert.False(Table._btnNguaBai.gameObject.activeSelf || Table._btnUpBo.gameObject.activeSelf || Table.betPanel.gameObject.activeSelf);
			}
			Assert.NotNull(Sent("PLAYER_NGUA_BAI"));
			Assert.NotNull(Sent("PLAYER_UP_BO"));
			Assert.Single(Server.RequestsOf("PLAYER_DAT_CUOC"));
		}

		[Fact]
		public void TheSideButtonsOpenChatCaptureSettingsTopUpAndLeave()
		{
			EnterTable("BaCay");
			SideButtonsWork(Buttons.Chat_OnClick, Buttons.Camera_OnClick, Buttons.Setting_OnClick, Buttons.NapTien_OnClick, Buttons.Back_OnClick, "BaCay");
		}

		[Fact]
		public void TheStakeTableShowsRowsAnimatesAmountsAndCloses()
		{
			EnterTable("BaCay");
			Syrevia.BaCay.BetInfo info = Table.BetInfoManager;
			Transform panel = info.PanelContent.transform.GetChild(0);
			Buttons.BetInfo_OnClick();
			Assert.True(info.PanelContent.activeSelf);
			Run(0.1f);
			Assert.InRange(panel.localScale.x, 0.1f, 0.9f);

			info.Set(1, "bob", "Bob", 1000, 500);
			Syrevia.BaCay.BetInfoItem bob = info.Rows[1];
			Assert.Equal(new[] { "Bob", "$1,000", "$500" }, new[] { bob.txtDisplayName.text, bob.txtCuocBien.text, bob.txtKeCua.text });
			info.SetBien("bob", 3000, 1000);
			info.SetKe("bob", 800, 500);
			info.SetBien("carol", 9000, 0);
			Run(1.1f);
			Assert.Equal(new[] { "3,000", "800" }, new[] { bob.txtCuocBien.text, bob.txtKeCua.text });
			Assert.Equal("", info.Rows[0].txtCuocBien.text);
			info.Clear();
			info.SetBien("bob", 5000, 3000);
			Run(1.1f);
			Assert.Equal(new[] { "", "", "" }, new[] { bob.txtDisplayName.text, bob.txtCuocBien.text, bob.txtKeCua.text });

			// Closed while it grows, the panel shrinks from its full size.
			Buttons.BetInfo_OnClick();
			Run(0.1f);
			info.Close_OnClick();
			Assert.Equal(Vector3.one, panel.localScale);
			Run(0.5f);
			Assert.False(info.PanelContent.activeSelf);
			Assert.Equal(Vector3.zero, panel.localScale);
		}

		/// <summary>A card on the Ba Cây table, its faces of the size the engine's default gives.</summary>
		private static Syrevia.BaCay.Card NewCard()
		{
			return Host.AddSceneComponent<Syrevia.BaCay.Card>(Host.CreateSceneObject("card"));
		}

		private static void Drag(Vector3 from, Vector3 to)
		{
			Host.MousePosition = from;
			Host.MouseButton = true;
			Run(0.02f);
			Host.MousePosition = to;
			Run(0.02f);
			Host.MouseButton = false;
			Run(0.02f);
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
				Assert.Equal("1pixel", (face ? small : picture).sprite.name);
			}
			card.cardNumber = -1;
			Assert.False(card.gameObject.activeSelf);
			card.cardNumber = 45;
			Assert.True(card.gameObject.activeSelf);

			card.Flip();
			Run(0.6f);
			Assert.True(card._isFlip);
			Assert.Equal((0f, 1f), (card.cardBack.localScale.x, card.cardFront.localScale.x));

			GameObject deck = GameObject.FindGameObjectWithTag("Stilt");
			deck.transform.position = new Vector3(300, 200);
			card.transform.position = new Vector3(10, 20);
			card.MoveCard();
			Assert.Equal((deck.transform.position, 0.2f), (card.transform.position, card.transform.localScale.x));
			Run(0.6f);
			Assert.Equal((new Vector3(10, 20), Vector3.one), (card.transform.position, card.transform.localScale));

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
			Run(0.02f);
			// A press beside the card drags nothing; a peek of less than half the card's width leaves it face down.
			Drag(new Vector3(80, 0), new Vector3(200, 0));
			Assert.Equal(Vector3.zero, card.cardBack.position);
			Drag(Vector3.zero, new Vector3(40, 30));
			Assert.False(card._isFlip);
			Assert.Equal(new Vector3(40, 30), card.cardBack.position);
			Drag(new Vector3(40, 30), new Vector3(60, 30));
			Assert.True(card._isFlip);
			Assert.Equal((Vector3.zero, 0f), (card.cardBack.position, card.cardBack.localScale.x));
		}
	}

	public class XocDiaTests : BetTableClient
	{
		private static Syrevia.XocDiaNew.GameManager Table => Find<Syrevia.XocDiaNew.GameManager>();

		private static Syrevia.XocDiaNew.ButtonManager Buttons => Find<Syrevia.XocDiaNew.ButtonManager>();

		protected override BetManager Picker => Table.betPanel;

		/// <summary>A table of stake 100 with stake levels 1, 2, 5, 10 and 50, in the given phase, player1's cash as given.</summary>
		private void EnterXocDia(Syrevia.XocDiaNew.GameState state, double cash = 1000, string banker = "")
		{
			EnterTable("XocDiaNew");
			Table.gameCash = 100;
			Table._userMucCuocList = new[] { 1, 2, 5, 10, 50 };
			Table._gameState = state;
			Table._players[0].UserCash = cash;
			Table._playerLamCaiName = banker;
		}

		[Fact]
		public void BetsGoOutWithTheSideAndTheChosenLevelOrTellWhyNot()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.DAT_CUOC);
			Buttons.MucCuoc_OnClick(2);
			Assert.Equal(new[] { false, false, true, false, false }, Table._btnMucCuoc.Select(b => b.GetComponent<Image>().enabled));
			Buttons.KieuCuoc_OnClick(1);
			Assert.Equal((1, 5), (Sent("PLAYER_DAT_CUOC").GetInt("kieuCuoc"), Sent("PLAYER_DAT_CUOC").GetInt("mucCuoc")));

			// With the system as banker only even and odd are taken; a level beyond the cash is refused.
			Buttons.KieuCuoc_OnClick(2);
			Assert.Equal("Hệ thống làm cái, chỉ được đặt cược chẵn lẻ!", Modal);
			Buttons.MucCuoc_OnClick(4);
			Buttons.KieuCuoc_OnClick(0);
			Assert.Equal("Bạn không đủ xu để đặt cược", Modal);
			Buttons.MucCuoc_OnClick(0);
			Table.userBetList.AddRange(Enumerable.Range(0, 10).Select(i => (ISFSObject)Obj("kieuCuoc", 0)));
			Buttons.KieuCuoc_OnClick(0);
			Assert.Equal("Tối đa được 10 lần đặt trong 1 ván", Modal);
			Table._gameState = Syrevia.XocDiaNew.GameState.CAI_LUA_CHON;
			Table.userBetList.Clear();
			Buttons.KieuCuoc_OnClick(0);
			Assert.Single(Server.RequestsOf("PLAYER_DAT_CUOC"));
		}

		[Fact]
		public void LastRoundsBetsAreRepeatedOrDoubledOnlyBeforeANewBet()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.DAT_CUOC);
			Buttons.DatLai_OnClick();
			Assert.False(Table.btnDatLai.gameObject.activeSelf || Table.btnDatX2.gameObject.activeSelf);
			Assert.Null(Sent("PLAYER_DAT_LAI_CUOC"));
			Table.lastUserBetList.Add(Obj("kieuCuoc", 1));
			Buttons.DatLai_OnClick();
			Buttons.DatGapDoi_OnClick();
			Assert.NotNull(Sent("PLAYER_DAT_LAI_CUOC"));
			Assert.NotNull(Sent("PLAYER_DAT_GAP_DOI"));
			Table.userBetList.Add(Obj("kieuCuoc", 0));
			Buttons.DatGapDoi_OnClick();
			Assert.Single(Server.RequestsOf("PLAYER_DAT_GAP_DOI"));
		}

		[Fact]
		public void APlayerBecomesBankerWithEnoughCashAndStepsDown()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.DAT_CUOC, cash: 5000);
			Table._minCashToHost = 10000;
			Buttons.LamCai_OnClick();
			Assert.Equal("Bạn cần tối thiểu 10,000 để làm cái!", Modal);
			Assert.False(Table.btnLamCai.interactable);
			Table._players[0].UserCash = 20000;
			Buttons.LamCai_OnClick();
			Assert.NotNull(Sent("PLAYER_LAM_CAI"));

			Buttons.HuyLamCai_OnClick();
			Assert.Null(Sent("PLAYER_HUY_LAM_CAI"));
			Table._playerLamCaiName = "player1";
			Buttons.HuyLamCai_OnClick();
			Assert.NotNull(Sent("PLAYER_HUY_LAM_CAI"));
			Assert.False(Table.btnHuyLamCai.interactable);
		}

		[Fact]
		public void TheBankerOpensBalancesSellsOrConcedesASide()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.CAI_LUA_CHON, banker: "player1");
			Button[] choices = { Table.btnBanChan, Table.btnBanLe, Table.btnThuaChan, Table.btnThuaLe, Table.btnMoBat, Table.btnCanCua };
			void Offer()
			{
				foreach (Button b in choices)
				{
					b.gameObject.SetActive(true);
				}
			}

			// Nothing on sale on the even side: the choices stay.
			Offer();
			Table.banLeCash = 600;
			Buttons.BanCua_OnClick(0);
			Assert.True(choices.All(b => b.gameObject.activeSelf));
			Buttons.BanCua_OnClick(1);
			Assert.True(choices.All(b => !b.gameObject.activeSelf));
			Assert.Equal(new[] { "100", "200", "500" }, Stakes());
			Pick(2);
			Assert.Equal((1, 5), (Sent("CAI_BAN_CUA").GetInt("cua"), Sent("CAI_BAN_CUA").GetInt("mucCuoc")));

			Table.thuaChanCash = 150;
			Offer();
			Buttons.ThuaCua_OnClick(0);
			Pick(0);
			Assert.Equal((0, 1), (Sent("CAI_THUA_CUA").GetInt("cua"), Sent("CAI_THUA_CUA").GetInt("mucCuoc")));

			Offer();
			Buttons.MoBat_OnClick();
			Assert.True(choices.All(b => !b.gameObject.activeSelf));
			Buttons.CanCua_OnClick();
			Assert.NotNull(Sent("CAI_MO_BAT"));
			Assert.NotNull(Sent("CAI_CAN_CUA"));
		}

		[Fact]
		public void PlayersBuyOrAddToASideOnlyWhileABankerOffersOne()
		{
			EnterXocDia(Syrevia.XocDiaNew.GameState.CAI_LUA_CHON, banker: "bob");
			Buttons.MoBat_OnClick();
			Buttons.MuaCua_OnClick(0);
			Buttons.ThemCua_OnClick(0);
			Assert.DoesNotContain(Server.Requests, r => r.Cmd == "CAI_MO_BAT" || r.Cmd == "PLAYER_MUA_CUA" || r.Cmd == "PLAYER_THEM_CUA");

			Table.banChanCash = 250;
			Buttons.MuaCua_OnClick(0);
			Assert.False(Table.btnMuaChan.gameObject.activeSelf || Table.btnThemLe.gameObject.activeSelf);
			Assert.Equal(new[] { "100", "200" }, Stakes());
			Pick(1);
			Assert.Equal((0, 2), (Sent("PLAYER_MUA_CUA").GetInt("cua"), Sent("PLAYER_MUA_CUA").GetInt("mucCuoc")));
			Table.thuaLeCash = 1000;
			Buttons.ThemCua_OnClick(1);
			Pick(3);
			Assert.Equal((1, 10), (Sent("PLAYER_THEM_CUA").GetInt("cua"), Sent("PLAYER_THEM_CUA").GetInt("mucCuoc")));
		}

		[Fact]
		public void TheSideButtonsOpenChatCaptureSettingsTopUpInviteAndLeave()
		{
			EnterTable("XocDiaNew");
			Buttons.Invite_OnClick();
			Assert.True(Find<InviteManager>().panelInvite.activeSelf);
			SideButtonsWork(Buttons.Chat_OnClick, Buttons.Camera_OnClick, Buttons.Setting_OnClick, Buttons.NapTien_OnClick, Buttons.Back_OnClick, "XocDia");
		}
	}
}
