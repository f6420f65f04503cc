/*
 * Runs a reward-exchange window where players spend their Xu balance on mobile top-up cards or
 * products, and view their trade history. On Awake it registers a single SmartFox
 * extension-response handler and requests the DOI_THUONG config group, whose URLs and minimum
 * balance drive every later HTTP call. Show fetches the product and card lists once into their UI
 * holders. Clicking an item checks the balance, asks for confirmation, then requests a token from
 * the server; OnResponse routes the reply by actionType to a coroutine that posts the trade with
 * that token as a bearer header. Results open a card or product popup, and the history tab is
 * filled the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using Sfs2X.Core;
using SimpleJSON;

namespace Syrevia
{
    public class King7DoiThuong : MonoBehaviour
    {
        #region VARIABLE
        #region MAIN PANEL
        /// <summary>
        /// Root of the window, switched on by _show and off by _close; goMainBackground is the part
        /// whose scale is animated.
        /// </summary>
        public GameObject goMainPanel;
        public GameObject goMainBackground;
        /// <summary>
        /// Main tab buttons in the order card exchange, product exchange, history; each button's
        /// first child is the highlight for the selected tab.
        /// </summary>
        public Button[] tab;
        public GameObject cntNoItem;
        public GameObject cntDoiThe;
        public GameObject cntDoiQua;
        public GameObject cntLichSu;
        #endregion
        #region DOI THE
        public GameObject cntDoiThe_CardListHolder;
        /// <summary>
        /// Provider tab buttons, indexed MB 0, VT 1, VN 2, BIT 3 by OnDoiTheChangeTab and
        /// highlighted through their first child.
        /// </summary>
        public Button[] tabDoiThe;
        #endregion
        #region DOI QUA
        public GameObject cntDoiQua_ProductListHolder;
        #endregion
        #region LICH SU GIAO DICH
        public GameObject cntLichSu_TradeListHolder;
        #endregion
        #region MOBILE CARD POPUP
        public GameObject goMobileCardPanel;
        public GameObject goMobileCardBackground;
        public Text txtMC_Cash;
        public Text txtMC_Serial;
        public Text txtMC_Code;
        public Text txtMC_Expire;
        public Image imgMC_Provider;
        #endregion
        #region PRODUCT POPUP
        public GameObject goProductPanel;
        public GameObject goProductBackground;
        public Text txtPName;
        public Image imgPAvatar;
        public Text txtPCode;
        #endregion
        #region PRIVATE VAR
        private SmartFox sfs;
        /// <summary>
        /// Prefix joined to each path below to build the request URLs; all of them stay empty until
        /// LoadConfig runs.
        /// </summary>
        private string base_url = string.Empty;
        private string card_list_url = string.Empty;
        private string trade_card_url = string.Empty;
        private string trade_list_url = string.Empty;
        private string product_list_url = string.Empty;
        private string trade_product_url = string.Empty;
        /// <summary>
        /// Last parsed JSON reply, overwritten by whichever list or trade coroutine parses next.
        /// </summary>
        private JSONNode _data;
        /// <summary>
        /// Balance the player must keep beyond an item's price, read from MIN_CASH; zero until the
        /// config arrives.
        /// </summary>
        private double minTradeCash = 0;
        /// <summary>
        /// Set once the product and card lists have been requested, so later opens skip the fetch;
        /// a failed download resets it.
        /// </summary>
        private bool isLoaded;
        #endregion

        #endregion

        #region Unity Actions
        // Use this for initialization
        void Awake()
        {
            // Without an initialized connection no handler is added and no config is requested, so
            // sfs stays null and OnDestroy skips the removal.
            if (!Scripts.Network.ConnectionManager.IsInitialized)
            {
                return;
            }

            sfs = Scripts.Network.ConnectionManager.Connection;
            // One handler serves every extension response this client receives, so OnResponse has
            // to filter by command.
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);

            isLoaded = false;
            // The config reply must arrive before Show fetches lists or a trade posts, because the
            // URLs are built from it.
            GetConfig();
        }

        private void OnDestroy()
        {
            if (sfs != null)
            {
                // Removes the handler so responses stop reaching a destroyed component.
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            }
        }
        #endregion

        #region Main Tab
        /// <summary>
        /// Hides every content panel, highlights only tab idx, then shows that tab's panel. An idx
        /// outside 0 to 2 leaves all four panels hidden.
        /// </summary>
        public void OnTabChange(int idx)
        {
            cntNoItem.SetActive(false);
            cntDoiThe.SetActive(false);
            cntLichSu.SetActive(false);
            cntDoiQua.SetActive(false);

            for (int i = 0; i < tab.Length; i++)
            {
                if (i == idx)
                {
                    tab[i].transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    tab[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            switch (idx)
            {
                case 0:
                    {
                        cntDoiThe.SetActive(true);
                        // Opening the card tab always resets the provider filter to MB.
                        OnDoiTheChangeTab("MB");
                    }
                    break;
                case 1:
                    {
                        cntDoiQua.SetActive(true);
                    }
                    break;
                case 2:
                    {
                        cntLichSu.SetActive(true);
                        // History is requested again every time this tab opens; the reply is
                        // handled by TradeListResponse.
                        GetTradeList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks the balance against price plus minimum, then asks for confirmation before
        /// TradeCardConfirm runs. With kmkCash 50000 and minTradeCash 10000, the player needs at
        /// least 60000 Xu.
        /// </summary>
        private void TradeCard_OnClick(string commodityCode, double kmkCash, string provider, double vndCash)
        {
            double totalCash = kmkCash + minTradeCash;

            // UserCash is read from the user variables at click time.
            if (sfs.MySelf.GetVariable("UserCash").GetDoubleValue() < totalCash)
            {
                ModalPanel.Instance().Show(string.Format("Bạn phải có tối thiểu {0:N0} {1} để đổi thẻ này!!!", totalCash, "Xu"));
                return;
            }

            string pName = string.Empty;
            // Only the codes VT, VN and MB get a display name for the message; any other code
            // leaves the name empty.
            switch (provider)
            {
                case "VT":
                    {
                        pName = "Viettel";
                    }
                    break;
                case "VN":
                    {
                        pName = "Vinaphone";
                    }
                    break;
                case "MB":
                    {
                        pName = "Mobifone";
                    }
                    break;
            }
            // Placeholders: {0} is the provider name, {1} the face value in VND and {2} the price
            // in Xu; both numbers are formatted by Commons.GetFriendlyNumber.
            string msg = string.Format("Bạn có chắc chắn muốn dùng {2} Xu để đổi thẻ {0} mệnh giá {1} VND không?", pName, Commons.GetFriendlyNumber(vndCash), Commons.GetFriendlyNumber(kmkCash));
            // Confirming runs TradeCardConfirm; cancelling does nothing.
            ModalPanel.Instance().Show(msg, "Thông báo", false, "OK", "Hủy", delegate ()
            {
                TradeCardConfirm(commodityCode);
            }, null);
        }

        /// <summary>
        /// Requests a trade token from the server. The reply echoes actionType Trade, so OnResponse
        /// routes it to TradeCardResponse, and OnResponse also stops the Waiting started here.
        /// </summary>
        private void TradeCardConfirm(string commodityCode)
        {
            Waiting.Start();

            ISFSObject param = SFSObject.NewInstance();
            param.PutUtfString("id", commodityCode);
            param.PutUtfString("actionType", "Trade");
            Scripts.Network.ConnectionManager.SendRequest("GET_TRADE_CARD_TOKEN", param);
        }

        /// <summary>
        /// Same balance check and confirmation as for cards, but using the product price and title.
        /// </summary>
        private void TradeProduct_OnClick(string commodityCode, double cash, string pName)
        {
            double totalCash = cash + minTradeCash;

            if (sfs.MySelf.GetVariable("UserCash").GetDoubleValue() < totalCash)
            {
                ModalPanel.Instance().Show(string.Format("Bạn phải có tối thiểu {0:N0} {1} để đổi vật phẩm này!!!", totalCash, "Xu"));
                return;
            }

            string msg = string.Format("Bạn có chắc chắn muốn dùng {1} {2} để đổi vật phẩm '{0}' không?", pName, Commons.GetFriendlyNumber(cash), "Xu");
            ModalPanel.Instance().Show(msg, "Thông báo", false, "OK", "Hủy", delegate ()
            {
                TradeProductConfirm(commodityCode);
            }, null);
        }

        private void TradeProductConfirm(string commodityCode)
        {
            Waiting.Start();

            ISFSObject param = SFSObject.NewInstance();
            param.PutUtfString("id", commodityCode);
            param.PutUtfString("actionType", "Trade_Product");
            // Uses the same command as card trades; actionType Trade_Product routes the reply to
            // TradeProductResponse.
            Scripts.Network.ConnectionManager.SendRequest("GET_TRADE_CARD_TOKEN", param);
        }
        #endregion

        #region MOBILE CARD POPUP ACTIONS
        public void copySerial()
        {
            // TextEditor is used only as a way to reach the system clipboard. The label's prefix
            // is left out so the bare serial can be pasted.
            TextEditor editor = new TextEditor();
            editor.content = new GUIContent(txtMC_Serial.text.Replace("Serial: ", string.Empty));
            editor.SelectAll();
            editor.Copy();
            ModalPanel.Instance().Show("Serial đã được sao chép vào bộ nhớ đệm.", "COPY SERIAL");
        }
        /// <summary>
        /// Strips the prefix written in _postTradeCard; the two prefix strings must stay identical,
        /// or the prefix ends up on the clipboard.
        /// </summary>
        public void copyCode()
        {
            TextEditor editor = new TextEditor();
            editor.content = new GUIContent(txtMC_Code.text.Replace("Mã thẻ: ", string.Empty));
            editor.SelectAll();
            editor.Copy();
            ModalPanel.Instance().Show("Mã thẻ đã được sao chép vào bộ nhớ đệm.", "COPY CODE");
        }
        #endregion

        #region RESPONSE
        /// <summary>
        /// Routes replies by cmd, and token replies also by actionType. GET_CONFIG is accepted only
        /// for the DOI_THUONG group. Waiting.Stop runs after every response, including commands
        /// handled nowhere here.
        /// </summary>
        private void OnResponse(BaseEvent evt)
        {
            string cmd = evt.Params["cmd"] as string;
            ISFSObject pars = evt.Params["params"] as SFSObject;

            switch (cmd)
            {
                case "GET_CONFIG":
                    {
                        string groupKey = pars.GetUtfString("configGroupKey");
                        if ("DOI_THUONG".Equals(groupKey))
                        {
                            LoadConfig(pars);
                        }
                    }
                    break;
                case "GET_TRADE_CARD_TOKEN":
                    {
                        string actionType = pars.GetUtfString("actionType");

                        if ("Trade".Equals(actionType))
                        {
                            TradeCardResponse(pars);
                        }
                        else if ("TradeList".Equals(actionType))
                        {
                            TradeListResponse(pars);
                        }
                        else if ("Trade_Product".Equals(actionType))
                        {
                            TradeProductResponse(pars);
                        }
                    }
                    break;
            }

            Waiting.Stop();
        }
        #endregion

        #region CONFIG TRADE
        /// <summary>
        /// Requests the DOI_THUONG config group; LoadConfig reads the reply.
        /// </summary>
        private void GetConfig()
        {
            ISFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutUtfString("configGroupKey", "DOI_THUONG");
            Scripts.Network.ConnectionManager.SendRequest("GET_CONFIG", sfsObject);
        }

        /// <summary>
        /// Keys and values arrive as parallel arrays matched by index. Unknown keys are ignored,
        /// and a repeated key keeps its last value.
        /// </summary>
        private void LoadConfig(ISFSObject pars)
        {
            List<string> arrConfigKey = new List<string>(pars.GetUtfStringArray("arrConfigKey"));
            List<string> arrConfigValue = new List<string>(pars.GetUtfStringArray("arrConfigValue"));

            for (int i = 0; i < arrConfigKey.Count; i++)
            {
                if ("BASE_URL".Equals(arrConfigKey[i]))
                {
                    base_url = arrConfigValue[i];
                }
                else if ("CARD_LIST_URL".Equals(arrConfigKey[i]))
                {
                    card_list_url = arrConfigValue[i];
                }
                else if ("TRADE_CARD_URL".Equals(arrConfigKey[i]))
                {
                    trade_card_url = arrConfigValue[i];
                }
                else if ("TRADE_LIST_URL".Equals(arrConfigKey[i]))
                {
                    trade_list_url = arrConfigValue[i];
                }
                else if ("MIN_CASH".Equals(arrConfigKey[i]))
                {
                    minTradeCash = Convert.ToDouble(arrConfigValue[i]);
                }
                else if ("PRODUCT_LIST_URL".Equals(arrConfigKey[i]))
                {
                    product_list_url = arrConfigValue[i];
                }
                else if ("TRADE_PRODUCT_URL".Equals(arrConfigKey[i]))
                {
                    trade_product_url = arrConfigValue[i];
                }
            }
        }
        #endregion

        #region RESPONSE
        /// <summary>
        /// A false status ends here with an error message. Otherwise message carries the bearer
        /// token and id carries the commodity code for the HTTP post.
        /// </summary>
        private void TradeCardResponse(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                return;
            }
            string commodityCode = pars.GetUtfString("id");
            string token = pars.GetUtfString("message");
            StartCoroutine(_postTradeCard(token, commodityCode));
        }

        private IEnumerator _postTradeCard(string token, string commodityCode)
        {
            Waiting.Start();

            string url = base_url + trade_card_url;
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Content-Type", "application/json");
            // The token from the server's reply authorizes this one request.
            postHeader.Add("Authorization", "Bearer " + token);

            JSONNode postJson = new JSONClass();
            Debug.Log("commodityCode:" + commodityCode);
            postJson.Add("commodityCode", commodityCode);
            // SimpleJSON writes values as strings. The Replace below turns the quantity "1" into
            // a number and leaves the other values as text.
            postJson.Add("quantity", "1");
            postJson.Add("paidCCY", "KMK");
            postJson.Add("userId", sfs.MySelf.GetVariable("UserID").GetStringValue());
            string sJson = postJson.ToString().Replace("\"quantity\":\"1\"", "\"quantity\":1");
            byte[] formData = System.Text.Encoding.UTF8.GetBytes(sJson);
            WWW data = new WWW(url, formData, postHeader);
            yield return data;
            Debug.Log(data);
            if (data.error != null)
            {
                // The status code comes from the STATUS response header. Codes 500, 401 and 403
                // show the server's body text; any other failure shows a generic message.
                int res_code = Commons.parseResponseCode(data.responseHeaders.ContainsKey("STATUS") ? data.responseHeaders["STATUS"] : null);
                if (res_code == 500 || res_code == 401 || res_code == 403)
                {
                    ModalPanel.Instance().Show(data.text);
                }
                else
                {
                    ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                }
                Debug.Log(data.error);
                Debug.Log("postJson: " + sJson);
                yield break;
            }

            _data = JSON.Parse(data.text);
            // Only the first entry of cards is shown, even if the reply lists more.
            var card = _data["cards"][0];
            txtMC_Cash.text = Commons.GetFriendlyNumber(card["amount"].AsDouble) + " VND";//amount
            txtMC_Serial.text = "Serial: " + card["serial"].Value;
            txtMC_Code.text = "Mã thẻ: " + card["code"].Value;
            txtMC_Expire.text = "Hết hạn: " + card["expired"].Value;

            string provider = card["provider"].Value;//provider
            // The sprite changes only for VT, VN and MB; any other code keeps the sprite from the
            // previous card.
            switch (provider)
            {
                case "VT":// viettel
                    {
                        imgMC_Provider.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-viettel");
                    }
                    break;
                case "VN":// vinaphone
                    {
                        imgMC_Provider.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-vina");
                    }
                    break;
                case "MB":// mobifone
                    {
                        imgMC_Provider.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-mobi");
                    }
                    break;
            }
            _mobileCard_Show();

            Waiting.Stop();
        }

        /// <summary>
        /// Mirrors TradeCardResponse, but starts the product post.
        /// </summary>
        private void TradeProductResponse(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                return;
            }
            string commodityCode = pars.GetUtfString("id");
            string token = pars.GetUtfString("message");
            StartCoroutine(_postTradeProduct(token, commodityCode));
        }

        private IEnumerator _postTradeProduct(string token, string commodityCode)
        {
            Waiting.Start();

            string url = base_url + trade_product_url;
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Content-Type", "application/json");
            postHeader.Add("Authorization", "Bearer " + token);

            JSONNode postJson = new JSONClass();
            postJson.Add("commodityCode", commodityCode);
            postJson.Add("payingCCY", "KMK");
            postJson.Add("userId", sfs.MySelf.GetVariable("UserID").GetStringValue());
            byte[] formData = System.Text.Encoding.UTF8.GetBytes(postJson.ToString());
            WWW data = new WWW(url, formData, postHeader);
            yield return data;
            if (data.error != null)
            {
                int res_code = Commons.parseResponseCode(data.responseHeaders.ContainsKey("STATUS") ? data.responseHeaders["STATUS"] : null);
                if (res_code == 500 || res_code == 401 || res_code == 403)
                {
                    ModalPanel.Instance().Show(data.text);
                }
                else
                {
                    ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                }
                Debug.Log(data.error);
                Debug.Log("url:" + url);
                Debug.Log("postJson: " + postJson.ToString());
                yield break;
            }

            // The reply carries only deliveryCode; the name and image are taken from the matching
            // entry in the product list.
            JSONNode product = JSON.Parse(data.text);
            string code = product["deliveryCode"].Value;

            // Finds the entry by commodity code. If none matches, the name, code and image all
            // keep their previous values.
            for (int i = 0; i < cntDoiQua_ProductListHolder.transform.childCount; i++)
            {
                var obj = cntDoiQua_ProductListHolder.transform.GetChild(i);
                var entity = obj.GetComponent<ProductEntity>();
                if (entity.CommodityCode == commodityCode)
                {
                    txtPName.text = entity.txtName.text;
                    txtPCode.text = "Mã đổi: " + code;
                    imgPAvatar.sprite = entity.imgAvatar.sprite;
                    break;
                }
            }

            _product_Show();

            Waiting.Stop();
        }

        /// <summary>
        /// Clears the history rows before the fetch, so each opening shows only the fresh result.
        /// </summary>
        private void TradeListResponse(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                ModalPanel.Instance().Show("Có lỗi sảy ra. Mời bạn thử lại sau!!!");
                return;
            }
            string token = pars.GetUtfString("message");

            //--- CLEAR ALL ITEM --
            for (int k = cntLichSu_TradeListHolder.transform.childCount - 1; k >= 0; k--)
            {
                // Destroy takes effect at the end of the frame, so the rows are gone before the
                // web reply is handled.
                Destroy(cntLichSu_TradeListHolder.transform.GetChild(k).gameObject);
            }
            //--- END CLEAR ALL ITEM --
            StartCoroutine(_postTradeList(token));
        }

        private IEnumerator _postTradeList(string token)
        {
            Waiting.Start();
            string url = base_url + trade_list_url;
            Dictionary<string, string> postHeader = new Dictionary<string, string>();
            postHeader.Add("Authorization", "Bearer " + token);
            // No body is passed; only the Authorization header goes with the request.
            WWW data = new WWW(url,null, postHeader);
            yield return data;
            if (data.error != null)
            {
                ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                Debug.Log(data.error);
                yield break;
            }

            _data = JSON.Parse(data.text);

            // Adds one row for each element of items.
            for (int i = 0; i < _data["items"].Count; i++)
            {
                GameObject _gItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/TradeHistoryItem"));
                MobileCardListEntity item = _gItem.GetComponent<MobileCardListEntity>();
                item.SetInfo(_data["items"][i]);
                _gItem.transform.SetParent(cntLichSu_TradeListHolder.transform);
                _gItem.transform.localScale = Vector3.one;
            }
            // Pads the list to six rows with empty placeholders: two items give four empty rows,
            // and eight items give none.
            for (int i = _data["items"].Count; i < 6; i++)
            {
                GameObject _gItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/TradeHistoryItem"));
                MobileCardListEntity item = _gItem.GetComponent<MobileCardListEntity>();
                item.SetInfoNone();
                _gItem.transform.SetParent(cntLichSu_TradeListHolder.transform);
                _gItem.transform.localScale = Vector3.one;
            }

            Waiting.Stop();
        }
        #endregion

        #region SHOW - CLOSE
        public void Show()
        {
            StartCoroutine(_show());
        }

        /// <summary>
        /// The background's scale is set to zero, then handed to Commons.MoveObjectToPos with a
        /// target of Vector3.one and 0.3 seconds.
        /// </summary>
        private IEnumerator _show()
        {
            goMainPanel.SetActive(true);
            goMainBackground.transform.localScale = Vector3.zero;
            StartCoroutine(Commons.MoveObjectToPos(goMainBackground, goMainBackground.transform.position, Vector3.one, 0.3f, true));
            // If GameUserData has no exchange URL, only the empty-state panel is shown and all tab
            // content stays hidden.
            if (!string.IsNullOrEmpty(GameUserData.GetWebDoiThuongUrl()))
            {
                if (!isLoaded)
                {
                    Waiting.Start();
                    // Products are bound before cards. The lists are fetched until an open gets
                    // both, because isLoaded caches them and a failed fetch clears it.
                    isLoaded = true;
                    yield return StartCoroutine(BindProduct());
                    yield return StartCoroutine(BindCardMobile());
                    Waiting.Stop();
                }
                // Opens the card tab every time the window is shown, after the lists are in place.
                OnTabChange(0);
            }
            else
            {
                cntNoItem.SetActive(true);
                cntDoiThe.SetActive(false);
                cntLichSu.SetActive(false);
                cntDoiQua.SetActive(false);
            }
        }

        public void Close()
        {
            StartCoroutine(_close());
        }

        private IEnumerator _close()
        {
            // The panel is switched off only after the closing animation coroutine finishes.
            yield return StartCoroutine(Commons.MoveObjectToPos(goMainBackground, goMainBackground.transform.position, Vector3.zero, 0.3f, true));
            goMainPanel.SetActive(false);
        }
        #endregion

        #region MOBILE CARD POPUP ACTIONS
        /// <summary>
        /// Opens the card popup with the same scale animation as the main window.
        /// </summary>
        private void _mobileCard_Show()
        {
            goMobileCardPanel.SetActive(true);
            goMobileCardBackground.transform.localScale = Vector3.zero;
            StartCoroutine(Commons.MoveObjectToPos(goMobileCardBackground, goMobileCardBackground.transform.position, Vector3.one, 0.3f, true));
        }
        public void MobileCard_Close()
        {
            StartCoroutine(_mobileCard_Close());
        }
        private IEnumerator _mobileCard_Close()
        {
            yield return StartCoroutine(Commons.MoveObjectToPos(goMobileCardBackground, goMobileCardBackground.transform.position, Vector3.zero, 0.3f, true));
            goMobileCardPanel.SetActive(false);
        }
        #endregion

        #region PRODUCT POPUP ACTIONS
        /// <summary>
        /// Opens the product popup the same way as the card popup.
        /// </summary>
        private void _product_Show()
        {
            goProductPanel.SetActive(true);
            goProductBackground.transform.localScale = Vector3.zero;
            StartCoroutine(Commons.MoveObjectToPos(goProductBackground, goProductBackground.transform.position, Vector3.one, 0.3f, true));
        }
        public void Product_Close()
        {
            StartCoroutine(_product_Close());
        }
        private IEnumerator _product_Close()
        {
            yield return StartCoroutine(Commons.MoveObjectToPos(goProductBackground, goProductBackground.transform.position, Vector3.zero, 0.3f, true));
            goProductPanel.SetActive(false);
        }
        #endregion

        #region bind card mobile list
        /// <summary>
        /// Clears the card list, downloads the catalogue from the card list URL and adds one entry
        /// per array element. A failed download shows an error, resets isLoaded and stops Waiting;
        /// a reply that does not parse adds nothing.
        /// </summary>
        private IEnumerator BindCardMobile()
        {
            //--- CLEAR ALL ITEM --
            for (int k = cntDoiThe_CardListHolder.transform.childCount - 1; k >= 0; k--)
            {
                Destroy(cntDoiThe_CardListHolder.transform.GetChild(k).gameObject);
            }
            //--- END CLEAR ALL ITEM --

            string url = base_url + card_list_url;
            WWW www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                Debug.Log(www.error);
                isLoaded = false;
                Waiting.Stop();
                yield break;
            }

            _data = JSON.Parse(www.text);

            if (_data == null)
                yield break;
            for (int i = 0; i < _data.Count; i++)
            {
                bindCardMobileItem(_data[i]);
            }

        }
        #endregion

        #region bind product list
        /// <summary>
        /// Works like BindCardMobile but for products, except that each entry is bound in its own
        /// coroutine.
        /// </summary>
        private IEnumerator BindProduct()
        {
            //--- CLEAR ALL ITEM --
            for (int k = cntDoiQua_ProductListHolder.transform.childCount - 1; k >= 0; k--)
            {
                Destroy(cntDoiQua_ProductListHolder.transform.GetChild(k).gameObject);
            }
            //--- END CLEAR ALL ITEM --

            string url = base_url + product_list_url;
            WWW www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                ModalPanel.Instance().Show("Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
                Debug.Log(www.error);
                isLoaded = false;
                Waiting.Stop();
                yield break;
            }

            _data = JSON.Parse(www.text);

            if (_data == null)
                yield break;
            for (int i = 0; i < _data.Count; i++)
            {
                // These coroutines are not awaited, and each one parents its entry only after
                // yielding at least once, so BindProduct returns before the entries appear in the
                // holder.
                StartCoroutine(bindProductItem(_data[i]));
            }

        }

        /// <summary>
        /// Builds one card entry from a catalogue item: the provider from description.provider, the
        /// face value from oriValue and the price from prices.KMK.
        /// </summary>
        private void bindCardMobileItem(JSONNode _item)
        {
            GameObject _g = Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/MobileCardEntity"));
            MobileCardEntity item = _g.GetComponent<MobileCardEntity>();
            string provider = _item["description"]["provider"].Value;
            double vndCash = _item["oriValue"].AsDouble;
            double kmkCash = _item["prices"]["KMK"].AsDouble;
            string _commodityCode = _item["commodityCode"].Value;
            item.SetInfo(provider, vndCash, kmkCash, _commodityCode);
            // The lambda captures this call's own locals, so each button trades its own card.
            item.GetComponent<Button>().onClick.AddListener(() => { TradeCard_OnClick(_commodityCode, kmkCash, provider, vndCash); });
            _g.transform.SetParent(cntDoiThe_CardListHolder.transform);
            _g.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Reads the title, image URL, KMK price and commodity code, waits on whatever SetInfo
        /// returns, then wires the click handler and parents the entry.
        /// </summary>
        private IEnumerator bindProductItem(JSONNode _item)
        {
            GameObject _gItem = GameObject.Instantiate(Resources.Load<GameObject>("Prefaps/DoiThuong/ProductEntity"));
            ProductEntity item = _gItem.GetComponent<ProductEntity>();
            string pName = _item["description"]["title"].Value;
            string pAvatarUrl = _item["description"]["url"].Value;
            double pCash = _item["prices"]["KMK"].AsDouble;
            string _commodityCode = _item["commodityCode"].Value;
            yield return item.SetInfo(pName, pCash, pAvatarUrl, _commodityCode);
            item.GetComponent<Button>().onClick.AddListener(() => { TradeProduct_OnClick(_commodityCode, pCash, pName); });
            _gItem.transform.SetParent(cntDoiQua_ProductListHolder.transform);
            _gItem.transform.localScale = Vector3.one;
        }
        #endregion

        #region đổi thẻ
        /// <summary>
        /// Highlights the provider tab and passes the provider to every card entry's SetActive. An
        /// unrecognised code highlights tab 0 but still passes the code itself.
        /// </summary>
        public void OnDoiTheChangeTab(string provider)
        {
            int idx = 0;
            switch (provider)
            {
                case "MB":
                    idx = 0;
                    break;
                case "VT":
                    idx = 1;
                    break;
                case "VN":
                    idx = 2;
                    break;
                case "BIT":
                    idx = 3;
                    break;
            }

            for (int i = 0; i < tabDoiThe.Length; i++)
            {
                tabDoiThe[i].transform.GetChild(0).gameObject.SetActive(i == idx);
            }

            for (int i = 0; i < cntDoiThe_CardListHolder.transform.childCount; i++)
            {
                var obj = cntDoiThe_CardListHolder.transform.GetChild(i);
                var item = obj.GetComponent<MobileCardEntity>();

                item.SetActive(provider);
            }
        }
        #endregion

        #region action get trade list
        /// <summary>
        /// Requests a token with no id; actionType TradeList routes the reply to TradeListResponse.
        /// </summary>
        private void GetTradeList()
        {
            Waiting.Start();
            ISFSObject param = SFSObject.NewInstance();
            param.PutUtfString("actionType", "TradeList");
            Scripts.Network.ConnectionManager.SendRequest("GET_TRADE_CARD_TOKEN", param);
        }
        #endregion
    }
}
