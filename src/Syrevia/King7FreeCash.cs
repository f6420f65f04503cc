/*
 * Drives the free-cash menu: gift codes, daily login rewards, Facebook share and invite rewards,
 * and a pulsing menu button. On Awake it registers one extension-response listener on the shared
 * SmartFox connection and asks the server for the FREE_CASH config and the gift list. Every reply
 * returns through ResponseReceived, which routes successful ones to BindConfig, BindGiftList or
 * GetGiftCode_Success. Facebook actions run through SDK callbacks and report rewards back with
 * GetPromotion. Panels open through _show and close through the _hide coroutine, both of which
 * animate the panel's first child, while the gift count drives the button pulse through the
 * totalGiftCanReceive setter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

using It.Unity.Effect;
using Facebook.Unity;
using Facebook.MiniJSON;

using Scripts.Network;
using Sfs2X.Entities.Data;
using Sfs2X.Core;

namespace Syrevia 
{

	public class King7FreeCash : MonoBehaviour {

		//panel Free Cash
		public GameObject btnFreeCash;
		/// <summary>
		/// Root of the free-cash panel; its first child is the content that _show and _hide scale.
		/// </summary>
		public GameObject freeSilingPanel;
		/// <summary>
		/// Content rectangle that FreeSiling_Hide tests the pointer against; taps outside it close
		/// the panel.
		/// </summary>
		public RectTransform freeSilingContentList;
		public GameObject fbInvitePanel;
		/// <summary>
		/// Parent of the invitable-friend rows; FacebookInviteFriendsCallback destroys its children
		/// before each rebuild.
		/// </summary>
		public RectTransform fbFriendsListPanel;

		//panel Gift Code
		public GameObject giftCodePanel;
		/// <summary>
		/// Holds one button per receivable gift, each named by its gift code so GetGiftCode_Success
		/// can find and remove it.
		/// </summary>
		public RectTransform giftCodeContentList;
		public GameObject panelGiftCodeInput;
		public GameObject panelGiftCodeList;
		public InputField txtGiftCode;
		public Button btnTabGiftCodeInput;
		public Button btnTabGiftCodes;

		//panel Login Daily
		public GameObject LoginDailyPanel;
		public Button btnLoginDaily1day;
		public Button btnLoginDaily3day;
		public Button btnLoginDaily7day;
		public Button btnLoginDaily15day;
		public Button btnLoginDaily30day;
		public ScrollRect scrollLoginDaily;

		//bind cash bonus
		public Text txtCashFBInvite;
		public Text txtCashFBShare;
		public Text txtCashFBLike;
		public Text txtCashStoreRate;
		public Text txtLoginDaily1day;
		public Text txtLoginDaily3day;
		public Text txtLoginDaily7day;
		public Text txtLoginDaily15day;
		public Text txtLoginDaily30day;

		//for facebook invite friends

		private Sfs2X.SmartFox sfs;

		/// <summary>
		/// Rows built for facebookFriendsList in the same order, so index i in one list matches
		/// index i in the other; FBFrienndsChangeState and LoadFbAvatar rely on that.
		/// </summary>
		private List<GameObject> facebookFriendsListObj;
		private List<FacebookFriendItem> facebookFriendsList;

		//config
		List<string> configKeyList;
		/// <summary>
		/// Parallel to configKeyList: the value for a key sits at that key's index. Both stay null
		/// until the first FREE_CASH config reply.
		/// </summary>
		List<string> configValueList;

		//gift code
		private int _totalGiftCanReceive = 0;
		/// <summary>
		/// Every assignment above zero, not only a change, starts the pulse coroutine when none is
		/// recorded. The coroutine reads the backing field, so it stops on its own once the count
		/// reaches zero, and clears its handle.
		/// </summary>
		private int totalGiftCanReceive {
			get {
				return _totalGiftCanReceive;
			}
			set {
				_totalGiftCanReceive = value;
				//check free cash button effect
				if (cFreeCash == null && value > 0) {
					cFreeCash = StartCoroutine (_freeCashEffect ());
				}
			}
		}
		/// <summary>
		/// Handle of the running pulse coroutine, or null when none runs; _freeCashEffect clears it
		/// when it ends, which lets the setter start a fresh one.
		/// </summary>
		Coroutine cFreeCash;

		// at app start
		void Awake() {
			// Without an initialized connection nothing is registered or requested and sfs stays
			// null, which OnDestroy checks before removing the listener.
			if (!ConnectionManager.IsInitialized) {
				return;
			}

			sfs = ConnectionManager.Connection;
			// This one listener receives every extension reply on the connection, including
			// replies to requests that other scripts send.
			sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

			//*** call to refresh gift code *** this GetConfig and GetGiftList need connection server.
			//if return data must call request bind data
			GetConfig ();
			// Both replies arrive later through ResponseReceived; neither call waits for them.
			GetGiftList ();

			//Init Facebook
			if (!FB.IsInitialized) {
				// Initialize the Facebook SDK
				FB.Init(FBInitCallback, OnHideUnity);
			} else {
				// Already initialized, signal an app activation App Event
				FB.ActivateApp();
			}
		}

		void OnDestroy() {
			if (sfs != null ) {
				// Removing the listener keeps the connection from calling back into a destroyed
				// component.
				sfs.RemoveEventListener (SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
			}
		}

		private void ResponseReceived(BaseEvent evt) {
			// Any reply clears the waiting indicator, whether or not it is one of the commands
			// handled below.
			Waiting.Stop ();

			string cmd = (string) evt.Params ["cmd"];
			SFSObject pars = (SFSObject) evt.Params ["params"];

			// A refused gift code shows the server's message; other refusals are dropped.
			if (!pars.GetBool ("status")) {
				if (cmd == "RECEIVE_GIFT_CODE") {
					ModalPanel.Instance().Show (pars.GetUtfString ("message"));
				}
				return;
			}

			// Successful replies to commands not listed here, such as GET_PROMOTION, are ignored.
			switch (cmd) {
			case "GET_CONFIG":
				BindConfig (pars);
				break;
			case "RECEIVE_GIFT_LIST":
				BindGiftList (pars);
				break;
			case "RECEIVE_GIFT_CODE":
				GetGiftCode_Success (pars);
				break;
			}
		}

		public void BtnFBInvite_Click(){
			if(!GameUserData.IsFBInviteEnable() ){
				ModalPanel.Instance().Show ("Chức năng này sẽ phát hành trong phiên bản sau!");
				return;
			}

			FBInvite_Show ();
		}

		public void BtnFBShare_Click(){
			if(!GameUserData.IsFBShareEnable() ){
				ModalPanel.Instance().Show ("Chức năng này sẽ phát hành trong phiên bản sau!");
				return;
			}

			// The reward is decided only in FBShareLinkCallBack, after the SDK reports the outcome
			// of the share.
			FB.ShareLink(
				new Uri(GameUserData.GetFBShareLink()),
				"King 7",
				sfs.MySelf.GetVariable("DisplayName").GetStringValue() + GameUserData.GetFBInviteMessage(),
				new Uri(GameUserData.GetFBIcon()),
				FBShareLinkCallBack);
		}

		public void BtnFBLike_Click(){
			if(!GameUserData.IsFBLikeEnable() ){
				ModalPanel.Instance().Show ("Chức năng này sẽ phát hành trong phiên bản sau!");
				return;
			}
		}

		public void BtnRateApp_Click(){
			Application.OpenURL(GameConfig.ANDROID_URL);
		}

		public void BtnChiaSeLink_Click(){
			ModalPanel.Instance().Show ("Đã copy link chia sẻ vào clipboard");
			GUIUtility.systemCopyBuffer = GameUserData.GetFBShareLink();
		}

		public void BtnGiftCode_Click(){
			if(!GameUserData.IsMenuFreeGiftEnable() ){
				ModalPanel.Instance().Show ("Chức năng này sẽ phát hành trong phiên bản sau!");
				return;
			}

			GiftCode_Show();
		}

		//Config begin
		void GetConfig() {
			ISFSObject parameters = new SFSObject();
			// The server echoes this group key in its reply, and BindConfig checks it.
			parameters.PutUtfString ("configGroupKey", "FREE_CASH");

			ConnectionManager.SendRequest("GET_CONFIG", parameters);
		}

		void BindConfig(SFSObject pars) {
			// GET_CONFIG replies for other groups reach this listener too; the echoed group key
			// filters them out.
			if (!"FREE_CASH".Equals (pars.GetUtfString ("configGroupKey"))) {
				return;
			}

			// Key and value arrays are read as parallel lists; GetConfigValue pairs them by index.
			configKeyList = new List<string>( pars.GetUtfStringArray ("arrConfigKey") );
			configValueList = new List<string>( pars.GetUtfStringArray ("arrConfigValue") );

			txtCashFBInvite.text = string.Format ("{0}", GetConfigValue ("FB_INVITE")); 
			txtCashFBShare.text = string.Format ("{0}", GetConfigValue ("FB_SHARE")); 
			txtCashFBLike.text = string.Format ("{0}", GetConfigValue ("FB_LIKE"));  
			txtCashStoreRate.text = string.Format ("{0}", GetConfigValue ("RATE_APP"));
			txtLoginDaily1day.text = string.Format ("{0} {1}", GetConfigValue ("DAILY"), "Xu");
			txtLoginDaily3day.text = string.Format ("{0} {1}", GetConfigValue ("DAILY_3DAYS"), "Xu");
			txtLoginDaily7day.text = string.Format ("{0} {1}", GetConfigValue ("DAILY_7DAYS"), "Xu");
			txtLoginDaily15day.text = string.Format ("{0} {1}", GetConfigValue ("DAILY_15DAYS"), "Xu");
			txtLoginDaily30day.text = string.Format ("{0} {1}", GetConfigValue ("DAILY_30DAYS"), "Xu");
		}

		/// <summary>
		/// Looks up the raw value for a key and formats it with Commons.GetFriendlyNumber. A key
		/// missing from the config yields an empty string, so its label shows blank, or only the
		/// unit for the daily labels: a missing DAILY gives " Xu".
		/// </summary>
		string GetConfigValue(string key) {
			int index = configKeyList.IndexOf (key);
			if (index < 0) {
				return string.Empty;
			}

			double val = Convert.ToDouble (configValueList [index]);
			return Commons.GetFriendlyNumber (val);
		}
		//Config end

		//----------- Promotion begin -----------
		public void GetPromotion(string promoCode, int promoCount) {
			ISFSObject parameters = new SFSObject();
			parameters.PutUtfString ("promotionCode", promoCode);
			parameters.PutInt ("promotionCount", promoCount);

			// Called with PromotionCode.FB_SHARE and 1 after a posted share, or with FB_INVITE and
			// the recipient count after an invite.
			ConnectionManager.SendRequest("GET_PROMOTION", parameters);
		}
		//----------- Promotion end -----------

		//----------- Gift Code begin -----------
		//will show notice message when call success in ResponseReceived in first line
		public void GetGiftCode(string giftCode) {
			ISFSObject parameters = new SFSObject();
			parameters.PutUtfString ("giftCode", giftCode);

			ConnectionManager.SendRequest("RECEIVE_GIFT_CODE", parameters);
		}

		public void GetGiftCode_Success(ISFSObject pars) {
			ModalPanel.Instance().Show (pars.GetUtfString ("message"));
			string giftCode = pars.GetUtfString ("giftCode");
			// Transform.Find matches a direct child by name, which BindGiftList set to the gift
			// code. A typed code with no row leaves both the list and the count unchanged.
			var delObject = giftCodeContentList.transform.Find (giftCode);
			if (delObject != null) {
				Destroy (delObject.gameObject);
				// Goes through the property: reaching zero starts nothing, and a running pulse
				// sees the zero at its next loop check and stops.
				totalGiftCanReceive--;
			}

			//reset gift code input
			txtGiftCode.text = string.Empty;
		}

		public void GetGiftList() {
			ISFSObject parameters = new SFSObject();

			// Old rows are destroyed right after sending so the reply's rows don't stack on them;
			// Destroy takes effect at the end of the frame.
			ConnectionManager.SendRequest("RECEIVE_GIFT_LIST", parameters);

			//delete old list
			for(int i = giftCodeContentList.childCount - 1;i >= 0; i--) {
				Destroy(giftCodeContentList.GetChild(i).gameObject);
			}
		}

		//bind data after success
		public void BindGiftList(SFSObject pars) {
			ISFSArray list = pars.GetSFSArray ("giftList");

			for (int i = 0; i < list.Count; i++) {
				// sfsItem is declared inside the loop, so each click delegate below captures its
				// own entry.
				ISFSObject sfsItem = list.GetSFSObject (i);

				//add to ingame list
				GameObject button = (GameObject)Instantiate(Resources.Load("Prefaps/GiftCode/BtnGiftCode"));
				// The object name doubles as the gift code so GetGiftCode_Success can locate the
				// row.
				button.name = sfsItem.GetUtfString ("giftCode");

				Game.GiftEntity entity = button.GetComponent<Game.GiftEntity> ();
				entity.txtTitle.text = sfsItem.GetUtfString ("title");
				entity.txtExpiredDate.text = "Hết hạn: " + sfsItem.GetUtfString ("expiredDate");

				//currency
				string currencyCode = sfsItem.GetUtfString ("currencyCode");
				// Only KMK and KMS pick a coin sprite; any other code keeps the prefab's image.
				if("KMK".Equals(currencyCode)) {
					entity.imgCoin.sprite = Resources.Load<Sprite>("Sprites/Coins/Krao");
				}else if("KMS".Equals(currencyCode)) {
					entity.imgCoin.sprite = Resources.Load<Sprite>("Sprites/Coins/Silling");
				}
				entity.txtCash.text = Commons.GetFriendlyNumber (sfsItem.GetDouble ("cash"));

				//event
				button.GetComponent<Button> ().onClick.AddListener (delegate {
					// Clicking a row claims its gift directly, with the same request the
					// typed-code path sends.
					GetGiftCode(sfsItem.GetUtfString ("giftCode") );
				});

				// SetParent keeps world scale by default, so local scale is reset to 1 afterward
				// to fit the list.
				button.transform.SetParent(giftCodeContentList.transform);
				button.transform.localScale = new Vector3(1, 1);
			}

			//check free cash and effect
			totalGiftCanReceive = list.Count;
		}
		//----------- Gift Code end -----------

		//----------- Free Cash Panel begin-----------
		public void FreeSiling_Show() {
			_show (freeSilingPanel);
		}

		public void FreeSiling_Close() {
			StartCoroutine (_hide (freeSilingPanel));
		}

		public void FreeSiling_Hide() {
			// GetWorldCorners fills bottom-left at index 0 and top-right at 2, so the test below
			// closes the panel only when the pointer lies outside that box. With corners (100,200)
			// and (500,600), a pointer at (50,300) is left of 100 and hides it, while (300,400)
			// keeps it open.
			Vector2 pos = Input.mousePosition;
			Vector3[] v = new Vector3[4];
			freeSilingContentList.GetWorldCorners(v);
			if (pos.x < v[0].x || pos.x > v[2].x || pos.y < v[0].y || pos.y > v[2].y) {
				StartCoroutine (_hide (freeSilingPanel));
			}
		}
		//----------- Free Cash Panel end-----------

		//----------- Sub panel show hide begin-----------
		public void FBInvite_Show() {
			// When the user is not logged in, login runs first and AuthCallBack loads the friends
			// on success.
			if (FB.IsLoggedIn) {
				LoadFBFriends ();
			} else {
				var perms = new List<string>(){"public_profile", "email", "user_friends"};
				FB.LogInWithReadPermissions(perms, AuthCallBack);
			}
		}

		public void FBInvite_Hide() {
			StartCoroutine (_hide (fbInvitePanel));
		}

		//----------- Gift Code ---------
		public void GiftCode_Show() {
			_show (giftCodePanel);
			// The panel always opens on the code-input tab.
			BtnTabGiftCodeClick (0);
		}

		public void GiftCode_CloseClick() {
			StartCoroutine (_hide (giftCodePanel));
		}

		public void BtnTabGiftCodeClick(int index) {
			// Index 0 shows the input tab and 1 the list; any other value hides both and sets both
			// tab images inactive.
			panelGiftCodeInput.SetActive (index == 0);
			panelGiftCodeList.SetActive (index == 1);

			//change image
			btnTabGiftCodeInput.GetComponentInChildren<Image> ().sprite = index == 0? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L-active"): Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L");
			btnTabGiftCodes.GetComponentInChildren<Image> ().sprite = index == 1? Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R-active"): Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R");
		}

		public void GiftCode_Hide() {
			// Tests the pointer against the panel's first child, the same content that _show and
			// _hide scale.
			RectTransform rect = giftCodePanel.transform.GetChild (0).GetComponent<RectTransform>();
			Vector2 pos = Input.mousePosition;
			Vector3[] v = new Vector3[4];
			rect.GetWorldCorners(v);
			if (pos.x < v[0].x || pos.x > v[2].x || pos.y < v[0].y || pos.y > v[2].y) {
				StartCoroutine (_hide (giftCodePanel));
			}
		}
		//-------- end Gift code -----------
		public void btnGiftCodeInput_Click() {
			// An empty field sends nothing and falls back to the outside-click close, which closes
			// the panel only when the pointer is outside the content.
			if(string.IsNullOrEmpty(txtGiftCode.text)) {
				//hide
				GiftCode_Hide();
				return;
			}
			// The code is sent trimmed and the panel closes without waiting; the server's message
			// appears later through ResponseReceived.
			GetGiftCode (txtGiftCode.text.Trim ());
			StartCoroutine (_hide (giftCodePanel));
		}
		// -------- Login Daily ---------
		public void LoginDaily_Show() {
			// Until the review check passes, the panel never opens.
			if (!GameUserData.IsAppReviewFinished ())
				return;
			
			LoginDailyPanel.SetActive (true);
			btnLoginDaily1day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-active");
			btnLoginDaily3day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
			btnLoginDaily7day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
			btnLoginDaily15day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
			btnLoginDaily30day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");

			//default
			btnLoginDaily1day.interactable = true;
			btnLoginDaily3day.interactable = false;
			btnLoginDaily7day.interactable = false;
			btnLoginDaily15day.interactable = false;
			btnLoginDaily30day.interactable = false;

			//selected
			if (GameUserData.GetBonusLoginCount () == 3) {
				btnLoginDaily1day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
				btnLoginDaily3day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-active");
				btnLoginDaily1day.interactable = false;
				btnLoginDaily3day.interactable = true;

			} else if (GameUserData.GetBonusLoginCount () == 7) {
				btnLoginDaily1day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
				btnLoginDaily7day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-active");
				btnLoginDaily1day.interactable = false;
				btnLoginDaily7day.interactable = true;

			} else if (GameUserData.GetBonusLoginCount () == 15) {
				btnLoginDaily1day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
				btnLoginDaily15day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-active");
				btnLoginDaily1day.interactable = false;
				btnLoginDaily15day.interactable = true;

			} else if (GameUserData.GetBonusLoginCount () == 30) {
				btnLoginDaily1day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-deactive");
				btnLoginDaily30day.image.sprite = Resources.Load<Sprite>("Sprites/Background/ppup-bnus-active");
				btnLoginDaily1day.interactable = false;
				btnLoginDaily30day.interactable = true;

				scrollLoginDaily.ScrollToRight ();
			}

			GameUserData.SetLoginDailyCount (0);

			_show (LoginDailyPanel);
		}

		public void LoginDaily_Hide() {
			StartCoroutine (_hide (LoginDailyPanel));
		}

		/// <summary>
		/// Activates the panel and puts it last among its siblings so it draws above them. Its
		/// first child is set to zero scale, and the helper coroutine is given Vector3.one and 0.3
		/// seconds to grow it.
		/// </summary>
		void _show(GameObject panel) {
			panel.SetActive (true);
			panel.transform.SetAsLastSibling ();

			GameObject panelContent = panel.transform.GetChild (0).gameObject;
			panelContent.transform.localScale = Vector3.zero;
			StartCoroutine (Commons.MoveObjectToPos (panelContent, panelContent.transform.position, Vector3.one, 0.3f, true));
		}
		/// <summary>
		/// Must run as a coroutine. The 0.4-second wait outlasts the 0.3-second animation, so the
		/// panel is deactivated only after the content has shrunk; shortening it would cut the
		/// animation off.
		/// </summary>
		IEnumerator _hide (GameObject panel) {
			GameObject _panelContent = panel.transform.GetChild (0).gameObject;
			_panelContent.transform.localScale = Vector3.one;
			StartCoroutine (Commons.MoveObjectToPos (_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f, true));

			yield return new WaitForSeconds (0.4f);

			panel.SetActive (false);
		}
		//----------- Sub panel show hide end-----------

		//----------- begin Facebook Invite -----------
		private void FBInitCallback() {
			if (FB.IsInitialized) {
				FB.ActivateApp ();
			}
		}

		private void FBShareLinkCallBack (IShareResult result) {
			// An error shows a message and a cancel does nothing; only a result with a post id
			// claims the share promotion, with count 1. The waiting indicator clears in every
			// case.
			if (!string.IsNullOrEmpty (result.Error)) {
				ModalPanel.Instance().Show ("Có lỗi xảy ra khi chia sẻ Facebook: " + result.Error);
			} else if (result.Cancelled) {
			} else if (!string.IsNullOrEmpty (result.PostId)) {
				GetPromotion (PromotionCode.FB_SHARE, 1);
			}
			Waiting.Stop ();
		}

		public void FBSendRequest() {
			var listSelected = new List<string> ();
			// Friends start selected, so rows the user never touched are all invited.
			for (int i = 0; i < facebookFriendsList.Count; i++) {
				if (facebookFriendsList [i].selected) {
					listSelected.Add (facebookFriendsList [i].id);
				}
			}

			FB.AppRequest (
				sfs.MySelf.GetVariable("DisplayName").GetStringValue() + GameUserData.GetFBInviteMessage(), 
				listSelected,
				null,
				null, null, "Syrevia", GameUserData.GetFBInviteTitle(), delegate(IAppRequestResult result) {
					Debug.Log(result.RawResult);
					bool android_cancelled = result.Cancelled;
					if(android_cancelled) {
					} else if (!string.IsNullOrEmpty (result.Error)) {
						ModalPanel.Instance().Show ("Có lỗi!!!");
					}else {

						// The raw result is parsed again to read the recipients under the to
						// field.
						JSONObject dicResult = new JSONObject(result.RawResult);
						if(dicResult.HasField("to")) {
							// Quotes are stripped from the field's text and the rest is split on
							// commas, one piece per recipient: the text 111,222 gives 2 pieces and
							// GetPromotion(FB_INVITE, 2).
							string temp = dicResult ["to"].ToString().Replace("\"", string.Empty);
							string[] friends = temp.Split(',');
							if(friends.Length > 0) {
								GetPromotion (PromotionCode.FB_INVITE, friends.Length);
							}
						}

					}
				});
		}

		private void InitCallback ()
		{
			if (FB.IsInitialized) {
				// Signal an app activation App Event
				FB.ActivateApp ();
			}
		}

		private void OnHideUnity (bool isGameShown)
		{
			// Time is frozen while the game is hidden and restored to normal speed when it is
			// shown again.
			if (!isGameShown) {
				Time.timeScale = 0;
			} else {
				Time.timeScale = 1;
			}
		}

		private void AuthCallBack (IResult result)
		{
			// An error shows a failure message and a cancel does nothing; otherwise friends load
			// only if the login actually took effect.
			if (result.Error != null) {
				Debug.Log("result.Error " + result.Error);
				ModalPanel.Instance().Show ("Đăng nhập facebook thất bại. Vui lòng thử lại!", "Lỗi đăng nhập");
			} else if (!result.Cancelled) {
				if (FB.IsLoggedIn) {
					// Just because we asked for them doesn't mean we'll get them.
					LoadFBFriends();
				} else {
					ModalPanel.Instance().Show ("Đăng nhập facebook thất bại. Vui lòng thử lại!!", "Lỗi đăng nhập");
				}
			}

			Waiting.Stop ();
		}

		//------- load list friend begin--------
		private void LoadFBFriends() {
			// The panel opens before the friends request, and its rows fill in when the callback
			// runs.
			_show (fbInvitePanel);

			GetFacebookInviteFriends ();
		}

		private void GetFacebookInviteFriends() {
			FB.API("me/invitable_friends?id,name,picture.width(80).height(80)", HttpMethod.GET, FacebookInviteFriendsCallback);
		}

		private void FacebookInviteFriendsCallback (IResult result) {

			// Old rows are removed and facebookFriendsListObj restarts empty on success and error
			// alike; facebookFriendsList is rebuilt only when there is no error.
			foreach (Transform item in fbFriendsListPanel.transform) {
				Destroy (item.gameObject);
			}
			facebookFriendsListObj = new List<GameObject>();

			if (result.Error == null) {
				var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

				List<object> friends = new List<object>();
				facebookFriendsList = new List<FacebookFriendItem>();
				// A missing or empty data list gives no rows, leaving the panel empty.
				if (Utilities.TryGetValue (dict, "data", out friends) && friends.Count > 0) {
					for (int i = 0; i < friends.Count; i++) {

						// Each entry is expected to hold id, name and picture.data.url; these
						// casts throw if the shape differs.
						var entry = (Dictionary<string, object>)friends [i];
						var picture = (Dictionary<string, object>)entry ["picture"];
						var data = (Dictionary<string, object>)picture ["data"];

						FacebookFriendItem item = new FacebookFriendItem ();
						item.id = (string)entry ["id"];
						item.name = (string)entry ["name"];
						item.url = (string)data ["url"];
						// Every friend starts selected, matching the btn_ok sprite set on its row.
						item.selected = true;
						item.inviteClick = new Button.ButtonClickedEvent ();
						// item is declared inside the loop, so each listener toggles its own
						// friend's id.
						item.inviteClick.AddListener (() => {
							FBFrienndsChangeState (item.id);
						});
						facebookFriendsList.Add (item);
					}
				}

				for (int i = 0; i < facebookFriendsList.Count; i++) {
					GameObject button = (GameObject)Instantiate(Resources.Load("Prefaps/btnFacebookFriends"));

					FBFriendEntity entity = button.GetComponent<FBFriendEntity> ();
					entity.id = facebookFriendsList [i].id;
					entity.frname.text = facebookFriendsList [i].name;
					entity.button = button.GetComponent<Button> ();
					// The row's onClick is replaced by the item's event, so the toggle listener
					// added above becomes the click handler.
					entity.button.onClick = facebookFriendsList [i].inviteClick;
					entity.check.image.sprite = Resources.Load<Sprite>("Sprites/Button/btn_ok");
	
					button.transform.SetParent (fbFriendsListPanel.transform);
					button.transform.localScale = new Vector3(1, 1, 0.0f);

					facebookFriendsListObj.Add (button);

					// Avatars load asynchronously by row index, so rows show their names before
					// the images arrive.
					StartCoroutine (LoadFbAvatar (i, facebookFriendsList[i].url));
				}
			} else {
				ModalPanel.Instance().Show ("Đăng nhập facebook thất bại. Vui lòng thử lại!!!", "Lỗi đăng nhập");
			}
		}

		/// <summary>
		/// Toggles every entry whose id matches and swaps its row's sprite between btn_ok and
		/// btn_cancel, using the same index in facebookFriendsListObj.
		/// </summary>
		public void FBFrienndsChangeState (string id) {
			Debug.Log ("FBFrienndsChangeState " + id);
			for (var i = 0; i < facebookFriendsList.Count; i++) {
				if (facebookFriendsList[i].id == id) {
					facebookFriendsList [i].selected = !facebookFriendsList [i].selected;
					FBFriendEntity entity = facebookFriendsListObj [i].GetComponent<FBFriendEntity> ();
					entity.check.image.sprite = Resources.Load<Sprite>(facebookFriendsList[i].selected ? "Sprites/Button/btn_ok" : "Sprites/Button/btn_cancel");
				}
			}
		}

		IEnumerator LoadFbAvatar(int index, string url) {
			// The list is captured when loading starts. If the rows were rebuilt in the meantime,
			// this old list's rows are destroyed, which Unity reports as null, so the image is not
			// applied to the new rows.
			List<GameObject> rows = facebookFriendsListObj;
			WWW www = new WWW (url);
			yield return www;

			if (rows.Count > index
				&& rows [index] != null) {

				FBFriendEntity entity = rows [index].GetComponent<FBFriendEntity> ();
				// The sprite covers the whole downloaded texture, with its pivot at the
				// bottom-left corner.
				entity.avatar.sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0, 0));
			}
			www.Dispose ();
		}
		//------- load list friend end--------
		//----------- end Facebook Invite -----------

		IEnumerator _freeCashEffect() {
			// Alternates between a step toward 1.2 and a step back to 1, each lasting 0.5 seconds
			// and awaited before the next.
			bool isScaleUp = true;

			GameObject g = btnFreeCash.gameObject;
			// Reads the backing field each half-cycle, so a count dropping to zero ends the loop
			// after the current step finishes.
			while (_totalGiftCanReceive > 0) {
				if (isScaleUp) {
					yield return StartCoroutine (Commons.MoveObjectToLocalPos (g, g.transform.localPosition, new Vector3 (1.2f, 1.2f, 1.2f), 0.5f, true));
					isScaleUp = false;
				} else {
					yield return StartCoroutine (Commons.MoveObjectToLocalPos (g, g.transform.localPosition, new Vector3 (1f, 1f, 1f), 0.5f, true));
					isScaleUp = true;
				}
			}

			// A final return to scale 1 runs unawaited, and clearing the handle lets the next
			// positive count start a new pulse.
			StartCoroutine (Commons.MoveObjectToLocalPos (g, g.transform.localPosition, new Vector3 (1f, 1f, 1f), 0.5f, true));
			cFreeCash = null;
		}
	}
}
