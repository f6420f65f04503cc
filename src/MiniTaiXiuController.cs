/*
 * Runs a draggable Tài Xỉu mini-game panel over a SmartFox connection. ShowPopup attaches
 * ResponseReceived and asks for the round state, and FixedUpdate pumps the event queue and runs
 * the countdown. Replies are routed by their cmd string to handlers that redraw the pots, the
 * history strip, the dice animators and the player's own stake. A stake is built in steps:
 * Btn_Cuoc_Tai_Xiu picks a side into checkCuocIndex, DatCuoc_OnClick adds amounts into mucCuoc,
 * and btn_XacNhanOnClick sends them, while Btn_HuyCUoc reverts to the server-confirmed totalBet.
 * Coroutines started for results are kept in listCo so OnDisable can stop them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X;
using Facebook.MiniJSON;

/// <summary>
/// One panel instance; its extension listener lives from the first ShowPopup call until OnDestroy.
/// </summary>
public class MiniTaiXiuController : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. It is true from OnEnable to OnDisable and gates
    /// the bar and currency animations in LoadState and the result animations in ShowResult.
    /// </summary>
    public static bool CheckActive;
    private SmartFox sfs;
    /// <summary>
    /// Latest timeRemain from the server. LoadState updates it on every call, but only copies it to
    /// the running timer on the first load after enabling.
    /// </summary>
    private float timeCountDown;
    /// <summary>
    /// Set from the integer gameState of each server message. btn_XacNhanOnClick only sends a stake
    /// while it is PLAYING.
    /// </summary>
    private GAME_STATE gameState;
    private SCORE_STATE scoreState;
    public Syrevia.BetManager betPanel;
    /// <summary>
    /// Pending stake not yet sent. Amount clicks add to it, and confirm, cancel and ResetInfo set
    /// it back to 0.
    /// </summary>
    private double mucCuoc;
    /// <summary>
    /// Amount per button index. Start fills ten values from 100 to 1000, and a dsMucCuoc field
    /// later replaces them with its first seven entries.
    /// </summary>
    private List<double> ListMucCuoc;
    public Text SoTienUserBetTaiTxt;
    public Text SoTienUserBetXiuTxt;
    public Text SoTienTatCaBetTaiTxt;
    public Text SoTienTatCaBetXiuTxt;
    public Text TongSoUserTaiTxt;
    public Text TongSoUserXiuTxt;
    public Text TimeDown;
    public Button btnCuocTai;
    public Button btnCuocXiu;
    public GameObject Guide;
    public Image ProcessTimer;
    public Image LoadBar_TaiXiu;
    public Image[] ListHistory;
    public Sprite taiImage;
    public Sprite xiuImage;
    public Sprite btnCuoc_on;
    public Sprite btnCuoc_off;
    public Sprite btntai_On;
    public Sprite btnTai_off;
    public Sprite btnXiu_on;
    public Sprite btnXiu_off;
    public Text coinReceived;
    private bool isShowCashAnim;
    public List<Image> listLichSuShow;
    public Text lichSuTaiTxt;
    public Text lichSuXiuTxt;
    /// <summary>
    /// Past dice totals, oldest first. A total above 10 is drawn with taiImage and any other total
    /// with xiuImage.
    /// </summary>
    private List<int> lsHistory;
    /// <summary>
    /// Full length handed to TimerCountDown for the progress ring. timeCountDownTemp below is the
    /// remaining time, which FixedUpdate decreases.
    /// </summary>
    private float timeWait;
    private float timeCountDownTemp;
    /// <summary>
    /// Recreated in each OnEnable, so OnDisable stops only the result coroutines added while the
    /// panel was enabled.
    /// </summary>
    private List<IEnumerator> listCo;
    private double a;
    public Animator[] ScoreAnimation;
    public GameObject DiceAnimation;
    /// <summary>
    /// Entries 0 to 6 are amount buttons indexed into ListMucCuoc. Entry 7 takes the HuyOn/HuyOff
    /// sprites and is enabled only while a pending stake exists, so the array needs at least eight
    /// buttons.
    /// </summary>
    public Button[] ListBtnCuoc;
    public GameObject HUDManager;
    float leftBorder;
    float rightBorder;
    float topBorder;
    float botBorder;
    /// <summary>
    /// Offset from the pointer to the panel position, taken at press time so dragging does not snap
    /// the panel's centre to the pointer.
    /// </summary>
    float dragOffsetX, dragOffsetY;
    public String GAME_STATE_Cur;
    /// <summary>
    /// Logo blink coroutines. Start creates them so the StopCoroutine calls in Btn_Cuoc_Tai_Xiu
    /// have a target before any amount click.
    /// </summary>
    IEnumerator DatTaiIE;
    IEnumerator DatXiuIE;
    public Text pheTxt;
    public enum SCORE_STATE
    {
        Idle, Dice1, Dice2, Dice3, Dice4, Dice5, Dice6
    }
    enum GAME_STATE
    {
        STARTING,
        PLAYING,
        FINISHING,
        PREPARING
    }
    /// <summary>
    /// Its integer values (CHUA_DAT 0, TAI 1, XIU 2) are what checkCuocIndex holds and what is sent
    /// and received as kieuCuoc.
    /// </summary>
    enum DAT_CUA
    {
        CHUA_DAT,
        TAI,
        XIU
    }
    
    /// <summary>
    /// True from OnEnable until the first LoadState has done its full reset, timer and history
    /// load.
    /// </summary>
    private bool checkOn;

    #region Setup game tai xiu
    //So diem user cua bet tai xiu , xiu
    private double soTienDatCuaTai, soTienDatCuaXiu, soTienUserDatCuaTemp;
    /// <summary>
    /// Read from the UserCash user variable in LoadState. DatCuoc_OnClick caps the pending stake at
    /// this value.
    /// </summary>
    public double PlayerCash;
    /// <summary>
    /// The player's own stake on each side as restored from the taiBetCash/xiuBetCash fields.
    /// </summary>
    private double soTienDatCuaXiuOwner, soTienDatCuaTaiOwner;
    /// <summary>
    /// Side chosen by the player, as a DAT_CUA value. While it is CHUA_DAT, amount clicks only make
    /// the logos blink and add nothing.
    /// </summary>
    private int checkCuocIndex;
    public GameObject DatTaiIma;
    public GameObject DatXIuIma;
    #endregion

    #region Huy Cuoc
    public Sprite HuyOn, HuyOff;
    public GameObject BtnXacNhan;
    /// <summary>
    /// Set by confirm and cleared by the next amount click. While it is true, Btn_HuyCUoc does
    /// nothing.
    /// </summary>
    private bool CheckXacNhan;
    /// <summary>
    /// Set by an amount click and cleared when an AniImage run ends. It picks the shorter, faster
    /// blink timing.
    /// </summary>
    private bool checkDatCuoc;
    /// <summary>
    /// Stake total last reported by the server (KqDatCuoc) or restored in LoadState. Cancel and a
    /// refused bet both bring the label back to it.
    /// </summary>
    private double totalBet;
    #endregion

    #region Time Animation Logo
    /// <summary>
    /// userCashAffect from the last result, shown by SetCoinReceived.
    /// </summary>
    private double cashReceiv;
    public Image TaiLogoIma;
    public Image XiuLogoIma;
    #endregion

    #region Thong Ke TaiXiu
    public GameObject ThongKeTaiXiu;
    #endregion

    #region Thanh Tich 
    public GameObject ThanhTich;
    public GameObject XepHangUser;
    public GameObject XepHangPanel;
    public List<GameObject> lsXepHang = new List<GameObject>();
    /// <summary>
    /// Raw JSON list kept from the latest topWinner field and parsed only when LoadTopUser runs.
    /// </summary>
    private string topWinnerJson = string.Empty;
    #endregion

    
    /// <summary>
    /// Sets checkOn so the next state reply does a full reset, and gives OnDisable a fresh
    /// coroutine list.
    /// </summary>
    void OnEnable()
    {
        betPanel.gameObject.SetActive(false);
        checkOn = true;
        CheckActive = true;
        listCo = new List<IEnumerator>();
        coinReceived.gameObject.SetActive(false);
        mucCuoc = 0;

    }

    /// <summary>
    /// Stops only the coroutines ShowResult recorded; the blink and bar coroutines are not in
    /// listCo.
    /// </summary>
    void OnDisable()
    {
        CheckActive = false;
        if (listCo.Count > 0)
        {
            for (int i = 0; i < listCo.Count; i++)
            {
                StopCoroutine(listCo[i]);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        DatTaiIE = AniImage(TaiLogoIma);
        DatXiuIE = AniImage(XiuLogoIma);
        lsHistory = new List<int>();
        TimeDown.gameObject.SetActive(true);
        DiceAnimation.SetActive(false);
        gameState = GAME_STATE.STARTING;
        scoreState = SCORE_STATE.Idle;
        ListMucCuoc = new List<double>();
        // Default amounts 100 to 1000. Only the first seven are reachable from buttons 0 to 6.
        for (int i = 1; i < 11; i++)
        {
            ListMucCuoc.Add(i * 100);
        }
        for (int j = 0; j < 7; j++)
        {
            // Copied per iteration because a lambda over a for-loop variable captures one shared
            // variable; without the copy every button would pass 7.
            int temp = j;
            ListBtnCuoc[j].onClick.AddListener(() => DatCuoc_OnClick(temp));
        }
        RectTransform rt = transform as RectTransform;
        leftBorder = rt.rect.width / 2;
        rightBorder = Screen.width - rt.rect.width / 2;
        topBorder = Screen.height - rt.rect.height / 2;
        botBorder = rt.rect.height / 2;

    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate is the fixed step, so the countdown moves by that amount
    /// on each physics step.
    /// </summary>
    void FixedUpdate()
    {
        timeCountDownTemp -= Time.deltaTime;
        if (sfs != null)
        {
            // Queued SmartFox events are dispatched here, so ResponseReceived runs on this call.
            // This happens before the connection check below.
            sfs.ProcessEvents();
        }
        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }
        if (timeCountDownTemp >0)
        {
            // Truncated to whole seconds, so 4.7 s remaining shows "4".
            TimeDown.text = ((int)timeCountDownTemp).ToString();
            // During the last 0.3 s, the larger side's pot label is overwritten with the smaller
            // pot. For example, Tài 5000 against Xỉu 3000 shows 3000 on Tài. Every step in this
            // window also starts another one-second slide of the bar back to 0.5.
            if (timeCountDownTemp < 0.3)
            {
                if (soTienDatCuaTai > soTienDatCuaXiu)
                {
                    SoTienTatCaBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaXiu);
                }
                else
                {
                    SoTienTatCaBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaTai);
                }
                if (this.gameObject.activeSelf)
                {
                    StartCoroutine(LoadBar_TaiXiuChange(LoadBar_TaiXiu, LoadBar_TaiXiu.fillAmount, 0.5f, 1, true));
                }


            }
            Syrevia.Commons.TimerCountDown(ProcessTimer, timeWait, timeCountDownTemp);
        }
    }
    void OnDestroy()
    {
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
    }
    /// <summary>
    /// Reads the cmd name and its SFSObject payload, takes an optional message, then sends a
    /// successful reply to the handler for its cmd. Other cmds are ignored.
    /// </summary>
    void ResponseReceived(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        ISFSObject pars = (SFSObject)evt.Params["params"];
        string messageErro = string.Empty;
        if (pars.ContainsKey("message"))
        {
            messageErro = pars.GetUtfString("message");
        }
        // A reply without statusMini, or with statusMini false, is dropped before dispatch; a Tài
        // Xỉu one shows the server's message first, and a refused stake goes back to the confirmed
        // total. Because of this, the statusMini checks inside LoadState and ShowResult are never
        // reached with false.
        if (!pars.GetBool("statusMini"))
        {
            if (cmd == "MINI_TAI_XIU_DAT_CUOC")
            {
                soTienUserDatCuaTemp = totalBet;
                if (checkCuocIndex == (int)DAT_CUA.TAI)
                {
                    SoTienUserBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(totalBet);
                }
                else
                {
                    SoTienUserBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(totalBet);
                }
            }
            if (cmd.StartsWith("MINI_TAI_XIU_") && this.gameObject.activeSelf)
            {
                StartCoroutine(KW.UI.Prefaps.NotificationShowInstance.Init().ShowNoti(string.Empty, messageErro));
            }
            return;
        }
        if (cmd == "MINI_TAI_XIU_GET_STATE")
        {
            // PHE is a fraction shown as a percent, so PHE 0.05 displays 5. Without the field, 2
            // is shown.
            pheTxt.text = String.Format("- Hệ thống sẽ tính phí {0}% số Xu dựa trên số xu thắng.", pars.ContainsKey("PHE") ? pars.GetDouble("PHE") * 100 : 2);
            LoadState(pars);
        }
        else if (cmd == "MINI_TAI_XIU_START")
        {
            GameStart(pars);
        }
        else if (cmd == "MINI_TAI_XIU_DAT_CUOC")
        {
            KqDatCuoc(pars);
        }
        else if (cmd == "MINI_TAI_XIU_CAN_CUA")
        {
            CanCua(pars);
        }
        else if (cmd == "MINI_TAI_XIU_TRA_TIEN_CAN_CUA")
        {
            TraTienCanCua(pars);
        }
        else if (cmd == "MINI_TAI_XIU_KQ")
        {
            ShowResult(pars);
        }

    }
    /// <summary>
    /// Does nothing until the shared connection is initialized. Removing before adding keeps
    /// repeated opens from registering the handler twice. The state request follows so the first
    /// reply finds the listener attached.
    /// </summary>
    public void ShowPopup()
    {
        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }
        sfs = Scripts.Network.ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        GetState();
    }




    /// <summary>
    /// Sends nothing while sfs is null, so ShowPopup must have run. The reply comes back through
    /// ResponseReceived to LoadState.
    /// </summary>
    public void GetState()
    {
        if (sfs != null)
        {
            ISFSObject data = SFSObject.NewInstance();
            data.PutUtfString("miniGame", "taiXiu");
            data.PutUtfString("cmd", "MINI_TAI_XIU_GET_STATE");
            sfs.Send(new ExtensionRequest("MINI_TAI_XIU_GET_STATE", data));
        }
    }

    /// <summary>
    /// Applies a full state snapshot. Right after enabling it resets the round and loads the timer
    /// and history. Each call refreshes pots, bet amounts, the player's own stake and the
    /// top-winner JSON.
    /// </summary>
    void LoadState(ISFSObject pars)
    {
        PlayerCash = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
        GAME_STATE_Cur = "Load State";
        string message;
        int i;
        // gameState is taken from the integer sent by the server, using the enum order STARTING=0,
        // PLAYING=1, FINISHING=2, PREPARING=3. This block and the same one below, after any
        // ResetInfo, act on the state of this message.
        gameState = (GAME_STATE)pars.GetInt("gameState");
        if (gameState != GAME_STATE.PLAYING)
        {
            if (soTienDatCuaTai > soTienDatCuaXiu)
            {
                SoTienTatCaBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaXiu);
            }
            else
            {
                SoTienTatCaBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaTai);
            }

            StartCoroutine(LoadBar_TaiXiuChange(LoadBar_TaiXiu, LoadBar_TaiXiu.fillAmount, 0.5f, 1, true));


            for (i = 0; i < ListBtnCuoc.Length; i++)
            {
                ListBtnCuoc[i].interactable = false;
            }
            BtnXacNhan.SetActive(false);
            btnCuocTai.interactable = false;
            btnCuocXiu.interactable = false;
        }

        message = pars.GetUtfString("message");
        if (!pars.GetBool("statusMini"))
        {

            if (this.gameObject.activeSelf)
            {
                StartCoroutine(KW.UI.Prefaps.NotificationShowInstance.Init().ShowNoti(string.Empty, message));
            }
            return;
        }
        // The timer is started only here. Later state replies refresh timeCountDown without
        // touching the running countdown.
        if (checkOn)
        {
            ResetInfo();
            Debug.Log("check On");
            // timeWaiting wins when present. Otherwise an earlier nonzero timeWait is kept, and
            // only a zero value takes timeRemain.
            if (pars.ContainsKey("timeWaiting"))
            {
                timeWait = pars.GetFloat("timeWaiting");
            }
            else
            {
                if (timeWait == 0)
                {
                    timeWait = pars.GetFloat("timeRemain");
                }
            }
            if (pars.ContainsKey("timeRemain"))
            {
                timeCountDown = pars.GetFloat("timeRemain");
                timeCountDownTemp = timeCountDown;
            }
            if (pars.ContainsKey("MiniTaiXiuHistory"))
            {
                lsHistory = pars.GetIntArray("MiniTaiXiuHistory").ToList();
            }
            if (lsHistory == null)
            {
                lsHistory = new List<int>();
            }

            SoTienTatCaBetXiuTxt.text = "0";
            SoTienTatCaBetTaiTxt.text = "0";
            TongSoUserTaiTxt.text = "0";
            TongSoUserXiuTxt.text = "0";
            int start = 0;
            int dem = 0;

            // The ten most recent totals fill ListHistory slots 0 to 9. For example, 14 entries
            // give start 4, so entries 4 to 13 land in slots 0 to 9.
            if (lsHistory.Count > 10)
            {
                start = lsHistory.Count - 10;
            }
            for (i = start; i < lsHistory.Count; i++)
            {
                ListHistory[dem].gameObject.SetActive(true);
                // Above 10 counts as Tài, so 11 is Tài and 10 is Xỉu.
                if (lsHistory[i] > 10)
                {
                    ListHistory[dem].sprite = taiImage;
                    ListHistory[dem].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    ListHistory[dem].color = new Color(1, 1, 1, 1);
                    ListHistory[dem].sprite = xiuImage;
                }
                dem++;
            }

            #region History list
            // The second strip shows as many recent entries as listLichSuShow has slots, and the
            // two counts cover only those shown entries.
            start = 0;
            dem = 0;
            int taiDem = 0;
            int xiuDem = 0;
            if (lsHistory.Count > listLichSuShow.Count)
            {
                start = lsHistory.Count - (listLichSuShow.Count);
            }
            for (i = start; i < lsHistory.Count; i++)
            {

                listLichSuShow[dem].gameObject.SetActive(true);
                if (lsHistory[i] > 10)
                {
                    listLichSuShow[dem].sprite = taiImage;
                    taiDem++;
                }
                else
                {
                    listLichSuShow[dem].sprite = xiuImage;
                    xiuDem++;
                }
                dem++;
            }
            lichSuTaiTxt.text = taiDem.ToString();
            lichSuXiuTxt.text = xiuDem.ToString();
            #endregion
            // The cancel button is not touched by ResetInfo, so it is disabled here for the fresh
            // round.
            ListBtnCuoc[7].interactable = false;
            TaiLogoIma.color = new Color(1, 1, 1, 1);
            XiuLogoIma.color = new Color(1, 1, 1, 1);
            checkOn = false;

        }
        if (gameState != GAME_STATE.PLAYING)
        {

            if (soTienDatCuaTai > soTienDatCuaXiu)
            {
                SoTienTatCaBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaXiu);
            }
            else
            {
                SoTienTatCaBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaTai);
            }

            StartCoroutine(LoadBar_TaiXiuChange(LoadBar_TaiXiu, LoadBar_TaiXiu.fillAmount, 0.5f, 1, true));
            for (i = 0; i < ListBtnCuoc.Length; i++)
            {
                ListBtnCuoc[i].interactable = false;
            }
            BtnXacNhan.SetActive(false);
            btnCuocTai.interactable = false;
            btnCuocXiu.interactable = false;
        }
        // Exactly seven entries are read, one per amount button, so a shorter array would fail on
        // indexing.
        if (pars.ContainsKey("dsMucCuoc"))
        {
            ListMucCuoc = new List<double>();
            List<int> ListMucCuocInt = pars.GetIntArray("dsMucCuoc").ToList();
            for (int j = 0; j < 7; j++)
            {
                ListMucCuoc.Add(ListMucCuocInt[j]);

                ListBtnCuoc[j].GetComponentInChildren<Text>().text = Syrevia.Commons.GetFriendlyNumber(ListMucCuocInt[j]);
            }
        }
        int soNguoiDatTai = pars.GetInt("taiTotalUser");
        int soNguoiDatXiu = pars.GetInt("xiuTotalUser");
        soTienDatCuaTai = pars.GetDouble("taiTotalCash");
        soTienDatCuaXiu = pars.GetDouble("xiuTotalCash");
        // With both pots empty the bar sits at 0.5. Otherwise it moves to Tài's share, so 3000
        // against 1000 gives 0.75.
        if (soTienDatCuaTai == 0 && soTienDatCuaXiu == 0)
        {
            LoadBar_TaiXiu.fillAmount = 0.5f;
        }
        else
        {
            if (CheckActive)
            {
                StartCoroutine(LoadBar_TaiXiuChange(LoadBar_TaiXiu, LoadBar_TaiXiu.fillAmount, (float)(soTienDatCuaTai / (soTienDatCuaTai + soTienDatCuaXiu)), 1f, true));
            }

        }



        // Empty labels are set to "0" so the double.Parse calls below have a number to start each
        // count-up animation from.
        if (CheckActive)
        {
            if (string.IsNullOrEmpty(SoTienTatCaBetTaiTxt.text))
            {
                SoTienTatCaBetTaiTxt.text = "0";
            }
            if (string.IsNullOrEmpty(SoTienTatCaBetXiuTxt.text))
            {
                SoTienTatCaBetXiuTxt.text = "0";
            }
            if (string.IsNullOrEmpty(TongSoUserTaiTxt.text))
            {
                TongSoUserTaiTxt.text = "0";
            }
            if (string.IsNullOrEmpty(TongSoUserXiuTxt.text))
            {
                TongSoUserXiuTxt.text = "0";
            }
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(Syrevia.Commons.CurrencyChange(SoTienTatCaBetTaiTxt, double.Parse(SoTienTatCaBetTaiTxt.text), soTienDatCuaTai, 0.5f, true));
                StartCoroutine(Syrevia.Commons.CurrencyChange(SoTienTatCaBetXiuTxt, double.Parse(SoTienTatCaBetXiuTxt.text), soTienDatCuaXiu, 0.5f, true));
                StartCoroutine(Syrevia.Commons.CurrencyChange(TongSoUserTaiTxt, double.Parse(TongSoUserTaiTxt.text), soNguoiDatTai, 0.5f, true));
                StartCoroutine(Syrevia.Commons.CurrencyChange(TongSoUserXiuTxt, double.Parse(TongSoUserXiuTxt.text), soNguoiDatXiu, 0.5f, true));
            }


        }
        // Restores a stake made before the panel was reopened. A positive amount selects that
        // side, locks the other button and becomes totalBet.
        if (pars.ContainsKey("taiBetCash"))
        {
            soTienDatCuaTaiOwner = pars.GetDouble("taiBetCash");
            if (soTienDatCuaTaiOwner > 0)
            {
                soTienUserDatCuaTemp = soTienDatCuaTaiOwner;
                checkCuocIndex = (int)DAT_CUA.TAI;
                btnCuocXiu.interactable = false;
                btnCuocTai.GetComponent<Image>().sprite = btntai_On;
                btnCuocXiu.GetComponent<Image>().sprite = btnXiu_off;
                totalBet = soTienDatCuaTaiOwner;
                DatTaiIma.SetActive(false);
                DatXIuIma.SetActive(false);
            }
            Debug.Log("so tien user bet : " + soTienDatCuaTaiOwner);
            SoTienUserBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaTaiOwner);
        }
        // Runs after the Tài block, so if both amounts are positive the Xỉu side ends up selected.
        if (pars.ContainsKey("xiuBetCash"))
        {
            soTienDatCuaXiuOwner = pars.GetDouble("xiuBetCash");
            if (soTienDatCuaXiuOwner > 0)
            {
                soTienUserDatCuaTemp = soTienDatCuaXiuOwner;
                checkCuocIndex = (int)DAT_CUA.XIU;
                btnCuocTai.interactable = false;
                btnCuocTai.GetComponent<Image>().sprite = btnTai_off;
                btnCuocXiu.GetComponent<Image>().sprite = btnXiu_on;
                totalBet = soTienDatCuaXiuOwner;
                DatTaiIma.SetActive(false);
                DatXIuIma.SetActive(false);
            }
            SoTienUserBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaXiuOwner);
        }

        timeCountDown = pars.GetFloat("timeRemain");
        if (timeCountDown <= 0)
        {
            print(soTienDatCuaTai);
            print(soTienDatCuaXiu);
        }
        if (pars.ContainsKey("topWinner"))
        {
            topWinnerJson = pars.GetUtfString("topWinner");
        }
    }

    /// <summary>
    /// Clears the player's per-round state and re-enables the seven amount buttons and both side
    /// buttons. Pot and user labels return to "0".
    /// </summary>
    void ResetInfo()
    {
        for (int i = 0; i < 7; i++)
        {
            ListBtnCuoc[i].GetComponent<Image>().sprite = btnCuoc_off;
        }
        for (int i = 0; i < 7; i++)
        {
            ListBtnCuoc[i].interactable = true;
        }
        DatTaiIma.SetActive(true);
        DatXIuIma.SetActive(true);
        soTienUserDatCuaTemp = 0;
        BtnXacNhan.SetActive(false);
        mucCuoc = 0;
        totalBet = 0;
        checkCuocIndex = (int)DAT_CUA.CHUA_DAT;
        btnCuocTai.GetComponent<Image>().sprite = btnTai_off;
        btnCuocXiu.GetComponent<Image>().sprite = btnXiu_off;
        SoTienTatCaBetTaiTxt.text = "0";
        SoTienTatCaBetXiuTxt.text = "0";
        TongSoUserTaiTxt.text = "0";
        TongSoUserXiuTxt.text = "0";

        SoTienUserBetTaiTxt.text = "0";
        SoTienUserBetXiuTxt.text = "0";
        soTienDatCuaTaiOwner = 0;
        soTienDatCuaXiuOwner = 0;
        btnCuocTai.interactable = true;
        btnCuocXiu.interactable = true;
        mucCuoc = 0;
        TimeDown.gameObject.SetActive(true);
        DiceAnimation.SetActive(false);
    }
    /// <summary>
    /// Begins a new round: the player's state is reset, every dice animator returns to Idle, and
    /// the countdown restarts from timeRemain.
    /// </summary>
    private void GameStart(ISFSObject pars)
    {
        ResetInfo();
        GAME_STATE_Cur = "GameStart";
        int i;
        for (i = 0; i < ScoreAnimation.Length; i++)
        {
            scoreState = SCORE_STATE.Idle;
            ScoreAnimation[i].Play(scoreState.ToString());
        }
        string message = pars.GetUtfString("message");
        double mucCuocMax = pars.GetDouble("mucCuocMax");
        timeCountDown = pars.GetFloat("timeRemain");
        timeCountDownTemp = timeCountDown;
        gameState = (GAME_STATE)pars.GetInt("gameState");
        Debug.Log(message);
        Debug.Log("game state : " + gameState);
        Debug.Log("time count down from : " + timeCountDown);
    }
    /// <summary>
    /// Sends betPanel.SelectedValue at once for the current side, without the gameState check used
    /// by confirm. Any side other than TAI, CHUA_DAT included, disables the Tài button.
    /// </summary>
    public void SetMucCuoc()
    {

        mucCuoc = betPanel.SelectedValue;
        if (sfs != null)
        {
            ISFSObject data = SFSObject.NewInstance();
            data.PutDouble("mucCuoc", mucCuoc);
            data.PutInt("kieuCuoc", checkCuocIndex);
            data.PutUtfString("miniGame", "taiXiu");
            data.PutUtfString("cmd", "MINI_TAI_XIU_DAT_CUOC");
            sfs.Send(new ExtensionRequest("MINI_TAI_XIU_DAT_CUOC", data));

            if (checkCuocIndex == (int)DAT_CUA.TAI)
            {
                btnCuocXiu.interactable = false;

            }
            else
            {
                btnCuocTai.interactable = false;
            }
        }
    }
    /// <summary>
    /// Index is a DAT_CUA value. 1 lights the Tài button, and any other value lights Xỉu. Choosing
    /// a side stops the blink and restores both logo colours.
    /// </summary>
    public void Btn_Cuoc_Tai_Xiu(int index)
    {
        checkCuocIndex = index;
        DatTaiIma.SetActive(false);
        DatXIuIma.SetActive(false);
        StopCoroutine(DatTaiIE);
        StopCoroutine(DatXiuIE);
        TaiLogoIma.color = new Color(1, 1, 1, 1);
        XiuLogoIma.color = new Color(1, 1, 1, 1);
        Debug.Log(" DatCuoc ______" + checkCuocIndex);
        if (checkCuocIndex == (int)DAT_CUA.TAI)
        {
            btnCuocTai.GetComponent<Image>().sprite = btntai_On;
            btnCuocXiu.GetComponent<Image>().sprite = btnXiu_off;
        }
        else
        {
            btnCuocTai.GetComponent<Image>().sprite = btnTai_off;
            btnCuocXiu.GetComponent<Image>().sprite = btnXiu_on;
        }
    }
    /// <summary>
    /// Ends the pending stake: cancel is disabled and CheckXacNhan is set before sending. The
    /// accumulated mucCuoc is sent only while the round is PLAYING, and it is cleared either way.
    /// </summary>
    public void btn_XacNhanOnClick()
    {
        BtnXacNhan.SetActive(false);
        ListBtnCuoc[7].GetComponent<Image>().sprite = HuyOff;
        ListBtnCuoc[7].interactable = false;
        CheckXacNhan = true;
        if (gameState == GAME_STATE.PLAYING)
        {
            if (sfs != null)
            {
                Debug.Log(mucCuoc);
                ISFSObject data = SFSObject.NewInstance();
                data.PutDouble("mucCuoc", mucCuoc);
                data.PutInt("kieuCuoc", checkCuocIndex);
                data.PutUtfString("miniGame", "taiXiu");
                data.PutUtfString("cmd", "MINI_TAI_XIU_DAT_CUOC");
                sfs.Send(new ExtensionRequest("MINI_TAI_XIU_DAT_CUOC", data));


                if (checkCuocIndex == (int)DAT_CUA.TAI)
                {
                    btnCuocXiu.interactable = false;
                }
                else
                {
                    btnCuocTai.interactable = false;
                }
            }
        }
        mucCuoc = 0;
    }
    /// <summary>
    /// Works only before a confirm. It drops the pending amount and animates the side's label back
    /// to totalBet. If nothing has been confirmed, the side choice is cleared too.
    /// </summary>
    public void Btn_HuyCUoc()
    {
        if (!CheckXacNhan)
        {
            BtnXacNhan.SetActive(false);
            ListBtnCuoc[7].GetComponent<Image>().sprite = HuyOff;
            ListBtnCuoc[7].interactable = false;
            mucCuoc = 0;
            soTienUserDatCuaTemp = totalBet;
            Debug.Log("total bet huy cuoc  " + totalBet);
            if (checkCuocIndex == (int)DAT_CUA.TAI)
            {
                StartCoroutine(Syrevia.Commons.CurrencyChange(SoTienUserBetTaiTxt, double.Parse(SoTienUserBetTaiTxt.text), totalBet, 0.5f, true));
            }
            else
            {
                StartCoroutine(Syrevia.Commons.CurrencyChange(SoTienUserBetXiuTxt, double.Parse(SoTienUserBetXiuTxt.text), totalBet, 0.5f, true));
            }
            if (totalBet == 0)
            {
                checkCuocIndex = (int)DAT_CUA.CHUA_DAT;
                btnCuocTai.GetComponent<Image>().sprite = btnTai_off;
                btnCuocXiu.GetComponent<Image>().sprite = btnXiu_off;
                btnCuocTai.interactable = true;
                btnCuocXiu.interactable = true;
            }
        }
    }
    /// <summary>
    /// Index 0 to 6 selects an amount. The clicked button is highlighted and the other six are
    /// dimmed.
    /// </summary>
    public void DatCuoc_OnClick(int index)
    {
        checkDatCuoc = true;
        #region change btnMucCuoc
        ListBtnCuoc[index].GetComponent<Image>().sprite = btnCuoc_on;


        for (int i = 0; i < 7; i++)
        {
            if (i != index)
            {
                ListBtnCuoc[i].GetComponent<Image>().sprite = btnCuoc_off;
            }
        }
        #endregion
        // Without a chosen side no amount is added; both logos blink instead.
        if (checkCuocIndex == (int)DAT_CUA.CHUA_DAT)
        {
            Debug.Log("Chua Dat cua tai xiu");
            // The blink of an earlier click stops, so choosing a side stops every blink.
            StopCoroutine(DatTaiIE);
            StopCoroutine(DatXiuIE);
            DatTaiIE = AniImage(TaiLogoIma);
            DatXiuIE = AniImage(XiuLogoIma);
            StartCoroutine(DatTaiIE);
            StartCoroutine(DatXiuIE);
        }
        else
        {
            BtnXacNhan.SetActive(true);
            ListBtnCuoc[7].GetComponent<Image>().sprite = HuyOn;
            ListBtnCuoc[7].interactable = true;
            // Example: PlayerCash 500, totalBet 200, label total starting at 200. Clicking 100
            // gives mucCuoc 100 and a total of 300. Clicking 500 then makes mucCuoc 600, which
            // exceeds 500, so it is capped to 500 and the total becomes 500 + 200 = 700.
            mucCuoc += ListMucCuoc[index];
            if (PlayerCash < (mucCuoc))
            {
                mucCuoc = PlayerCash;
                soTienUserDatCuaTemp = mucCuoc + totalBet;
            }
            else
            {
                soTienUserDatCuaTemp += ListMucCuoc[index];
            }
            CheckXacNhan = false;
            if (checkCuocIndex == (int)DAT_CUA.TAI)
            {
                btnCuocXiu.interactable = false;
                StartCoroutine(Syrevia.Commons.CurrencyChange(SoTienUserBetTaiTxt, double.Parse(SoTienUserBetTaiTxt.text), soTienUserDatCuaTemp, 0.5f, true));
                Debug.Log(mucCuoc);
            }
            else
            {
                btnCuocTai.interactable = false;
                StartCoroutine(Syrevia.Commons.CurrencyChange(SoTienUserBetXiuTxt, double.Parse(SoTienUserBetXiuTxt.text), soTienUserDatCuaTemp, 0.5f, true));
            }

        }
    }
    /// <summary>
    /// Takes the server's running total for the side in kieuCuoc as totalBet and shows it. Any
    /// kieuCuoc other than TAI updates the Xỉu label.
    /// </summary>
    private void KqDatCuoc(ISFSObject pars)
    {
        Debug.Log("Ket Qua Dat Cuoc");

        DAT_CUA loaiCua = (DAT_CUA)pars.GetInt("kieuCuoc");
        if (pars.ContainsKey("mucCuoc"))
        {
            double mucCuocNhan = pars.GetDouble("mucCuoc");
        }

        if (pars.ContainsKey("totalBet"))
        {
            totalBet = pars.GetDouble("totalBet");
            Debug.Log(totalBet);
            if (loaiCua == DAT_CUA.TAI)
            {
                SoTienUserBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(totalBet);
            }
            else
            {
                SoTienUserBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(totalBet);
            }
        }
    }

    /// <summary>
    /// Betting closes: the pot labels are matched, the bar slides back to 0.5, and every bet
    /// control, cancel included, is disabled. The timer and state then come from this message.
    /// </summary>
    private void CanCua(ISFSObject pars)
    {
        if (soTienDatCuaTai > soTienDatCuaXiu)
        {
            SoTienTatCaBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaXiu);
        }
        else
        {
            SoTienTatCaBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(soTienDatCuaTai);
        }

        if (this.gameObject.activeSelf)
        {
            StartCoroutine(LoadBar_TaiXiuChange(LoadBar_TaiXiu, LoadBar_TaiXiu.fillAmount, 0.5f, 1, true));
        }

        for (int i = 0; i < ListBtnCuoc.Length; i++)
        {
            ListBtnCuoc[i].interactable = false;
        }
        BtnXacNhan.SetActive(false);
        DatTaiIma.SetActive(false);
        DatXIuIma.SetActive(false);
        btnCuocTai.interactable = false;
        btnCuocXiu.interactable = false;

        string message = pars.GetUtfString("message");
        timeCountDown = pars.GetFloat("timeRemain");
        timeCountDownTemp = timeCountDown;
        gameState = (GAME_STATE)pars.GetInt("gameState");

        Debug.Log(message);

    }

    /// <summary>
    /// Shows the returned total on the side named by kieuCuoc. The local totalBet hides the field,
    /// so the field keeps its earlier value.
    /// </summary>
    private void TraTienCanCua(ISFSObject pars)
    {
        Debug.Log("tra Tien Can Cua");
        double totalBet = pars.GetDouble("totalBet");

        DAT_CUA loaiCua = (DAT_CUA)pars.GetInt("kieuCuoc");
        if (loaiCua == DAT_CUA.TAI)
        {
            SoTienUserBetTaiTxt.text = Syrevia.Commons.GetFriendlyNumber(totalBet);
        }
        else
        {
            SoTienUserBetXiuTxt.text = Syrevia.Commons.GetFriendlyNumber(totalBet);
        }
    }


    /// <summary>
    /// topWinner is kept and the timer is swapped for the dice view even when statusMini is false.
    /// </summary>
    private void ShowResult(ISFSObject pars)
    {
        if (pars.ContainsKey("topWinner"))
        {
            topWinnerJson = pars.GetUtfString("topWinner");
        }
        checkDatCuoc = false;
        GAME_STATE_Cur = "Show ket qua";
        TimeDown.gameObject.SetActive(false);
        DiceAnimation.SetActive(true);
        Debug.Log("Show Ket Qua");
        string message = pars.GetUtfString("message");
        if (!pars.GetBool("statusMini"))
        {
            return;
        }
        lsHistory = pars.GetIntArray("MiniTaiXiuHistory").ToList();
        DAT_CUA KetQua = (DAT_CUA)pars.GetInt("kieuCuoc");
        Debug.Log(KetQua);
        // Each die value from 1 to 6 plays the matching state on the animator with the same index,
        // so ScoreAnimation needs one entry per die. Other values leave that animator as it was.
        List<int> quayDuoc = pars.GetIntArray("MiniTaiXiuDices").ToList();
        string strquayDuoc = string.Empty;
        int Tong = 0;
        for (int i = 0; i < quayDuoc.Count; i++)
        {
            Tong += quayDuoc[i];
            strquayDuoc += string.Format("{0}, ", quayDuoc[i]);
            switch (quayDuoc[i])
            {
                case 1:
                    scoreState = SCORE_STATE.Dice1;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 2:
                    scoreState = SCORE_STATE.Dice2;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 3:
                    scoreState = SCORE_STATE.Dice3;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 4:
                    scoreState = SCORE_STATE.Dice4;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 5:
                    scoreState = SCORE_STATE.Dice5;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 6:
                    scoreState = SCORE_STATE.Dice6;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
            }
        }
        // Redraws the history from the lsHistory just received, after a delay.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(LoadListLichSu());
        }
        if (CheckActive)
        {
            // Same rule as the history strip: dice 4, 5 and 3 sum to 12, so Tài blinks.
            if (Tong > 10)
            {
                message = "TÀI";
                IEnumerator taiAnim = AniImage(TaiLogoIma);
                StartCoroutine(taiAnim);
                listCo.Add(taiAnim);

            }
            else
            {
                message = "XỈU";
                IEnumerator xiuAnim = AniImage(XiuLogoIma);
                StartCoroutine(xiuAnim);
                listCo.Add(xiuAnim);

            }
            cashReceiv = pars.GetDouble("userCashAffect");
            double kinhphi = pars.GetDouble("cash");
            double sotien = pars.GetDouble("userCash");
            // The coin float runs only for a positive amount. The coroutine is recorded even when
            // the panel is inactive and it was not started.
            if (cashReceiv > 0)
            {
                IEnumerator AnimCoin = SetCoinReceived();
                if (this.gameObject.activeSelf)
                {
                    StartCoroutine(AnimCoin);
                }

                listCo.Add(AnimCoin);
            }

            Debug.Log(
            message +
            "\nquay được: " + strquayDuoc +
            "\nmức cược " + cashReceiv +
            "\nKết quả: " + message + "\nĐược " + kinhphi + " xu\n" +
            "Số tiền hiện có " + sotien
            );
        }

    }

    /// <summary>
    /// After 2.2 s, repeats LoadState's drawing of both history strips using the current lsHistory.
    /// It does nothing if lsHistory is null.
    /// </summary>
    IEnumerator LoadListLichSu()
    {
        yield return new WaitForSeconds(2.2f);
        int start = 0;
        int dem = 0;
        if (lsHistory != null)
        {
            if (lsHistory.Count > 10)
            {
                start = lsHistory.Count - 10;
            }
            for (int i = start; i < lsHistory.Count; i++)
            {
                ListHistory[dem].gameObject.SetActive(true);
                if (lsHistory[i] > 10)
                {
                    ListHistory[dem].sprite = taiImage;
                    ListHistory[dem].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    ListHistory[dem].color = new Color(1, 1, 1, 1);
                    ListHistory[dem].sprite = xiuImage;
                }
                dem++;
            }

            #region History List
            start = 0;
            dem = 0;
            int taiDem = 0;
            int xiuDem = 0;
            if (lsHistory.Count > listLichSuShow.Count)
            {
                start = lsHistory.Count - (listLichSuShow.Count);
            }
            for (int i = start; i < lsHistory.Count; i++)
            {

                listLichSuShow[dem].gameObject.SetActive(true);
                if (lsHistory[i] > 10)
                {
                    listLichSuShow[dem].sprite = taiImage;
                    taiDem++;
                }
                else
                {
                    listLichSuShow[dem].sprite = xiuImage;
                    xiuDem++;
                }
                dem++;
            }
            lichSuTaiTxt.text = taiDem.ToString();
            lichSuXiuTxt.text = xiuDem.ToString();
            #endregion

        }

    }


    /// <summary>
    /// This moves the fill linearly from orgNum to desNum over timePlay seconds. It ends with the
    /// clamped step at 1, where the fill has reached desNum.
    /// </summary>
    public static IEnumerator LoadBar_TaiXiuChange(Image loadBar, float orgNum, float desNum, float timePlay, bool DisplayZero)
    {
        float timeSinceStarted = 0f;
        while (true)
        {
            timeSinceStarted += Time.deltaTime;
            float percentageComplete = timeSinceStarted / timePlay;
            if (percentageComplete > 1f)
            {
                percentageComplete = 1f;
            }
            // Example: orgNum 0.8, desNum 0.5, timePlay 1 give a fill of 0.725 after 0.25 s.
            // Overlapping calls each write the same bar every frame.
            float curNum = (desNum - orgNum) * percentageComplete + orgNum;
            loadBar.fillAmount = curNum;

            if (percentageComplete == 1f)
            {
                yield break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// The close request is sent only while connected. The response listener stays attached, and
    /// the HUD is shown in place of the given object.
    /// </summary>
    public void Btn_Close(GameObject go)
    {
        if (sfs != null)
        {
            Debug.Log("Send request: MINI_TAI_XIU_CLOSE");
            ISFSObject objOut = SFSObject.NewInstance();
            objOut.PutUtfString("miniGame", "taiXiu");
            objOut.PutUtfString("cmd", "MINI_TAI_XIU_CLOSE");
            sfs.Send(new ExtensionRequest("MINI_TAI_XIU_CLOSE", objOut));
        }
        HUDManager.SetActive(true);
        go.SetActive(false);

    }

    /// <summary>
    /// After 1.5 s the amount rises 20 px and fades. t runs to 1.5 at a rate of one per second, but
    /// Lerp clamps at 1, so the last half second holds at +20 px and alpha 0.3. The label then
    /// hides and returns to its start position.
    /// </summary>
    IEnumerator SetCoinReceived()
    {
        yield return new WaitForSeconds(1.5f);
        float duration = 1;
        float UpPixel = 20;
        if (cashReceiv > 0)
        {
            coinReceived.text = "+" + Syrevia.Commons.GetFriendlyNumber(cashReceiv);
        }
        else
        {
            coinReceived.text = cashReceiv.ToString() + " xu";
        }
        coinReceived.gameObject.SetActive(true);
        float xFirst = coinReceived.transform.localPosition.x;
        float yFirst = coinReceived.transform.localPosition.y;
        float z = coinReceived.transform.localPosition.z;

        float newY = yFirst + UpPixel;

        for (float t = 0; t < 1.5f; t += Time.deltaTime / duration)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(1f, 0.3f, t));
            Vector3 newPos = new Vector3(xFirst, Mathf.Lerp(yFirst, newY, t), z);
            coinReceived.color = newColor;
            coinReceived.transform.localPosition = newPos;
            yield return null;
        }
        coinReceived.gameObject.SetActive(false);
        coinReceived.transform.localPosition = new Vector3(xFirst, yFirst, z);
        isShowCashAnim = false;
    }



    /// <summary>
    /// After an amount click it waits 0.3 s and loops while t &lt; 0.06; otherwise it waits 1.5 s
    /// and loops while t &lt; 0.15. Each pass waits 0.2 s, but t grows by only one frame's
    /// deltaTime. At 60 fps that gives about 4 or 9 red pulses, each scaling to at most about 1.03.
    /// Ending clears checkDatCuoc, which both logos share.
    /// </summary>
    IEnumerator AniImage(Image TaiXiu)
    {
        Debug.Log("ani logo");
        float timeTemp = 0;
        if (checkDatCuoc)
        {
            timeTemp = 0.06f;
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            timeTemp = 0.15f;
            yield return new WaitForSeconds(1.5f);
        }
        float duration = 1f;
        for (var t = 0f; t < timeTemp; t += Time.deltaTime / duration)
        {
            Vector3 newScale = new Vector3(Mathf.Lerp(1, 1.2f, t), Mathf.Lerp(1, 1.2f, t), 0);
            TaiXiu.transform.localScale = newScale;
            TaiXiu.color = new Color(1, 0, 0, 1);
            yield return new WaitForSeconds(0.1f);
            newScale = new Vector3(Mathf.Lerp(1.2f, 1, t), Mathf.Lerp(1.2f, 1, t), 0);
            TaiXiu.transform.localScale = newScale;
            TaiXiu.color = new Color(1, 1, 1, 1);
            yield return new WaitForSeconds(0.1f);
        }
        TaiXiu.transform.localScale = new Vector3(1, 1, 1);
        TaiXiu.color = new Color(1, 1, 1, 1);
        checkDatCuoc = false;
    }

    public void Btn_Close_XepHang(GameObject go)
    {
        go.SetActive(false);
    }
    //==========================
    //Window moveable
    public void OnPointerDown()
    {
        // Moved to last sibling so the panel draws above its siblings.
        this.gameObject.transform.SetAsLastSibling();
        float currentStartX = Input.mousePosition.x, currentStartY = Input.mousePosition.y;
        dragOffsetX = transform.position.x - currentStartX;
        dragOffsetY = transform.position.y - currentStartY;
    }

    /// <summary>
    /// Example: panel at (500,300) pressed at (520,310) gives an offset of (-20,-10); moving the
    /// pointer to (600,400) puts the panel at (580,390).
    /// </summary>
    public void Panel_OnDrag()
    {
        float currentEndX = Input.mousePosition.x;
        float currentEndY = Input.mousePosition.y;

        transform.position = new Vector2(currentEndX + dragOffsetX, currentEndY + dragOffsetY);
    }
    public void GuideOnClick()
    {
        Guide.SetActive(true);
    }
    public void CloseGuide()
    {
        Guide.SetActive(false);
    }

    public void btn_ThongKeTaiXiu()
    {
        ThongKeTaiXiu.SetActive(true);
    }
    public void Btn_Close_ThongkeTaiXiu()
    {
        ThongKeTaiXiu.SetActive(false);
    }

    /// <summary>
    /// Each record must carry wonAmt, time, displayName and result, written to the first four Text
    /// children in hierarchy order. Rows are added on every call until ResetState destroys them. A
    /// null parse result returns before any rows are made.
    /// </summary>
    public void LoadTopUser()
    {
        ThanhTich.SetActive(true);
        Debug.Log(topWinnerJson);
        IList recs = (IList)Json.Deserialize(topWinnerJson);
        if (recs == null)
        {
            return;
        }
        for (int i = 0; i < recs.Count; i++)
        {
            IDictionary rec = (IDictionary)recs[i];
            
            var wonAmount = double.Parse(rec["wonAmt"].ToString());
            GameObject xephang = Instantiate(XepHangUser);
            xephang.GetComponentsInChildren<Text>()[0].text = rec["time"].ToString();
            xephang.GetComponentsInChildren<Text>()[1].text = rec["displayName"].ToString();
            xephang.GetComponentsInChildren<Text>()[2].text = Syrevia.Commons.GetFriendlyNumber(wonAmount) + " Xu";
            xephang.GetComponentsInChildren<Text>()[3].text = rec["result"].ToString();
            xephang.transform.SetParent(XepHangPanel.transform, false);
            lsXepHang.Add(xephang);
        }

    }
    public void ResetState()
    {
        for (int i = 0; i < lsXepHang.Count; i++)
        {
            Destroy(lsXepHang[i]);
        }
        lsXepHang.Clear();
    }
    /// <summary>
    /// The string is read as milliseconds after the epoch built in the code, so "60000" gives one
    /// minute after it. The result's Kind is Unspecified.
    /// </summary>
    public static DateTime ConvertUnixTimeStamp(string unixTimeStamp)
    {
        DateTime dtDateTime = new DateTime(1970, 1, 1);
        return dtDateTime.AddMilliseconds(Convert.ToDouble(unixTimeStamp));
    }
}
