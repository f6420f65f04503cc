/*
 * Runs a five-card mini poker spin panel over a SmartFox connection. ShowPopup attaches
 * ResponseReceived and requests the game state, and FixedUpdate dispatches queued network events
 * so replies are handled on Unity's main thread. Quay, called directly or every three seconds by
 * AutoSpin, checks the user's cash against the stake, starts the card animations and sends the
 * spin request. ShowResult then draws the returned cards and stores the winnings, and FixedUpdate
 * reads the last card's animation time to clear DangQuay and start the floating winnings text. The
 * same panel also builds a winners list from the server's topWinner JSON and can be dragged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Syrevia;
using KW.UI.Prefaps;


public class MiniPokerCardManager : MonoBehaviour
{
    public Sprite[] PokerCard;
    public Mini3CayCard[] cardNumber;
    /// <summary>
    /// Static fields are set before any instance field, so this array gets length 52 even though
    /// soLuongBai is declared further down.
    /// </summary>
    private int[] randomGiaTri = new int[soLuongBai];
    private int dem;
    private float SoTienHienTai = 1000000f;
    public bool checkAutoSpin;
    public bool DangQuay;
    private static int soLuongBai = 52;
    /// <summary>
    /// Card slot count; CardAniQuay[SlotBai - 1] is the last card, whose animation time FixedUpdate
    /// uses as the end-of-spin signal.
    /// </summary>
    private static int SlotBai = 5;
    private int[] GiaTriBai = new int[SlotBai];
    private int[] ChatBai = new int[SlotBai];
    public GameObject MsgChuaDatCuoc;
    public GameObject ThanhTich;
    public GameObject HuongDan;
    public GameObject checkAuto;
    public GameObject XepHangUser;
    public GameObject XepHangPanel;
    public GameObject txtHDPoker;
    public GameObject txtHD3Cay;
    /// <summary>
    /// Null until ShowPopup runs while connected; every send checks it first.
    /// </summary>
    SmartFox sfs;
    /// <summary>
    /// Captured from the selected stake in GetState and sent with each spin, so a spin uses the
    /// stake of the most recent state request.
    /// </summary>
    double mucCuoc;

    public Mini3CayCardAnimation[] CardAniQuay;

    /// <summary>
    /// Winnings from the last result; FixedUpdate shows the floating text only when this is above
    /// zero.
    /// </summary>
    double cashReceiv;
    public Text coinReceived;
    public Text HuTxt;
    /// <summary>
    /// Set while SetCoinReceived runs, so FixedUpdate does not start a second copy on later frames.
    /// </summary>
    bool isShowCashAnim = false;

    /// <summary>
    /// Latest topWinner JSON from a state or result reply, parsed by LoadThanhTich.
    /// </summary>
    string topWinnerJson = string.Empty;
    double jackpotBanker;
    public List<GameObject> lsXepHang = new List<GameObject>();
    public GameObject HUDManager;
    /// <summary>
    /// The AutoSpin enumerator; AutoBtn passes this same object to StartCoroutine and
    /// StopCoroutine.
    /// </summary>
    IEnumerator ie;
    public Animator ani;
    /// <summary>
    /// Set in Start to half the panel's size in from each screen edge; a 400-pixel-wide panel on a
    /// 1920-pixel screen gives left 200 and right 1720.
    /// </summary>
    float leftBorder;
    float rightBorder;
    float topBorder;
    float botBorder;
    bool checkOn = false;


    public Text huongdanPoker;
    void Start()
    {
        HuTxt.text = "0";
        // Creating the enumerator runs none of AutoSpin's body; that only starts when AutoBtn
        // starts it.
        ie = AutoSpin();
        // Every card sprite is loaded once here; SetImageToCard looks sprites up by name in this
        // array.
        PokerCard = Resources.LoadAll<Sprite>("Sprites/Cards/quanbai");
        RectTransform panelRect = (RectTransform)transform;

        leftBorder = panelRect.rect.width * 0.5f;
        rightBorder = Screen.width - panelRect.rect.width * 0.5f;
        topBorder = Screen.height - panelRect.rect.height * 0.5f;
        botBorder = panelRect.rect.height * 0.5f;
    }

    void OnDisable()
    {
        ani.Play("idle");
        // Resets each card animation's position when the panel goes away.
        for (var i = 0; i < this.CardAniQuay.Length; i++)
        {
            CardAniQuay[i].SetPosOnDisable();
        }
    }
    void OnEnable()
    {
        // Clears the auto-spin toggle, its indicator and the spin flag each time the panel is
        // shown, so no state from the last session remains.
        checkOn = false;
        isShowCashAnim = false;
        checkAuto.SetActive(false);
        coinReceived.gameObject.SetActive(false);
        checkAutoSpin = false;
        DangQuay = false;
    }

    public void ResetState()
    {
        // Destroys the winner rows that LoadThanhTich created; LoadThanhTich only adds rows, so
        // without this, loading again would duplicate them.
        for (var i = 0; i < this.lsXepHang.Count; i++)
        {
            Destroy(this.lsXepHang[i]);
        }
        this.lsXepHang.Clear();
    }

    void FixedUpdate()
    {
        if (sfs != null)
        {
            // Dispatches queued SmartFox events, which is where ResponseReceived is called.
            sfs.ProcessEvents();
        }
        if (!ConnectionManager.IsInitialized){ return; }
        // The last card's animation time at 0 is taken as the end of the spin, which lets Quay
        // start again.
        if (CardAniQuay[SlotBai - 1].time == 0)
        {
            DangQuay = false;
        }
        else if (CardAniQuay[SlotBai - 1].time == 1 && !isShowCashAnim && cashReceiv > 0)
        {
            StartCoroutine(SetCoinReceived());
            isShowCashAnim = true;
        }

    }

    IEnumerator SetCoinReceived()
    {
        float duration = 1.0f;
        float UpPixel = 20f;

        //function to fade out our text object
        Color c0 = new Color(.05f, 1f, .05f, 1f);
        Color c1 = new Color(.05f, 1f, .05f, .3f);

        coinReceived.color = c0;
        coinReceived.text = "+" + Commons.GetFriendlyNumber(cashReceiv);
        
        coinReceived.gameObject.SetActive(true);
        float x = coinReceived.transform.localPosition.x,
            y = coinReceived.transform.localPosition.y,
            z = coinReceived.transform.localPosition.z;
        float newY = y + UpPixel;
        float t = 0;

        // With duration 1, t climbs by about one per second, so the loop runs about 1.5 s; Lerp
        // clamps t at 1, so the text reaches its 20-pixel rise and 0.3 alpha after 1 s and holds
        // for the last half second.
        while (t < 1.5f)
        {
            // This yellow replaces the green set above on the first frame.
            var newColor = new Color(1, 1, 0, Mathf.Lerp(1f, 0.3f, t));
            var newPos = new Vector3(x, Mathf.Lerp(y, newY, t), z);
            coinReceived.color = newColor;
            coinReceived.transform.localPosition = newPos;

            yield return null;
            t += (Time.deltaTime / (duration));
        }
        coinReceived.gameObject.SetActive(false);
        // Restores the start position so the next display rises from the same place.
        coinReceived.transform.localPosition = new Vector3(x, y, z);

        isShowCashAnim = false;
    }

    public void AutoBtn(GameObject here)
    {
        // The toggle only responds when a stake above zero is selected.
        if (PokerPriceButton.Instance.MucDatCuoc > 0)
        {
            checkAutoSpin = !checkAutoSpin;
            if (checkAutoSpin)
            {
                here.SetActive(true);
                StartCoroutine(ie);
               
            }
            else
            {
                here.SetActive(false);
                StopCoroutine(ie);
            }
        }

    }

    public IEnumerator AutoSpin()
    {
        while (true)
        {
            // Cash is checked before every round, so auto-spin stops itself once the stake can no
            // longer be covered.
            if (sfs.MySelf.GetVariable("UserCash").GetDoubleValue() < PokerPriceButton.Instance.MucDatCuoc)
            {
                StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, "Số xu còn lại của bạn không đủ!\nVui lòng nạp thêm xu để tiếp tục chơi!"));
                // A finished enumerator cannot run again, so a fresh one is stored for the next
                // toggle, and the toggle is off again.
                ie = AutoSpin();
                checkAuto.SetActive(false);
                checkAutoSpin = false;
                yield break;
            }
            // Quay ignores the call while DangQuay is still true, so that round is skipped if the
            // previous spin has not finished.
            Quay();
            yield return new WaitForSeconds(3f);
        }

    }

    public void Quay()
    {
        if (sfs.MySelf.GetVariable("UserCash").GetDoubleValue() < PokerPriceButton.Instance.MucDatCuoc)
        {
            StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, "Số xu còn lại của bạn không đủ!\nVui lòng nạp thêm xu để tiếp tục chơi!"));
            return;
        }
        // DangQuay is set before the request goes out and is cleared only by FixedUpdate, which
        // blocks double spins and stake changes mid-spin.
        if (!DangQuay)
        {

            ani.Play("poker_spin");
            DangQuay = true;
            Quay_OnClick();
            for (int i =0; i < SlotBai; i++)
            {
                // Each card's time is set to its timeToLoop before its spin starts; FixedUpdate
                // watches the last card's time fall back to 0.
                CardAniQuay[i].time = CardAniQuay[i].timeToLoop;
                CardAniQuay[i].StartAnimSpin();
            }
        }
    }

    public void Btn_ThanhTichOnclick(GameObject go)
    {
        LoadThanhTich();
        go.SetActive(true);
    }


    public void Btn_HuongDanOnclick(GameObject go)
    {
        go.SetActive(true);
        txtHD3Cay.SetActive(false);
        txtHDPoker.SetActive(true);
    }

    public void CloseBtn_Onclick(GameObject go)
    {
        StartCoroutine(DelayAnim(go));
    }

    IEnumerator DelayAnim(GameObject go)
    {
        // The idle animation plays first; the target is hidden 0.1 s later.
        ani.Play("idle");
        yield return new WaitForSeconds(0.1f);
        go.SetActive(false);
    }



    void SetImageToCard(int cardValue, int index)
    {
        // A face card leaves the picture at 1.2 scale, moved 3 left and 5 up; this undoes that
        // move before the switch below sets a new scale, so repeated face cards do not drift.
        if (cardNumber[index].HinhDaiDien.rectTransform.localScale.x == 1.2f)
        {
            cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x + 3f,
                cardNumber[index].HinhDaiDien.rectTransform.localPosition.y - 5, 0);
        }

        // Card ids run 0 to 51 with four suits per rank: id 41 gives suit 1 and rank 10, so it
        // takes case 2 below ("tep", "den"), then case 11, giving "jden" and "quanjden" at 1.2
        // scale.
        int suitIndex = cardValue % 4;
        int rankIndex = cardValue / 4;
        var suit = string.Empty;
        var subImageName = string.Empty;
        var mainImageName = string.Empty;
        switch (suitIndex + 1)
        {
            case 1:
                suit = "bich";
                mainImageName = "den";
                break;
            case 2:
                suit = "tep";
                mainImageName = "den";
                break;
            case 3:
                suit = "co";
                mainImageName = "do";
                break;
            case 4:
                suit = "ro";
                mainImageName = "do";
                break;
        }
        switch (rankIndex + 1)
        {
            case 1:
                mainImageName = "at" + mainImageName;
                subImageName = suit + "to";
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case 11:
                mainImageName = "j" + mainImageName;
                subImageName = "quan" + mainImageName;
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3f,
                    cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                break;
            case 12:
                mainImageName = "q" + mainImageName;
                subImageName = "quan" + mainImageName;
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3f,
                    cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                break;
            case 13:
                mainImageName = "k" + mainImageName;
                subImageName = "quan" + mainImageName;
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3f,
                    cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                break;
            default:
                // Ranks 2 to 10 use their number, so id 5 (rank 1, suit 1) gives "2den" and the
                // small image "tepto".
                mainImageName = (rankIndex + 1) + mainImageName;
                subImageName = suit + "to";
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                break;
        }
        suit = suit + "be";
        Debug.Log(mainImageName);
        // Each of the three images takes the sprite whose name matches; an image with no match
        // keeps its previous sprite.
        for (var i = 0; i < PokerCard.Length; i++)
        {
            if (PokerCard[i].name == mainImageName)
            {
                cardNumber[index].GiaTri.sprite = PokerCard[i];
            }
            else if (PokerCard[i].name == suit)

            {
                cardNumber[index].Chat.sprite = PokerCard[i];
            }
            else if (PokerCard[i].name == subImageName)
            {
                cardNumber[index].HinhDaiDien.sprite = PokerCard[i];
            }
        }
      

    }

    void SapXepGiaTriBai()
    {


        // Ascending bubble sort of GiaTriBai; each outer pass moves the smallest remaining value
        // down to index i.
        for (int i = 0; i < SlotBai; i++)
        {
            for (int j = SlotBai - 1; j > i; j--)
            {
                if (GiaTriBai[j - 1] > GiaTriBai[j])
                {
                    int _hoanvi = GiaTriBai[j - 1];
                    GiaTriBai[j - 1] = GiaTriBai[j];
                    GiaTriBai[j] = _hoanvi;
                }
            }
        }
    }



    public void BtnCloseClick()
    {
        // Hiding the panel also runs OnDisable, which resets the animations.
        HUDManager.SetActive(true);
        gameObject.SetActive(false);
    }

    private void ResponseReceived(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        SFSObject pars = (SFSObject)evt.Params["params"];
        // Any response with statusMini false is dropped here, but for the state reply, whose
        // failure LoadState shows.
        if (!pars.GetBool("statusMini") && cmd != "MINI_POKER_GET_STATE") { return; }
        switch (cmd)
        {
            case "MINI_POKER_GET_STATE":
                LoadState(pars);
                break;
            case "MINI_POKER_KQ":
                ShowResult(pars);
                break;
        }
    }

    public void ShowPopup()
    {
        if (!ConnectionManager.IsInitialized){ return; }
        sfs = ConnectionManager.Connection;
        // Removing before adding keeps a single listener, since ShowPopup runs again on every
        // stake change.
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        GetState();
    }

    void OnDestroy()
    {
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
    }

    public void GetState()
    {
        if (sfs != null)
        {
            Debug.Log("Send request: MINI_POKER_GET_STATE");
            SFSObject data = SFSObject.NewInstance();
            // The current stake is stored here and reused by Quay_OnClick for later spins.
            mucCuoc = PokerPriceButton.Instance.MucDatCuoc;
            Debug.Log(mucCuoc);
            data.PutDouble("mucCuoc", mucCuoc);
            data.PutUtfString("miniGame", "poker");
            data.PutUtfString("cmd", "MINI_POKER_GET_STATE");
            sfs.Send(new ExtensionRequest("MINI_POKER_GET_STATE", data));
        }
    }
    void LoadState(SFSObject pars)
    {
        string message = pars.GetUtfString("message");
        if (!pars.GetBool("statusMini"))
        {
            StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, message));
            return;
        }
        // Server stakes are written into the buttons by index, so ListButton needs at least as
        // many entries as dsMucCuoc.
        List<int> dsMucCuoc = pars.GetIntArray("dsMucCuoc").ToList();
        for (int i = 0; i < dsMucCuoc.Count; i++)
        {
            PokerPriceButton.Instance.ListButton[i].text = dsMucCuoc[i].ToString();
            Debug.Log("cac muc cuoc: " + PokerPriceButton.Instance.ListButton[i].text);
        }
        Debug.Log("muc cuoc dang chon (button muc cuoc dang focus): " + pars.GetDouble("mucCuoc"));
        jackpotBanker = pars.GetDouble("jackpotBanker");
        Debug.Log("so tien trong hu :" + jackpotBanker);
        // An empty label is set to "0" first so double.Parse has a number to read as the starting
        // value of the jackpot animation.
        if (string.IsNullOrEmpty(HuTxt.text))
        {
            HuTxt.text = "0";
        }
        StartCoroutine(Commons.CurrencyChange(HuTxt, double.Parse(HuTxt.text), jackpotBanker, 0.5f, false));

        // Rules text and the winners list are optional in the reply and are kept as they were when
        // absent.
        if (pars.ContainsKey("luatChoi"))
        {
            huongdanPoker.text = pars.GetUtfString("luatChoi");
        }
        if (pars.ContainsKey("topWinner"))
        {
            this.topWinnerJson = pars.GetUtfString("topWinner");
        }
    }

    public void Quay_OnClick()
    {
        Debug.Log("click quay");
        if (sfs != null)
        {
            SFSObject data = SFSObject.NewInstance();
            data.PutDouble("mucCuoc", mucCuoc);
            data.PutUtfString("miniGame", "poker");
            data.PutUtfString("cmd", "MINI_POKER_QUAY");
            sfs.Send(new ExtensionRequest("MINI_POKER_QUAY", data));
        }
    }

    void ShowResult(SFSObject pars)
    {
        // The jackpot label is updated before the status check, so it changes even for a failed
        // spin.
        jackpotBanker = pars.GetDouble("jackpotBanker");
        if (string.IsNullOrEmpty(HuTxt.text))
        {
            HuTxt.text = "0";
        }
        StartCoroutine(Commons.CurrencyChange(HuTxt, double.Parse(HuTxt.text), jackpotBanker, 0.3f, false));
        string message = pars.GetUtfString("message");
        if (!pars.GetBool("statusMini")) { return; }
        List<int> cards = pars.GetIntArray("MiniPokerCards").ToList();
        string cardList = string.Empty;
        for (int i = 0; i < cards.Count; i++)
        {
            // Ids 52 and above are folded back into 0 to 51, so 60 is drawn as 8; the list
            // position i chooses the card slot.
            if (cards[i] >= 52)
            {
                cards[i] -= 52;
            }
            cardList += cards[i] + ",";
            SetImageToCard(cards[i], i);

        }
        int Mini3CayScore = pars.GetInt("Mini3CayScore");
        // This local shadows the field and is used only in the log line, so the stake sent with
        // later spins is unchanged.
        double mucCuoc = pars.GetDouble("mucCuoc");
        double cash = pars.GetDouble("cash");
        double UserCash = pars.GetDouble("userCash");
        // FixedUpdate reads this to decide whether to show the floating winnings text.
        this.cashReceiv = cash;
        Debug.Log(message + "\n" + cardList + "\nmức cược " + mucCuoc + "\nKết quả: " + message + "\nĐược " + cash + " xu" + "\nSố tiền hiện có " + UserCash);
        if (pars.ContainsKey("topWinner"))
        {
            this.topWinnerJson = pars.GetUtfString("topWinner");
        }
    }

    string getCardName(int cardId)
    {
        // Uses the same id layout as SetImageToCard: id 13 gives num 4 and suit 1, so "4 Chuồn";
        // only rank 1 is given a name, and ranks 11 to 13 print as numbers.
        int num = 1 + cardId / 4;
        int suit = cardId % 4;

        string suiteName = string.Empty;
        switch (suit)
        {
            case 0:
                suiteName = "Bích";
                break;
            case 1:
                suiteName = "Chuồn";
                break;
            case 2:
                suiteName = "Cơ";
                break;
            case 3:
                suiteName = "Rô";
                break;
        }
        if (num == 1)
        {
            return string.Format("Át {0}", suiteName);
        }
        return string.Format("{0} {1}", num, suiteName);
    }

    public void LoadThanhTich()
    {
        Debug.Log(this.topWinnerJson);
        var winners = (IList)Json.Deserialize(this.topWinnerJson);
        // Nothing is built when the JSON does not parse to a list.
        if (winners == null) { return; }
        for (int i = 0; i < winners.Count; i++)
        {
            IDictionary winner = (IDictionary)winners[i];
            var value = double.Parse(winner["wonAmt"].ToString());
            GameObject row = Instantiate(this.XepHangUser);
            // The row's Text components are filled in hierarchy order (time, name, amount,
            // result), so the row prefab needs at least four of them.
            row.GetComponentsInChildren<Text>()[0].text = winner["time"].ToString();
            row.GetComponentsInChildren<Text>()[1].text = winner["displayName"].ToString();
            row.GetComponentsInChildren<Text>()[2].text = Commons.GetFriendlyNumber(value) + " Xu";
            row.GetComponentsInChildren<Text>()[3].text = winner["result"].ToString();
            // Passing false keeps the row's local layout values under the panel instead of its
            // world position.
            row.transform.SetParent(this.XepHangPanel.transform, false);

            this.lsXepHang.Add(row);
        }
    }

    public static DateTime ConvertUnixTimeStamp(string unixTimeStamp)
    {
        System.DateTime dtDateTime = new DateTime(1970, 1, 1);

        return dtDateTime.AddMilliseconds(Convert.ToDouble(unixTimeStamp));
    }

    private float dragOffsetX;
    private float dragOffsetY;
    public void OnPointerDown()
    {
        // Moving the panel to last sibling draws it above the others while it is dragged.
        gameObject.transform.SetAsLastSibling();
        float x = Input.mousePosition.x;
        float y = Input.mousePosition.y;
        // The offset between the panel and the pointer is kept so the panel does not jump to
        // centre itself under the pointer.
        dragOffsetX = transform.position.x - x;
        dragOffsetY = transform.position.y - y;
    }
    public void Panel_OnDrag()
    {
        float x = Input.mousePosition.x;
        float y = Input.mousePosition.y;
        // The panel follows the pointer freely; the borders set in Start are not applied here.
        transform.position = new Vector2(x + dragOffsetX, y + dragOffsetY);
    }

   
        
}
