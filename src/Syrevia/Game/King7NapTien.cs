/*
 * Runs a top-up dialog with SMS, card and in-app tabs, filled from a SmartFox server connection.
 * Show opens the dialog, requests the MONEY_CHARGE config and opens the first enabled tab.
 * BtnTab_OnClick sends GET_TY_GIA_QUY_DOI when that tab's cached list is empty. ResponseReceived
 * routes each extension response by its "cmd" value to a Bind or success method, which builds rows
 * from prefab buttons. Card submissions and in-app receipts go back as NAP_TIEN_THE_CAO and
 * NAP_INAPP_PURCHASE, while SMS rows build a message from config formats and hand it to QuickSMS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KW.UI.Prefaps;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// Show must run before any tab or submit handler, because it assigns modalPanel, which the
	/// response and submit paths call.
	/// </summary>
	public class King7NapTien : MonoBehaviour
	{
		public GameObject PanelHolder;

		public GameObject PanelContentHolder;

		public Button btnTabSms;

		public Button btnTabCard;

		public Button btnTabInApp;

		public GameObject PanelButtonInAppTypeHolder;

		public GameObject PanelSmsHolder;

		public GameObject PanelCardHolder;

		public GameObject PanelInAppHolder;

		public GameObject PanelNoItem;

		public Text txtMessNoItem;

		public Text txtTabInAppTitle;

		public RectTransform RecSmsContent;

		public RectTransform RecCardContent;

		public RectTransform RecInAppContent;

		public Button btnCardMB;

		public Button btnCardVT;

		public Button btnCardVN;

		public Button btnCardBIT;

		public Image imgSelectedCardMB;

		public Image imgSelectedCardVT;

		public Image imgSelectedCardVN;

		public Image imgSelectedCardBIT;

		public Button btnSmsMB;

		public Button btnSmsVT;

		public Button btnSmsVN;

		public Image imgSelectedSmsMB;

		public Image imgSelectedSmsVT;

		public Image imgSelectedSmsVN;

		/// <summary>
		/// Set only when Awake finds an initialized connection and stays null otherwise, which is
		/// why OnDestroy checks it before removing the listener.
		/// </summary>
		private SmartFox sfs;

		public List<SmsItem> lstSms;

		public List<TyGiaItem> lstCard;

		public List<TyGiaItem> lstInApp;

		public GameObject btnSmsEntity;

		public GameObject btnCardEntity;

		public GameObject btnInAppEntity;

		/// <summary>
		/// Card network filter, where 1 to 4 select MB, VT, VN and BIT rows. BindCard re-renders
		/// with it, so a reloaded list keeps the current choice.
		/// </summary>
		public int seletedCardType = 1;

		public string strFormat_SMS_MO;

		public string strFormat_SMS_VI;

		public string strFormat_SMS_VT;

		/// <summary>
		/// Destination number for SendSms, taken from the SMS_NUMBER config key.
		/// </summary>
		public string smsNumber;

		/// <summary>
		/// Composite format that SendSms fills with {0} network code, {1} user id and {2} currency.
		/// BtnSmsSetNetwork copies it from one of the three SMS_* formats.
		/// </summary>
		public string smsFormat;

		/// <summary>
		/// Assigned together with seletedCardType in GetCardItem. BtnSubmitNapThe_Click maps it to
		/// the nhaMang code sent to the server.
		/// </summary>
		public int selectedCardIndex = 1;

		public GameObject PanelNapTheHolder;

		public InputField txtSerial;

		public InputField txtCode;

		private ModalPanel modalPanel;

		public Text txtTitle;

		public bool isActiveCardCharge;

		public bool isActiveSmsCharge;

		public bool isActiveInAppButton;

		/// <summary>
		/// No-item texts for disabled channels, taken from the CARD_ACTIVE, SMS_ACTIVE and
		/// INAPP_ACTIVE config values. They stay null until that config arrives.
		/// </summary>
		private string noItemCardMess;

		private string noItemSmsMess;

		private string noItemInAppMess;

		/// <summary>
		/// Static and set to "MS" in Awake. It is sent as phoneOS in the in-app rate request and as
		/// inappProvider with each purchase.
		/// </summary>
		public static string phoneOS = string.Empty;

		/// <summary>
		/// Lets BindConfig refresh the no-item text only for the visible tab when config arrives
		/// after the tab switch.
		/// </summary>
		private int currentTabIdx;

		private static IStoreController m_StoreController;

		private static IExtensionProvider m_StoreExtensionProvider;

		public bool isCanvasOverlay;

		public GameObject[] btnPurchases;

		/// <summary>
		/// One pair of handlers shared by every purchase button; both stay null until the first
		/// BindInApp call builds them.
		/// </summary>
		private IAPButton.OnPurchaseCompletedEvent onCompleted;

		private IAPButton.OnPurchaseFailedEvent onFailed;

		/// <summary>
		/// Without an initialized connection it loads the Login scene and returns before
		/// registering the listener. The listener then receives every extension response on the
		/// shared connection, not only this dialog's.
		/// </summary>
		private void Awake()
		{
			if (ConnectionManager.IsInitialized)
			{
				sfs = ConnectionManager.Connection;
			}
			else
			{
				AutoFade.LoadLevel("Login");
				return;
			}
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
			isActiveCardCharge = false;
			isActiveSmsCharge = false;
			phoneOS = "MS";
		}

		/// <summary>
		/// Removes the same delegate that Awake added, so a destroyed dialog no longer handles
		/// responses.
		/// </summary>
		private void OnDestroy()
		{
			if (sfs != null)
			{
				Debug.Log("remove handler");
				sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
			}
		}

		private void Start()
		{
			// The in-app tab title depends on two GameUserData flags; any other combination gets
			// the second label.
			if (GameUserData.IsAppReviewFinished() && !GameUserData.IsActiveNapTienInApp())
			{
				txtTabInAppTitle.text = "Đại Lý";
			}
			else
			{
				txtTabInAppTitle.text = "Tín Dụng";
			}
		}

		/// <summary>
		/// Each response carries "cmd" and a "params" object with a "status" flag. A false status
		/// stops the waiting indicator for any command and returns before the switch, so no Bind
		/// method runs on failure. Only in-app and card failures show the server message, and an
		/// empty message shows nothing.
		/// </summary>
		private void ResponseReceived(BaseEvent evt)
		{
			string text = (string)evt.Params["cmd"];
			ISFSObject sFSObject = (SFSObject)evt.Params["params"];
			if (!sFSObject.GetBool("status"))
			{
				Waiting.Stop();
				if (text == "NAP_INAPP_PURCHASE")
				{
					string utfString = sFSObject.GetUtfString("message");
					if (utfString != string.Empty)
					{
						modalPanel.Show(utfString);
					}
				}
				else if (text == "NAP_TIEN_THE_CAO")
				{
					string utfString2 = sFSObject.GetUtfString("message");
					if (utfString2 != string.Empty)
					{
						modalPanel.Show(utfString2);
					}
					// A failed card charge closes the card entry panel but leaves the typed code
					// and serial in place; only NapTheSuccess clears them.
					HideNapTheHolder();
				}
				return;
			}
			switch (text)
			{
			case "NAP_TIEN_THE_CAO":
				Waiting.Stop();
				NapTheSuccess(sFSObject);
				break;
			case "NAP_INAPP_PURCHASE":
				Waiting.Stop();
				InAppSuccess(sFSObject);
				break;
			case "GET_CONFIG":
				Waiting.Stop();
				BindConfig(sFSObject);
				break;
			case "GET_TY_GIA_QUY_DOI":
				Waiting.Stop();
				// One command returns all three lists, and tyGiaType says which list it holds.
				// Card and SMS lists are bound only while their channel is enabled. In-app lists
				// are bound without a check.
				if (sFSObject.GetUtfString("tyGiaType") == "IN-APP-PURCHASE")
				{
					BindInApp(sFSObject);
				}
				else if (sFSObject.GetUtfString("tyGiaType") == "PP-CARD")
				{
					if (GameUserData.IsActiveNapTienCard())
					{
						BindCard(sFSObject);
						PanelNoItem.SetActive(false);
					}
					else
					{
						txtMessNoItem.text = noItemCardMess;
						PanelNoItem.SetActive(true);
					}
				}
				else if (sFSObject.GetUtfString("tyGiaType") == "SMS")
				{
					if (GameUserData.IsActiveNapTienSms())
					{
						BindSms(sFSObject);
						PanelNoItem.SetActive(false);
					}
					else
					{
						txtMessNoItem.text = noItemSmsMess;
						PanelNoItem.SetActive(true);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Reads parallel arrays indexed together: arrTyGia sets the shown amount, arrMenhGiaThe
		/// feeds amountCharge, arrDonViTien feeds chargeCC and arrItemId the store product id. Only
		/// min(arrTyGia.Length, btnPurchases.Length) buttons are set; for example, 6 offers and 4
		/// buttons set buttons 0 to 3. lstInApp is cleared and stays empty here, so the in-app tab
		/// requests rates again on every visit.
		/// </summary>
		public void BindInApp(ISFSObject pms)
		{
			lstInApp.Clear();
			_ = pms.GetUtfStringArray("arrLoaiThe");
			double[] doubleArray = pms.GetDoubleArray("arrTyGia");
			double[] doubleArray2 = pms.GetDoubleArray("arrMenhGiaThe");
			string[] utfStringArray2 = pms.GetUtfStringArray("arrDonViTien");
			string[] utfStringArray = pms.GetUtfStringArray("arrItemId");
			// The purchase handlers are built once per dialog. Later calls with a new offer list skip
			// the whole block, including the button setup loop, so the buttons keep the first
			// product ids.
			if (onCompleted == null)
			{
				onCompleted = new IAPButton.OnPurchaseCompletedEvent();
				// Searches the buttons in order for a productId equal to the purchased product's
				// id. When no button matches, num ends at btnPurchases.Length and no request is
				// sent.
				onCompleted.AddListener(delegate(Product product)
				{
					Debug.Log("localizedTitle: " + product.metadata.localizedTitle);
					Debug.Log("localizedPrice: " + product.metadata.localizedPrice);
					Debug.Log("localizedPriceString: " + product.metadata.localizedPriceString);
					Debug.Log("localizedDescription: " + product.metadata.localizedDescription);
					int num = 0;
					while (num < btnPurchases.Length && !(btnPurchases[num].GetComponent<IAPButton>().productId.Equals(product.definition.id)))
					{
						num++;
					}
					if (num < btnPurchases.Length)
					{
						IAPButton component = btnPurchases[num].GetComponent<IAPButton>();
						ISFSObject parms = SFSObject.NewInstance();
						parms.PutUtfString("inappProvider", phoneOS);
						parms.PutDouble("inappAmt", component.amount);
						parms.PutDouble("inappAmtCharge", component.amountCharge);
						parms.PutUtfString("inappChargeCC", component.chargeCC);
						parms.PutUtfString("itemId", product.definition.id);
						// The currency code here is fixed to KMK and does not follow the selected
						// currency that other requests read.
						parms.PutUtfString("currencyCode", "KMK");
						parms.PutUtfString("receipt", product.receipt);
						parms.PutUtfString("partnerId", "123WIN");
						ConnectionManager.SendRequest("NAP_INAPP_PURCHASE", parms);
					}
				});
				onFailed = new IAPButton.OnPurchaseFailedEvent();
				// Shows the failure reason's enum name as the notification text, with an empty
				// title.
				onFailed.AddListener(delegate(Product product, PurchaseFailureReason reason)
				{
					StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, reason.ToString()));
				});
				Debug.Log("BindInApp: " + doubleArray.Length);
				for (int i = 0; i < doubleArray.Length && i < btnPurchases.Length; i++)
				{
					Debug.Log("inappProvider: " + phoneOS + ", inappAmt: " + doubleArray[i] + ", inappAmtCharge: " + doubleArray2[i] + ", inappChargeCC: " + utfStringArray2[i] + ", itemId: " + utfStringArray[i] + ", currencyCode: KRAO");
					IAPButton component = btnPurchases[i].GetComponent<IAPButton>();
					component.productId = utfStringArray[i];
					component.amount = doubleArray[i];
					component.amountCharge = doubleArray2[i];
					component.chargeCC = utfStringArray2[i];
					// The "0,#" format adds the culture's group separators; for example, 10000
					// becomes "10,000 xu" under an English culture.
					component.titleText.text = $"{doubleArray[i]:0,#} xu";
					// A product id that is missing from the catalog only raises a notification,
					// and the button still gets its values and handlers.
					if (!IAPButton.IAPButtonStoreManager.Instance.HasProductInCatalog(utfStringArray[i]))
					{
						StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, "The product catalog has no product with the ID \"" + utfStringArray[i] + "\""));
					}
					component.onPurchaseComplete = onCompleted;
					component.onPurchaseFailed = onFailed;
				}
			}
		}

		/// <summary>
		/// Mirrors NapTheSuccess: it closes the card entry panel and, on a true status, shows the
		/// message and clears the code and serial fields.
		/// </summary>
		public void InAppSuccess(ISFSObject pms)
		{
			HideNapTheHolder();
			Waiting.Stop();
			string utfString = pms.GetUtfString("message");
			if (pms.GetBool("status"))
			{
				double @double = pms.GetDouble("cardAmt");
				modalPanel.Show(utfString);
				txtCode.text = string.Empty;
				txtSerial.text = string.Empty;
			}
		}

		/// <summary>
		/// Index 1, 2 and 3 select the SMS, card and in-app tabs. A tab's panel is shown only when
		/// its index matches and its channel is enabled. A disabled channel shows the no-item text
		/// and sends no request.
		/// </summary>
		public void BtnTab_OnClick(int index)
		{
			currentTabIdx = index;
			PanelSmsHolder.SetActive(index == 1 && GameUserData.IsActiveNapTienSms());
			PanelCardHolder.SetActive(index == 2 && GameUserData.IsActiveNapTienCard());
			PanelInAppHolder.SetActive(index == 3 && GameUserData.IsActiveNapTienInApp());
			PanelNoItem.SetActive(false);
			// Each click loads the tab sprites from Resources again, giving the active variant
			// only to the selected tab.
			btnTabSms.GetComponentInChildren<Image>().sprite = ((index != 1) ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L-active"));
			btnTabCard.GetComponentInChildren<Image>().sprite = ((index != 2) ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-C") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-C-active"));
			btnTabInApp.GetComponentInChildren<Image>().sprite = ((index != 3) ? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R") : Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R-active"));
			if (index == 2 && !GameUserData.IsActiveNapTienCard() || (index == 1 && !GameUserData.IsActiveNapTienSms()) || (index == 3 && !GameUserData.IsActiveNapTienInApp()))
			{
				PanelNoItem.SetActive(true);
				if (index == 2)
				{
					txtMessNoItem.text = noItemCardMess;
				}
				else if (index == 1)
				{
					txtMessNoItem.text = noItemSmsMess;
				}
				else if (index == 3)
				{
					txtMessNoItem.text = noItemInAppMess;
				}
				return;
			}
			ISFSObject iSFSObject = SFSObject.NewInstance();
			string value = string.Empty;
			if (index == 1)
			{
				value = "SMS";
			}
			else if (index == 2)
			{
				value = "PP-CARD";
			}
			else if (index == 3)
			{
				// Only the in-app rate request carries phoneOS.
				iSFSObject.PutUtfString("phoneOS", phoneOS);
				value = "IN-APP-PURCHASE";
			}
			iSFSObject.PutUtfString("tyGiaType", value);
			iSFSObject.PutUtfString("currencyCode", GameUserData.getSelectedCurrency());
			iSFSObject.PutUtfString("PartnerId", "123WIN");
			// Rates are requested only when the cached list for this tab is empty, so switching
			// back to a filled tab shows the rows already built.
			if ((lstSms.Count == 0 && index == 1) || (lstInApp.Count == 0 && index == 3) || (lstCard.Count == 0 && index == 2))
			{
				Waiting.Start();
				ConnectionManager.SendRequest("GET_TY_GIA_QUY_DOI", iSFSObject);
			}
			if (index == 1)
			{
				// The SMS format config is requested on every SMS tab visit, and its response
				// picks the network again through BindConfig.
				GetGroupConfig();
			}
		}

		/// <summary>
		/// Destroy defers removal until the end of the frame, so old rows still exist while the new
		/// rows are added. The other arrays must be at least as long as arrTyGia, or indexing
		/// throws.
		/// </summary>
		public void BindSms(ISFSObject pms)
		{
			IEnumerator enumerator = RecSmsContent.transform.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Transform child = (Transform)enumerator.Current;
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
			lstSms.Clear();
			double[] arrTyGia = pms.GetDoubleArray("arrTyGia");
			double[] arrMenhGiaThe = pms.GetDoubleArray("arrMenhGiaThe");
			string[] arrDonViTien = pms.GetUtfStringArray("arrDonViTien");
			string[] arrDonViTienGame = pms.GetUtfStringArray("arrDonViTienGame");
			string[] arrMaCodeVT = pms.GetUtfStringArray("arrMaCodeVT");
			string[] arrMaCodeVI = pms.GetUtfStringArray("arrMaCodeVI");
			string[] arrMaCodeMO = pms.GetUtfStringArray("arrMaCodeMO");
			string[] arrItemAipay = pms.GetUtfStringArray("arrItemAipay");
			for (int i = 0; i < arrTyGia.Length; i++)
			{
				SmsItem smsItem = new SmsItem();
				smsItem.index = i;
				smsItem.menhGia = arrMenhGiaThe[i];
				smsItem.quydoi = arrTyGia[i];
				smsItem.donViGame = arrDonViTienGame[i];
				smsItem.donViTien = arrDonViTien[i];
				smsItem.codeVT = arrMaCodeVT[i];
				smsItem.codeVI = arrMaCodeVI[i];
				smsItem.codeMO = arrMaCodeMO[i];
				smsItem.aipayMO = arrItemAipay[i];
				smsItem.smsClick = new Button.ButtonClickedEvent();
				// smsItem is declared inside the loop, so each listener captures its own row's
				// codes.
				smsItem.smsClick.AddListener(delegate
				{
					SendSms(smsItem.codeVT, smsItem.codeVI, smsItem.codeMO, smsItem.donViGame, smsItem.aipayMO);
				});
				lstSms.Add(smsItem);
			}
			foreach (SmsItem item in lstSms)
			{
				GameObject row = UnityEngine.Object.Instantiate(btnSmsEntity);
				NapTienEntity entity = row.GetComponent<NapTienEntity>();
				// The unit label is "Xu" when the selected currency is KMK and "Siling" otherwise.
				entity.txtTienGame.text = $"{Commons.GetFriendlyNumber(item.quydoi)} {((!(GameUserData.getSelectedCurrency() == "KMK")) ? "Siling" : "Xu")}";
				entity.txtTienThuc.text = $"{Commons.GetFriendlyNumber(item.menhGia)} {item.donViTien}";
				entity.button.onClick = item.smsClick;
				// The icon is index + 1, capped at 5; for example, index 0 gets k1 and index 7
				// gets k5.
				entity.imgIcon.sprite = ((item.index + 1 > 5) ? Resources.Load<Sprite>("Sprites/Effect/gameplay-xdia-k5") : Resources.Load<Sprite>($"Sprites/Effect/gameplay-xdia-k{item.index + 1}"));
				row.transform.SetParent(RecSmsContent);
				// Resets the scale and z position after reparenting, which keeps world position
				// and so can leave the row with a different scale and depth.
				row.transform.localScale = new Vector3(1f, 1f, 0f);
				Vector3 localPosition = row.transform.localPosition;
				localPosition.z = 0f;
				row.transform.localPosition = localPosition;
			}
		}

		/// <summary>
		/// Every card row gets the same listener, which opens the code and serial entry panel. The
		/// network used for the charge comes from the GetCardItem selection, not from the clicked
		/// row.
		/// </summary>
		public void BindCard(ISFSObject pms)
		{
			IEnumerator enumerator = RecCardContent.transform.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Transform child = (Transform)enumerator.Current;
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
			lstCard.Clear();
			string[] arrLoaiThe = pms.GetUtfStringArray("arrLoaiThe");
			double[] arrTyGia = pms.GetDoubleArray("arrTyGia");
			double[] arrMenhGiaThe = pms.GetDoubleArray("arrMenhGiaThe");
			string[] arrDonViTien = pms.GetUtfStringArray("arrDonViTien");
			for (int i = 0; i < arrTyGia.Length; i++)
			{
				TyGiaItem tyGiaItem = new TyGiaItem();
				tyGiaItem.loaiThe = arrLoaiThe[i];
				tyGiaItem.tyGia = arrTyGia[i];
				tyGiaItem.menhGia = arrMenhGiaThe[i];
				tyGiaItem.donViTien = arrDonViTien[i];
				tyGiaItem.btnClick = new Button.ButtonClickedEvent();
				tyGiaItem.btnClick.AddListener(delegate
				{
					ShowNapTheHolder();
				});
				lstCard.Add(tyGiaItem);
			}
			GetCardItem(seletedCardType);
		}

		/// <summary>
		/// Redraws the rows whose loaiThe matches index 1 MB, 2 VT, 3 VN or 4 BIT. Any other index
		/// shows no highlight and no rows.
		/// </summary>
		public void GetCardItem(int index)
		{
			seletedCardType = index;
			imgSelectedCardMB.gameObject.SetActive(index == 1);
			imgSelectedCardVT.gameObject.SetActive(index == 2);
			imgSelectedCardVN.gameObject.SetActive(index == 3);
			imgSelectedCardBIT.gameObject.SetActive(index == 4);
			selectedCardIndex = index;
			IEnumerator enumerator = RecCardContent.transform.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Transform child = (Transform)enumerator.Current;
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
			int listPosition = 0;
			foreach (TyGiaItem item in lstCard)
			{
				if ((index == 1 && item.loaiThe == "MB") || (index == 2 && item.loaiThe == "VT") || (index == 3 && item.loaiThe == "VN") || (index == 4 && item.loaiThe == "BIT"))
				{
					GameObject row = UnityEngine.Object.Instantiate(btnSmsEntity);
					NapTienEntity entity = row.GetComponent<NapTienEntity>();
					entity.txtTienGame.text = $"{Commons.GetFriendlyNumber(item.tyGia)} {((!(GameUserData.getSelectedCurrency() == "KMK")) ? "Siling" : "Xu")}";
					entity.txtTienThuc.text = $"{Commons.GetFriendlyNumber(item.menhGia)} {item.donViTien}";
					// listPosition counts every item in lstCard, filtered or not. So the icon shows an
					// item's place in the full server list, not in the visible subset. For
					// example, the first "VT" card at list position 3 gets icon k4.
					entity.imgIcon.sprite = ((listPosition + 1 > 5) ? Resources.Load<Sprite>("Sprites/Effect/gameplay-xdia-k5") : Resources.Load<Sprite>($"Sprites/Effect/gameplay-xdia-k{listPosition + 1}"));
					entity.button.onClick = item.btnClick;
					row.transform.SetParent(RecCardContent);
					row.transform.localScale = new Vector3(1f, 1f, 0f);
					Vector3 localPosition = row.transform.localPosition;
					localPosition.z = 0f;
					row.transform.localPosition = localPosition;
				}
				listPosition++;
			}
		}

		/// <summary>
		/// Its response comes back under GET_CONFIG and goes to BindConfig, the same path as the
		/// MONEY_CHARGE group.
		/// </summary>
		public void GetGroupConfig()
		{
			ISFSObject iSFSObject = SFSObject.NewInstance();
			iSFSObject.PutUtfString("configGroupKey", "SMS_FORMAT");
			ConnectionManager.SendRequest("GET_CONFIG", iSFSObject);
		}

		/// <summary>
		/// Handles both config groups. Keys are matched one by one against parallel key and value
		/// arrays. A response with only *_ACTIVE keys leaves the SMS formats unchanged and skips
		/// network selection.
		/// </summary>
		public void BindConfig(ISFSObject pms)
		{
			string[] arrConfigKey = pms.GetUtfStringArray("arrConfigKey");
			string[] arrConfigValue = pms.GetUtfStringArray("arrConfigValue");
			bool hasSmsConfig = false;
			for (int i = 0; i < arrConfigKey.Length; i++)
			{
				if (arrConfigKey[i] == "SMS_MO")
				{
					strFormat_SMS_MO = arrConfigValue[i];
					hasSmsConfig = true;
				}
				if (arrConfigKey[i] == "SMS_VI")
				{
					strFormat_SMS_VI = arrConfigValue[i];
					hasSmsConfig = true;
				}
				if (arrConfigKey[i] == "SMS_VT")
				{
					strFormat_SMS_VT = arrConfigValue[i];
					hasSmsConfig = true;
				}
				if (arrConfigKey[i] == "SMS_NUMBER")
				{
					smsNumber = arrConfigValue[i];
					hasSmsConfig = true;
				}
				if (arrConfigKey[i] == "CARD_ACTIVE")
				{
					noItemCardMess = arrConfigValue[i];
					if (currentTabIdx == 2)
					{
						txtMessNoItem.text = noItemCardMess;
					}
				}
				if (arrConfigKey[i] == "SMS_ACTIVE")
				{
					noItemSmsMess = arrConfigValue[i];
					if (currentTabIdx == 1)
					{
						txtMessNoItem.text = noItemSmsMess;
					}
				}
				if (arrConfigKey[i] == "INAPP_ACTIVE")
				{
					noItemInAppMess = arrConfigValue[i];
					if (currentTabIdx == 3)
					{
						txtMessNoItem.text = noItemInAppMess;
					}
				}
			}
			// Picks the network from substrings of the lower-cased carrier name and falls back to
			// 1 when none match.
			if (hasSmsConfig)
			{
				if (Commons.getCarrierName().ToLower().Contains("viettel"))
				{
					BtnSmsSetNetwork(2);
				}
				else if (Commons.getCarrierName().ToLower().Contains("vina"))
				{
					BtnSmsSetNetwork(3);
				}
				else if (Commons.getCarrierName().ToLower().Contains("mobi"))
				{
					BtnSmsSetNetwork(1);
				}
				else
				{
					BtnSmsSetNetwork(1);
				}
			}
		}

		/// <summary>
		/// Saves the index through GameUserData so SendSms reads the same network. Index 2 takes
		/// the SMS_VT format and index 3 the SMS_VI format. Any other value keeps the previous
		/// smsFormat.
		/// </summary>
		public void BtnSmsSetNetwork(int index)
		{
			GameUserData.setSmsNetwork(index);
			imgSelectedSmsMB.gameObject.SetActive(index == 1);
			imgSelectedSmsVT.gameObject.SetActive(index == 2);
			imgSelectedSmsVN.gameObject.SetActive(index == 3);
			if (index == 1)
			{
				smsFormat = strFormat_SMS_MO;
			}
			else if (index == 2)
			{
				smsFormat = strFormat_SMS_VT;
			}
			else if (index == 3)
			{
				smsFormat = strFormat_SMS_VI;
			}
		}

		/// <summary>
		/// A non-empty aipayMO ignores smsFormat: "X" with user 42 gives "X 42". Otherwise the
		/// stored network's code fills the format; "{0} {1}" with code "ABC" gives "ABC 42".
		/// smsFormat must already be set by BindConfig, since string.Format throws on a null
		/// format.
		/// </summary>
		public void SendSms(string codeVT, string codeVI, string codeMO, string currency, string aipayMO)
		{
			string message = string.Empty;
			if (!string.IsNullOrEmpty(aipayMO))
			{
				message = aipayMO + " " + GameUserData.getUserID();
			}
			else
			{
				string networkCode = string.Empty;
				// Any stored network other than 1, 2 or 3 leaves networkCode empty, so the message is sent
				// without a network code.
				if (GameUserData.getSmsNetwork() == 1)
				{
					networkCode = codeMO;
				}
				else if (GameUserData.getSmsNetwork() == 2)
				{
					networkCode = codeVT;
				}
				else if (GameUserData.getSmsNetwork() == 3)
				{
					networkCode = codeVI;
				}
				message = string.Format(smsFormat, networkCode, GameUserData.getUserID(), currency);
			}
			QuickSMS.number = smsNumber;
			QuickSMS.content = message;
			QuickSMS.Send();
		}

		public void ShowNapTheHolder()
		{
			PanelNapTheHolder.SetActive(value: true);
		}

		public void HideNapTheHolder()
		{
			PanelNapTheHolder.SetActive(value: false);
		}

		/// <summary>
		/// An empty code or serial shows a message and returns before the waiting indicator starts.
		/// The code is checked first.
		/// </summary>
		public void BtnSubmitNapThe_Click()
		{
			modalPanel.Opacity = 0.2f;
			string cardCode = txtCode.text;
			if (string.IsNullOrEmpty(cardCode))
			{
				modalPanel.Show("Bạn chưa nhập mã thẻ");
				return;
			}
			string cardSerial = txtSerial.text;
			if (string.IsNullOrEmpty(cardSerial))
			{
				modalPanel.Show("Bạn chưa nhập serial của thẻ");
				return;
			}
			Waiting.Start();
			string network = string.Empty;
			switch (selectedCardIndex)
			{
			case 1:
				network = "MB";
				break;
			case 2:
				network = "VT";
				break;
			case 3:
				network = "VN";
				break;
			case 4:
				network = "BIT";
				break;
			default:
				modalPanel.Show("Bạn chưa chọn loại thẻ");
				return;
			}
			ISFSObject iSFSObject = SFSObject.NewInstance();
			iSFSObject.PutUtfString("maTheCao", cardCode);
			iSFSObject.PutUtfString("serialTheCao", cardSerial);
			iSFSObject.PutUtfString("nhaMang", network);
			iSFSObject.PutUtfString("currencyCode", GameUserData.getSelectedCurrency());
			ConnectionManager.SendRequest("NAP_TIEN_THE_CAO", iSFSObject);
		}

		/// <summary>
		/// Closes the card entry panel and, on a true status, shows the server message and clears
		/// both input fields for the next card.
		/// </summary>
		public void NapTheSuccess(ISFSObject pms)
		{
			HideNapTheHolder();
			Waiting.Stop();
			string utfString = pms.GetUtfString("message");
			if (pms.GetBool("status"))
			{
				modalPanel.Show(utfString);
				txtCode.text = string.Empty;
				txtSerial.text = string.Empty;
			}
		}

		/// <summary>
		/// Plays the closing animation unconditionally, unlike Close_OnClick.
		/// </summary>
		public void CloseButtonClick()
		{
			StartCoroutine(Hide());
		}

		/// <summary>
		/// Closes only when the pointer lies outside the content rectangle, whose world corners 0
		/// and 2 are bottom-left and top-right. The mouse position is converted to world space
		/// unless the canvas is a screen overlay.
		/// </summary>
		public void Close_OnClick()
		{
			RectTransform content = PanelHolder.transform.GetChild(0).GetChild(0).GetChild(0)
				.GetComponent<RectTransform>();
			Vector2 pointer = ((!isCanvasOverlay) ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition);
			Vector3[] corners = new Vector3[4];
			content.GetWorldCorners(corners);
			if (pointer.x < corners[0].x || pointer.x > corners[2].x || pointer.y < corners[0].y || pointer.y > corners[2].y)
			{
				StartCoroutine(Hide());
			}
		}

		/// <summary>
		/// The currency is stored before the tab is opened because the rate requests read it.
		/// Clearing the three lists makes every Show fetch fresh rates. The content scales from
		/// zero to one over 0.3 seconds, and SetAsLastSibling draws the dialog above its siblings.
		/// </summary>
		public void Show(string moneyCurrency)
		{
			Waiting.Start();
			modalPanel = ModalPanel.Instance();
			GameUserData.setSelectedCurrency(moneyCurrency);
			PanelHolder.SetActive(value: true);
			lstSms.Clear();
			lstCard.Clear();
			lstInApp.Clear();
			txtTitle.text = ((!(moneyCurrency == "KMK")) ? "NẠP SILING" : ("NẠP " + "Xu".ToUpper()));
			GameObject panelContent = PanelHolder.transform.GetChild(0).gameObject;
			panelContent.transform.localScale = Vector3.zero;
			base.transform.SetAsLastSibling();
			StartCoroutine(Commons.MoveObjectToPos(panelContent, panelContent.transform.position, Vector3.one, 0.3f));
			GetConfig();
			if (GameUserData.IsActiveNapTienSms())
			{
				BtnTab_OnClick(1);
			}
			else if (GameUserData.IsActiveNapTienCard())
			{
				BtnTab_OnClick(2);
			}
			else
			{
				// Opens the in-app tab even when that channel is disabled, in which case
				// BtnTab_OnClick shows the no-item panel.
				BtnTab_OnClick(3);
			}
			PanelButtonInAppTypeHolder.gameObject.SetActive(GameUserData.IsActiveNapTienSms() || GameUserData.IsActiveNapTienCard());
			// With only in-app left, the tab buttons are hidden and the in-app and no-item panels
			// are given new edge offsets.
			if (!GameUserData.IsActiveNapTienSms() && !GameUserData.IsActiveNapTienCard())
			{
				PanelInAppHolder.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(30f, 75f);
				PanelInAppHolder.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(-30f, -90f);
				PanelNoItem.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(30f, 25f);
				PanelNoItem.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(-30f, -75f);
			}
		}

		/// <summary>
		/// Waits 0.4 seconds, longer than the 0.3-second shrink, so the panel is deactivated only
		/// after the animation ends.
		/// </summary>
		public IEnumerator Hide()
		{
			HideNapTheHolder();
			GameObject _panelContent = PanelHolder.transform.GetChild(0).gameObject;
			_panelContent.transform.localScale = Vector3.one;
			StartCoroutine(Commons.MoveObjectToPos(_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f));
			yield return new WaitForSeconds(0.4f);
			PanelHolder.SetActive(value: false);
		}

		/// <summary>
		/// Only starts the waiting indicator and sends no request.
		/// </summary>
		private void GetInfo()
		{
			Waiting.Start();
		}

		/// <summary>
		/// Its response supplies the *_ACTIVE no-item messages through BindConfig.
		/// </summary>
		public void GetConfig()
		{
			ISFSObject iSFSObject = SFSObject.NewInstance();
			iSFSObject.PutUtfString("configGroupKey", "MONEY_CHARGE");
			ConnectionManager.SendRequest("GET_CONFIG", iSFSObject);
		}
	}
}
