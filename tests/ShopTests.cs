/*
 * Drives the top-up, rewards-exchange, free-cash and quick-SMS flows end to end through their
 * controllers, with each server call answered by replies registered in the constructor or in the
 * test itself. The constructor seeds the games-played count, answers the config, rate, gift-list
 * and trade-token requests, and stocks the RewardsShop with two cards and one product. ConfigReply
 * and Rates build those answers as parallel arrays whose positions the assertions rely on. Each
 * test logs in, opens a dialog from the game list, and calls Run so replies and coroutines settle
 * before it checks widgets and recorded requests.
 */
using System.Linq;
using Facebook.Unity;
using KW.UI.Prefaps;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Syrevia;
using Syrevia.Game;
using Syrevia.QuaySo;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using WebShop.StandIn;
using Xunit;

namespace Tests
{
	/// <summary>The top-up, rewards and free-cash dialogs, opened from the game list as a player does.</summary>
	public class ShopTests : Client, System.IDisposable
	{
		/// <summary>
		/// Web shop the rewards dialog trades against; its BaseUrl and path constants feed the
		/// DOI_THUONG config, and its Trades list lets a test read what a trade sent.
		/// </summary>
		private readonly RewardsShop shop = new RewardsShop();

		public ShopTests()
		{
			// The store manager is reached through a static Instance, so it is reset here, before
			// any test adds catalog items or marks payments.
			IAPButton.IAPButtonStoreManager.Reset();
			// A player past the review gate: enough games played for the gated features to show.
			PlayerPrefs.SetInt(Config.SFS_ZONE_TLMN, 5);
			// Each config request gets ConfigReply for the group it names, so a test that replaces
			// this reply changes every group at once.
			Server.Respond("GET_CONFIG", req => ConfigReply(req.GetUtfString("configGroupKey")));
			// Every rate request gets the same three rows from Rates, whatever tyGiaType it asks
			// for; only the echoed type differs.
			Server.Respond("GET_TY_GIA_QUY_DOI", req => Rates(req.GetUtfString("tyGiaType")));
			Server.Respond("RECEIVE_GIFT_LIST", req => Obj("status", true, "giftList", Gifts()));
			// Echoes actionType and id, turning a missing id into an empty string, and hands out a
			// fresh shop token as the message; the rewards test checks this request precedes the
			// recorded trade.
			Server.Respond("GET_TRADE_CARD_TOKEN", req => Obj("status", true, "actionType", req.GetUtfString("actionType"), "id", req.GetUtfString("id") ?? "", "message", shop.IssueToken()));
			// Arguments are card code, network tab, face value and price in Xu: MB10 is a 10,000
			// VND card sold for 11,000, the price that the confirmation and the minimum-balance
			// check both use.
			shop.AddCard("MB10", "MB", 10000, 11000);
			shop.AddCard("VT20", "VT", 20000, 22000);
			// The product image path points at the shop, so the product row loads from the same
			// server as the lists.
			shop.AddProduct("P1", "Tai nghe", 30000, shop.BaseUrl + "none.png");
		}

		/// <summary>
		/// Declared with new, but the class itself lists IDisposable, so the interface call xUnit
		/// makes maps to this method. The shop is stopped before the base client tears down.
		/// </summary>
		public new void Dispose()
		{
			shop.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Expression-bodied, so each access calls Find again; this matters after the in-app test
		/// reloads the game-list scene and the earlier instances are gone.
		/// </summary>
		private static King7GamesController Games => Find<King7GamesController>();
		private static King7NapTien NapTien => Find<King7NapTien>();
		private static King7DoiThuong DoiThuong => Games.king7DoiThuong;
		private static King7FreeCash FreeCash => Games.king7FreeCash;

		/// <summary>
		/// Lists each known group as alternating key and value entries, then splits them by index
		/// parity into the two parallel arrays the client reads. For MONEY_CHARGE the keys become
		/// CARD_ACTIVE and INAPP_ACTIVE, with their maintenance texts at the same positions. Any
		/// other group, including the empty string, gets status true with both arrays empty, which
		/// leaves that group's settings unset.
		/// </summary>
		private SFSObject ConfigReply(string group)
		{
			// SMS_MO filled with a row's MO code, then two trailing values, gives the body the SMS
			// theory expects for network 1 and row 0; SMS_NUMBER becomes the recipient.
			string[] pairs = group == "MONEY_CHARGE" ? new[] { "CARD_ACTIVE", "Nạp thẻ đang bảo trì", "INAPP_ACTIVE", "Tín dụng đang bảo trì" }
				: group == "SMS_FORMAT" ? new[] { "SMS_MO", "MW {0} NAP {1} {2}", "SMS_VT", "VT {0} {1}", "SMS_VI", "VN {0} {1}", "SMS_NUMBER", "9029" }
				: group == "DOI_THUONG" ? new[] { "BASE_URL", shop.BaseUrl, "CARD_LIST_URL", RewardsShop.CardListPath, "PRODUCT_LIST_URL", RewardsShop.ProductListPath,
					"TRADE_CARD_URL", RewardsShop.TradeCardPath, "TRADE_PRODUCT_URL", RewardsShop.TradeProductPath, "TRADE_LIST_URL", RewardsShop.TradeListPath, "MIN_CASH", "10000" }
				: group == "FREE_CASH" ? new[] { "FB_INVITE", "5000", "FB_SHARE", "2000", "DAILY", "1000", "DAILY_7DAYS", "7000" }
				: new string[0];
			SFSObject o = Obj("status", true, "configGroupKey", group);
			o.PutUtfStringArray("arrConfigKey", pairs.Where((_, i) => i % 2 == 0).ToArray());
			o.PutUtfStringArray("arrConfigValue", pairs.Where((_, i) => i % 2 == 1).ToArray());
			return o;
		}

		/// <summary>
		/// Three rate rows, one per index across every array. Rows 0 and 1 are VND rates of 10,000
		/// and 20,000. Row 2 is a 50,000 Xu item charged at 1.99 USD, and it is the one row with an
		/// Aipay code.
		/// </summary>
		private static SFSObject Rates(string type)
		{
			SFSObject o = Obj("status", true, "tyGiaType", type);
			o.PutDoubleArray("arrTyGia", new[] { 10000.0, 20000, 50000 });
			o.PutDoubleArray("arrMenhGiaThe", new[] { 10000.0, 20000, 1.99 });
			o.PutUtfStringArray("arrDonViTien", new[] { "VND", "VND", "USD" });
			// The card tab filters on this array, so the MB tab keeps rows 0 and 2 and shows two
			// entries, while VT keeps only row 1.
			o.PutUtfStringArray("arrLoaiThe", new[] { "MB", "VT", "MB" });
			o.PutUtfStringArray("arrDonViTienGame", new[] { "KMK", "KMK", "KMK" });
			o.PutUtfStringArray("arrMaCodeVT", new[] { "VT10", "VT20", "VT50" });
			o.PutUtfStringArray("arrMaCodeVI", new[] { "VI10", "VI20", "VI50" });
			o.PutUtfStringArray("arrMaCodeMO", new[] { "MO10", "MO20", "MO50" });
			o.PutUtfStringArray("arrItemAipay", new[] { "", "", "AIPAY50" });
			// In-app button 2 maps to xu.50k at index 2, and its purchase report quotes 50,000 and
			// 1.99 USD from the same index.
			o.PutUtfStringArray("arrItemId", new[] { "xu.10k", "xu.20k", "xu.50k" });
			return o;
		}

		/// <summary>
		/// Two gifts with different codes, so that after one is redeemed the other remaining shows
		/// that only the redeemed entry was dropped.
		/// </summary>
		private static SFSArray Gifts()
		{
			SFSArray list = new SFSArray();
			list.AddSFSObject(Obj("giftCode", "TET2025", "title", "Lì xì Tết", "expiredDate", "01/02/2025", "currencyCode", "KMK", "cash", 5000.0));
			list.AddSFSObject(Obj("giftCode", "VIP", "title", "Quà VIP", "expiredDate", "01/03/2025", "currencyCode", "KMS", "cash", 100.0));
			return list;
		}

		private static Transform Row(Transform list, int i)
		{
			return list.GetChild(i);
		}

		/// <summary>
		/// Accepts whatever question the modal panel shows, then runs so that the request it
		/// triggers is answered.
		/// </summary>
		private static void Confirm()
		{
			Find<ModalPanel>().okButton.onClick.Invoke();
			Run();
		}

		/// <summary>
		/// Logs in, opens the top-up dialog from the game list with argument 1, and runs until its
		/// config and rate requests are answered.
		/// </summary>
		private void OpenTopUp()
		{
			LoginToGames();
			Games.btnNapTien_Click(1);
			Run();
		}

		[Fact]
		public void TopUpOpensWithTheRatesOfEachTab()
		{
			OpenTopUp();
			Assert.Equal("NẠP XU", NapTien.txtTitle.text);
			Assert.True(NapTien.PanelSmsHolder.activeSelf);
			// Of all GET_CONFIG requests, only the two top-up groups are kept, and they must have
			// been asked in this order.
			Assert.Equal(new[] { "MONEY_CHARGE", "SMS_FORMAT" }, Server.RequestsOf("GET_CONFIG").Select(r => r.Params.GetUtfString("configGroupKey")).Where(g => g == "MONEY_CHARGE" || g == "SMS_FORMAT"));
			ISFSObject rates = Server.LastRequest("GET_TY_GIA_QUY_DOI").Params;
			Assert.Equal(("SMS", "KMK", "123WIN"), (rates.GetUtfString("tyGiaType"), rates.GetUtfString("currencyCode"), rates.GetUtfString("PartnerId")));
			Assert.Equal(3, NapTien.RecSmsContent.childCount);
			NapTienEntity sms = Row(NapTien.RecSmsContent, 1).GetComponent<NapTienEntity>();
			// Row 1 is Rates index 1: the rate 20,000 shown as Xu and the face value 20,000 VND.
			Assert.Equal(("20,000 Xu", "20,000 VND"), (sms.txtTienGame.text, sms.txtTienThuc.text));

			NapTien.BtnTab_OnClick(2);
			Run();
			Assert.Equal("PP-CARD", Server.LastRequest("GET_TY_GIA_QUY_DOI").Params.GetUtfString("tyGiaType"));
			Assert.True(NapTien.PanelCardHolder.activeSelf);
			// The MB tab is chosen first: its two rates, not the VT one.
			Assert.Equal(2, NapTien.RecCardContent.childCount);
			// Row 1 of the MB tab is Rates index 2, the second MB entry, so its game amount is
			// 50,000.
			Assert.Equal("50,000 Xu", Row(NapTien.RecCardContent, 1).GetComponent<NapTienEntity>().txtTienGame.text);
		}

		[Fact]
		public void TopUpTabWhoseChannelIsOffShowsItsMessage()
		{
			OpenTopUp();
			// Switched off after the dialog has opened, so the tab choice itself reads the switch;
			// the text shown is the CARD_ACTIVE value from the MONEY_CHARGE config.
			GameUserData.SetActiveNapTienCard(false);
			NapTien.BtnTab_OnClick(2);
			Run();
			Assert.False(NapTien.PanelCardHolder.activeSelf);
			Assert.True(NapTien.PanelNoItem.activeSelf);
			Assert.Equal("Nạp thẻ đang bảo trì", NapTien.txtMessNoItem.text);
		}

		[Fact]
		public void NewPlayerSeesOnlyInAppTopUp()
		{
			// Without the games-played count, the type buttons stay hidden and the dialog opens
			// straight on the in-app rates.
			PlayerPrefs.DeleteKey(Config.SFS_ZONE_TLMN);
			OpenTopUp();
			Assert.False(NapTien.PanelButtonInAppTypeHolder.activeSelf);
			Assert.True(NapTien.PanelInAppHolder.activeSelf);
			Assert.Equal("IN-APP-PURCHASE", Server.LastRequest("GET_TY_GIA_QUY_DOI").Params.GetUtfString("tyGiaType"));
		}

		[Theory]
		[InlineData(1, 0, "sms:9029?body=MW MO10 NAP 42 KMK")]
		[InlineData(3, 2, "sms:9029?body=AIPAY50 42")]
		public void SmsTopUpComposesTheMessageOfTheChosenNetwork(int network, int row, string url)
		{
			OpenTopUp();
			NapTien.BtnSmsSetNetwork(network);
			Row(NapTien.RecSmsContent, row).GetComponent<NapTienEntity>().button.onClick.Invoke();
			// Network 1 with row 0 fills SMS_MO with that row's MO code, sent to SMS_NUMBER.
			// Network 3 with row 2 sends the row's Aipay item followed by one value instead.
			Assert.Equal(url, Host.OpenedUrls.Last());
		}

		[Fact]
		public void ScratchCardTopUpChecksInputThenSendsTheCard()
		{
			Server.Respond("NAP_TIEN_THE_CAO", req => Obj("status", true, "message", "Nạp thành công 10,000 Xu"));
			OpenTopUp();
			NapTien.BtnTab_OnClick(2);
			Run();
			Row(NapTien.RecCardContent, 0).GetComponent<NapTienEntity>().button.onClick.Invoke();
			Assert.True(NapTien.PanelNapTheHolder.activeSelf);
			// Validation stops at the first empty field, code before serial, and nothing is sent
			// until both are filled.
			NapTien.BtnSubmitNapThe_Click();
			Assert.Equal("Bạn chưa nhập mã thẻ", Modal);
			NapTien.txtCode.text = "123456789";
			NapTien.BtnSubmitNapThe_Click();
			Assert.Equal("Bạn chưa nhập serial của thẻ", Modal);
			NapTien.txtSerial.text = "SER1";
			NapTien.BtnSubmitNapThe_Click();
			Run();
			ISFSObject card = Server.LastRequest("NAP_TIEN_THE_CAO").Params;
			// The request carries the typed code and serial, the MB network of the chosen row, and
			// currency KMK.
			Assert.Equal(("123456789", "SER1", "MB", "KMK"), (card.GetUtfString("maTheCao"), card.GetUtfString("serialTheCao"), card.GetUtfString("nhaMang"), card.GetUtfString("currencyCode")));
			Assert.Equal("Nạp thành công 10,000 Xu", Modal);
			// On success the form closes and the code field is emptied for the next card.
			Assert.False(NapTien.PanelNapTheHolder.activeSelf);
			Assert.Equal("", NapTien.txtCode.text);
		}

		[Fact]
		public void RefusedScratchCardShowsTheServerMessage()
		{
			Server.Respond("NAP_TIEN_THE_CAO", req => Obj("status", false, "message", "Thẻ đã được sử dụng"));
			OpenTopUp();
			// Opens the card form directly without choosing a tab; the server's refusal text is
			// shown as is, and the form still closes.
			NapTien.ShowNapTheHolder();
			NapTien.txtCode.text = "1";
			NapTien.txtSerial.text = "2";
			NapTien.BtnSubmitNapThe_Click();
			Run();
			Assert.Equal("Thẻ đã được sử dụng", Modal);
			Assert.False(NapTien.PanelNapTheHolder.activeSelf);
		}

		[Fact]
		public void InAppPurchaseFailsUnpaidAndIsReportedOncePaid()
		{
			Server.Respond("NAP_INAPP_PURCHASE", req => Obj("status", true, "message", "Bạn đã nhận 50,000 Xu"));
			// The product is known to the store but not yet paid, so the first press must fail
			// without reporting anything to the server.
			IAPButton.IAPButtonStoreManager.Instance.Catalog.Add("xu.50k");
			OpenTopUp();
			NapTien.BtnTab_OnClick(3);
			Run();
			// Back on the game list later (from a table): the new dialog binds its own buttons.
			UnityEngine.SceneManagement.SceneManager.LoadScene("Syrevia Games");
			Run();
			// No Run before the tab switch: the new dialog is found afresh and switched to tab 3
			// before its replies are processed.
			Games.btnNapTien_Click(1);
			NapTien.BtnTab_OnClick(3);
			Run();
			IAPButton button = NapTien.btnPurchases[2].GetComponent<IAPButton>();
			Assert.Equal(("xu.50k", "50,000 xu"), (button.productId, button.titleText.text));
			button.GetComponent<Button>().onClick.Invoke();
			Run();
			Assert.Equal("PaymentDeclined", NotificationShowInstance.Instance.txtMessage.text);
			Assert.Empty(Server.RequestsOf("NAP_INAPP_PURCHASE"));

			// Once the product is marked paid, the same button succeeds. The report pairs the game
			// amount 50,000 with the 1.99 USD charge from Rates index 2 and carries a receipt
			// naming the product.
			IAPButton.IAPButtonStoreManager.Instance.Pay("xu.50k");
			button.GetComponent<Button>().onClick.Invoke();
			Run();
			ISFSObject report = Server.LastRequest("NAP_INAPP_PURCHASE").Params;
			Assert.Equal(("xu.50k", 50000.0, 1.99, "USD"), (report.GetUtfString("itemId"), report.GetDouble("inappAmt"), report.GetDouble("inappAmtCharge"), report.GetUtfString("inappChargeCC")));
			Assert.Contains("xu.50k", report.GetUtfString("receipt"));
			Assert.Equal("Bạn đã nhận 50,000 Xu", Modal);
		}

		/// <summary>
		/// Sets the player's UserCash variable before opening, because the trade checks compare
		/// prices with that balance.
		/// </summary>
		private void OpenRewards(double cash)
		{
			LoginToGames();
			Server.SetUserVariables(Server.Current, new SFSUserVariable("UserCash", cash));
			Games.btnDoiThuong_Click();
			Run();
		}

		[Fact]
		public void RewardsTradeACardAndAGiftThenListTheTrades()
		{
			OpenRewards(100000);
			Assert.True(DoiThuong.cntDoiThe.activeSelf);
			Transform cards = DoiThuong.cntDoiThe_CardListHolder.transform;
			Assert.Equal(2, cards.childCount);
			// The MB tab shows only MB cards.
			Assert.Equal(new[] { true, false }, Enumerable.Range(0, 2).Select(i => cards.GetChild(i).gameObject.activeSelf));
			DoiThuong.OnDoiTheChangeTab("VT");
			Assert.Equal(new[] { false, true }, Enumerable.Range(0, 2).Select(i => cards.GetChild(i).gameObject.activeSelf));
			DoiThuong.OnDoiTheChangeTab("MB");

			// Card 0 is MB10, so its confirmation quotes the 11,000 Xu price and the 10,000 VND
			// face value before any request is made.
			cards.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Assert.Equal("Bạn có chắc chắn muốn dùng 11,000 Xu để đổi thẻ Mobifone mệnh giá 10,000 VND không?", Modal);
			Confirm();
			Assert.Equal("Trade", Server.LastRequest("GET_TRADE_CARD_TOKEN").Params.GetUtfString("actionType"));
			// The shop recorded one trade, for the confirmed card code, charged in KMK.
			Assert.Equal(("MB10", "42", "KMK"), (shop.Trades[0].CommodityCode, shop.Trades[0].UserId, (string)shop.Trades[0].Body["paidCCY"]));
			Assert.True(DoiThuong.goMobileCardPanel.activeSelf);
			// Serial and code come from the shop's trade reply; each copy button puts its value on
			// the system clipboard.
			Assert.Equal(("10,000 VND", "Serial: S900000"), (DoiThuong.txtMC_Cash.text, DoiThuong.txtMC_Serial.text));
			DoiThuong.copySerial();
			Assert.Equal("S900000", GUIUtility.systemCopyBuffer);
			DoiThuong.copyCode();
			Assert.Equal("C100000", GUIUtility.systemCopyBuffer);
			DoiThuong.MobileCard_Close();
			Run();
			Assert.False(DoiThuong.goMobileCardPanel.activeSelf);

			// Tab 1 lists the single product; its confirmed trade shows the product name and a
			// code instead of the card panel.
			DoiThuong.OnTabChange(1);
			DoiThuong.cntDoiQua_ProductListHolder.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Confirm();
			Assert.Equal(("Tai nghe", "Mã đổi: C100001"), (DoiThuong.txtPName.text, DoiThuong.txtPCode.text));

			DoiThuong.OnTabChange(2);
			Run();
			Transform history = DoiThuong.cntLichSu_TradeListHolder.transform;
			// Switching to tab 2 fetches the trade list; among its first three rows, only the card
			// trade carries a serial.
			Assert.Equal(6, history.childCount);
			Assert.Equal(new[] { "S900000", "", "" }, Enumerable.Range(0, 3).Select(i => history.GetChild(i).GetComponent<MobileCardListEntity>().txtSerial.text));
			DoiThuong.Close();
			Run();
			Assert.False(DoiThuong.goMainPanel.activeSelf);
		}

		[Fact]
		public void RewardsOpenedBeforeTheirSettingsFetchTheListsOnTheNextOpening()
		{
			// Every GET_CONFIG now gets an empty answer, so the rewards dialog opens with no shop
			// address and shows no cards.
			Server.Respond("GET_CONFIG", req => ConfigReply(""));
			OpenRewards(100000);
			Assert.Equal(0, DoiThuong.cntDoiThe_CardListHolder.transform.childCount);
			// The settings arrive later by a push; closing and opening again fetches the two shop
			// cards.
			Server.Push("GET_CONFIG", ConfigReply("DOI_THUONG"));
			DoiThuong.Close();
			Run();
			Games.btnDoiThuong_Click();
			Run();
			Assert.Equal(2, DoiThuong.cntDoiThe_CardListHolder.transform.childCount);
		}

		[Fact]
		public void RewardsTradesTheShopCannotBeReachedForSayTheyFailed()
		{
			OpenRewards(100000);
			// Stops the shop after the lists have loaded, so both the card trade and the product
			// trade fail at the shop call and show the same error.
			shop.Dispose();
			DoiThuong.cntDoiThe_CardListHolder.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Confirm();
			Assert.Equal("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!", Modal);
			// Closed so that the next assertion reads the product trade's error rather than the
			// card's.
			ModalPanel.Instance().ClosePanel();
			DoiThuong.OnTabChange(1);
			DoiThuong.cntDoiQua_ProductListHolder.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Confirm();
			Assert.Equal("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!", Modal);
			// A failed trade must leave no waiting indicator behind.
			Assert.Null(GameObject.Find("Waiting"));
		}

		[Fact]
		public void RewardsNeedThePriceAndTheMinimumBalance()
		{
			// With MIN_CASH at 10,000, the 11,000 card needs 11,000 + 10,000 = 21,000 Xu. A
			// balance of 20,000 falls short, so the dialog refuses before asking for a token.
			OpenRewards(20000);
			DoiThuong.cntDoiThe_CardListHolder.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Assert.Equal("Bạn phải có tối thiểu 21,000 Xu để đổi thẻ này!!!", Modal);
			Assert.Empty(Server.RequestsOf("GET_TRADE_CARD_TOKEN"));
		}

		[Fact]
		public void FreeCashShowsBonusesAndRedeemsAGiftCode()
		{
			Server.Respond("RECEIVE_GIFT_CODE", req => Obj("status", true, "message", "Bạn nhận được 5,000 Xu", "giftCode", req.GetUtfString("giftCode")));
			LoginToGames();
			// Filled from the FREE_CASH config at login: FB_INVITE 5000 and DAILY_7DAYS 7000 get
			// thousands separators, while the three-day label has no key and keeps only its unit.
			Assert.Equal(("5,000", "7,000 Xu", " Xu"), (FreeCash.txtCashFBInvite.text, FreeCash.txtLoginDaily7day.text, FreeCash.txtLoginDaily3day.text));
			Games.btnFreeSiling_Click();
			Run();
			Assert.True(FreeCash.giftCodePanel.activeSelf);
			Assert.Equal("Hết hạn: 01/02/2025", FreeCash.giftCodeContentList.Find("TET2025").GetComponent<GiftEntity>().txtExpiredDate.text);

			// The spaces around the code are trimmed before it is sent.
			FreeCash.txtGiftCode.text = " TET2025 ";
			FreeCash.btnGiftCodeInput_Click();
			Run();
			Assert.Equal("TET2025", Server.LastRequest("RECEIVE_GIFT_CODE").Params.GetUtfString("giftCode"));
			Assert.Equal("Bạn nhận được 5,000 Xu", Modal);
			Assert.Equal(new[] { "VIP" }, FreeCash.giftCodeContentList.Cast<Transform>().Select(t => t.name));
			Assert.False(FreeCash.giftCodePanel.activeSelf);

			// An empty code only closes the panel.
			Games.btnFreeSiling_Click();
			Host.MousePosition = new Vector3(-1, -1, 0);
			FreeCash.btnGiftCodeInput_Click();
			Run();
			Assert.False(FreeCash.giftCodePanel.activeSelf);
			// Still one request in total, the first redemption, so the empty code sent nothing.
			Assert.Single(Server.RequestsOf("RECEIVE_GIFT_CODE"));

			// A refused code shows the server's message.
			Server.Respond("RECEIVE_GIFT_CODE", req => Obj("status", false, "message", "Mã quà tặng đã hết hạn"));
			Games.btnFreeSiling_Click();
			FreeCash.txtGiftCode.text = "OLD";
			FreeCash.btnGiftCodeInput_Click();
			Run();
			Assert.Equal("Mã quà tặng đã hết hạn", Modal);
		}

		[Fact]
		public void FacebookInviteAndShareClaimTheirPromotions()
		{
			// Three invitable friends in the Facebook test account; all three are listed once the
			// invite dialog has run.
			FB.TestAccount.InvitableFriends.Add(new TestFriend { Id = "f1", Name = "An", PictureUrl = shop.BaseUrl + "f1.png" });
			FB.TestAccount.InvitableFriends.Add(new TestFriend { Id = "f2", Name = "Bình", PictureUrl = shop.BaseUrl + "f2.png" });
			FB.TestAccount.InvitableFriends.Add(new TestFriend { Id = "f3", Name = "Chi", PictureUrl = shop.BaseUrl + "f3.png" });
			LoginToGames();
			FreeCash.BtnFBInvite_Click();
			Run();
			Assert.Equal(3, FreeCash.fbFriendsListPanel.childCount);
			// Every friend starts selected; a click leaves one out.
			FreeCash.fbFriendsListPanel.GetChild(1).GetComponent<Button>().onClick.Invoke();
			FreeCash.FBSendRequest();
			Run();
			// The request goes only to the two friends still selected, and the promotion claims a
			// count of two, one per invited friend.
			Assert.Equal(new[] { "f1", "f3" }, FB.TestAccount.AppRequests.Single().To);
			ISFSObject invite = Server.LastRequest("GET_PROMOTION").Params;
			Assert.Equal((PromotionCode.FB_INVITE, 2), (invite.GetUtfString("promotionCode"), invite.GetInt("promotionCount")));

			FreeCash.BtnFBShare_Click();
			// Sharing claims FB_SHARE at once, and the posted description names the logged-in
			// display name.
			Assert.Equal(PromotionCode.FB_SHARE, Server.LastRequest("GET_PROMOTION").Params.GetUtfString("promotionCode"));
			Assert.Equal("Player One mời bạn chơi game Syrevia!", FB.TestAccount.Shares.Single().Description);

			FreeCash.BtnRateApp_Click();
			// Rating opens the Android store address from GameConfig; the share-link button copies
			// the link GameUserData holds.
			Assert.Equal(GameConfig.ANDROID_URL, Host.OpenedUrls.Last());
			FreeCash.BtnChiaSeLink_Click();
			Assert.Equal(GameUserData.GetFBShareLink(), GUIUtility.systemCopyBuffer);
		}

		[Fact]
		public void DisabledFreeCashFeaturesSayTheyComeLater()
		{
			LoginToGames();
			GameUserData.SetFBInviteEnable(false);
			GameUserData.SetFBShareEnable(false);
			foreach (System.Action click in new System.Action[] { FreeCash.BtnFBInvite_Click, FreeCash.BtnFBShare_Click })
			{
				// Closed first so that each assertion reads its own click's message, since both
				// clicks give the same text.
				ModalPanel.Instance().ClosePanel();
				click();
				Assert.Equal("Chức năng này sẽ phát hành trong phiên bản sau!", Modal);
			}
			// Nothing was posted while sharing was switched off.
			Assert.Empty(FB.TestAccount.Shares);
		}

		[Fact]
		public void DailyLoginPopupMarksTheDayReached()
		{
			// Logs in with loginDailyCount 30, the last day: only the 30-day button is active and
			// uses the active sprite, and the scroll sits at its horizontal end.
			LoginToGames("player1", "loginDailyCount", 30);
			Run();
			Assert.True(FreeCash.LoginDailyPanel.activeSelf);
			Assert.Equal((false, true), (FreeCash.btnLoginDaily1day.interactable, FreeCash.btnLoginDaily30day.interactable));
			Assert.Equal("ppup-bnus-active", FreeCash.btnLoginDaily30day.image.sprite.name);
			Assert.Equal(new Vector2(1, 0), FreeCash.scrollLoginDaily.normalizedPosition);
			// After the popup, no login bonus is left pending.
			Assert.False(GameUserData.HasBonusLogin());
		}

		[Theory]
		[InlineData(null, true, "", "Có lỗi trong quá trình soạn tin")]
		[InlineData("KMK", false, "", "Chức năng nạp Xu tạm thời ngừng hoạt động. Liên lạc với admin để được hỗ trợ.")]
		[InlineData("KMS", true, "Tạm ngừng", "Chức năng nạp SILING tạm thời ngừng hoạt động.\r\nHãy nạp Xu để chơi tiếp.")]
		[InlineData("KMK", true, "Tạm ngừng", "sms:9029?body=MW 10000 TP6 NAP 42%2FKMK")]
		// The device's carrier picks its own message.
		[InlineData("KMK", true, "Tạm ngừng", "sms:9029?body=MW TP6 NAP10 42%2FKMK", "VinaPhone")]
		public void QuickSmsChecksTheRoomAndTheSwitches(string currency, bool quickSms, string silingOff, string expected, string carrier = "")
		{
			// The carrier is set before login because the composed body depends on it, as the last
			// case shows.
			Host.Carrier = carrier;
			LoginToGames();
			GameUserData.SetQuickSmsActive(quickSms);
			GameUserData.SetActiveNapSiling(silingOff);
			// A null currency creates a room with no currencyCode variable, for which no message
			// can be composed; otherwise the room carries the given currency.
			Sfs2X.Entities.Room room = currency == null ? Server.CreateRoom("t1", "TLMN") : Server.CreateRoom("t1", "TLMN", 4, null, new SFSRoomVariable("currencyCode", currency));
			Server.JoinRoom(Server.Current, room);
			Run();
			QuickSMS.Show();
			// Each case ends in either a modal text or an opened link, so an empty modal falls
			// back to the last URL; the slash in the body appears percent-encoded.
			Assert.Equal(expected, string.IsNullOrEmpty(Modal) ? Host.OpenedUrls.LastOrDefault() : Modal);
		}

		[Fact]
		public void NewPlayerCannotUseQuickSms()
		{
			// Without the games-played count, quick SMS shows the upgrade notice and opens
			// nothing.
			PlayerPrefs.DeleteKey(Config.SFS_ZONE_TLMN);
			LoginToGames();
			Server.JoinRoom(Server.Current, Server.CreateRoom("t1", "TLMN", 4, null, new SFSRoomVariable("currencyCode", "KMK")));
			Run();
			QuickSMS.Show();
			Assert.Equal("Chức năng đang chờ nâng cấp!", Modal);
			Assert.Empty(Host.OpenedUrls);
		}
	}
}
