/*
 * Runs a persistent floating menu button that opens the mini games and a set of dialogs. Instance
 * finds the scene's HUDCanvas object, or builds one from a Resources prefab and keeps it across
 * scene loads; the static Show and Hide toggle its parent. The button can be dragged within screen
 * limits computed in Awake, and a click toggles a sliding menu while a light pulse plays with the
 * menu closed. Opening a mini game sets isDisplayMiniGame, hides the menu and then deactivates
 * this object; OnEnable clears the flag again, so one mini game opens per enable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class HUDCanvas : MonoBehaviour
    {
        private static bool create;
        public Transform MiniGameBackgroundPanel;
        public GameObject _btn_XepHang;
        public GameObject _btn_BangThuong;
        public Transform transHUDCanvas;
        public GameObject PopupPanel;
        public GameObject PayTablePopup;
        public GameObject playerInfoDialog;
        public GameObject settingDialog;
        public GameObject Avatar;
        public GameObject GiftDialog;
        public GameObject RankingDialog;
        public GameObject napTienDialog;
        public GameObject doiThuongDialog;
        public GameObject vongQuayDialog;
        public GameObject mailBox;
        public GameObject ChatPanel;
        public GameObject ChatDialog;
        public GameObject red_icon_mail;
        public GameObject jackpostIcon;
        public Image myAvatar;
        public Image IconAvatar;
        public GameObject imgXu;
        public GameObject SendMess;
        public GameObject friend;
        public GameObject EventDialog;
        public GameObject TxtHuCash;
        public Text HuText;
        public Text Hotline;
        public GameObject btnHotLine;
        public GameObject btnNapTien;
        public GameObject btnTipVip;
        public GameObject imgNap;
        public Sprite imgTipVip;
        public Sprite imgNapCoin;
        public GameObject MenuDetail;
        public Syrevia.ChatPopup.ChatPopupManager chatPopup;
        public GameObject MenuLight;
        public GameObject objPokerMini;
        public GameObject objRoullete;
        public GameObject obj3CayMini;
        public GameObject TaixiuMini;
        public GameObject topUserPopup;
        public GameObject btnChangerPass;
        public GameObject effectNap;
        public GameObject GioVangPopup;
        public GameObject GiftCodePanel;
        public Text txtGifCode;
        public AudioSource[] list_audio;
        public AudioSource SoundBackGround;

        /// <summary>
        /// The running menu slide, kept so that a new slide stops the old one instead of both
        /// moving MenuDetail at once.
        /// </summary>
        private Coroutine menuAnimation;
        private bool isShowMenu;
        /// <summary>
        /// Set by Menu_OnDrag and consumed by Menu_OnClick, so the click fired at the end of a drag
        /// doesn't toggle the menu.
        /// </summary>
        private bool isDrag;
        /// <summary>
        /// One enumerator is created in OnEnable. Menu_OnClick stops and restarts this same object,
        /// so a restart continues it rather than beginning afresh.
        /// </summary>
        private IEnumerator LightAnimShow;
        public bool isDisplayMiniGame;

        /// <summary>
        /// Limits for the button's position in screen units, set in Awake and applied in
        /// Menu_OnDrag.
        /// </summary>
        private float leftBorder;
        private float rightBorder;
        private float topBorder;
        private float botBorder;

        private static HUDCanvas m_Instance;

        private float dragOffsetX;
        private float dragOffsetY;
        private double jar;

        public static HUDCanvas Instance
        {
            get
            {
                // Lookup order: first an existing object named HUDCanvas, activated if inactive
                // because GetComponentInChildren without true skips inactive objects; then a fresh
                // copy of the prefab.
                if (m_Instance == null)
                {
                    GameObject hudObject = GameObject.Find("HUDCanvas");
                    if (hudObject != null)
                    {
                        if (!hudObject.activeSelf)
                        {
                            hudObject.SetActive(true);
                        }
                        m_Instance = hudObject.GetComponentInChildren<HUDCanvas>();
                    }

                    if (m_Instance == null)
                    {
                        Canvas canvas = Instantiate(Resources.Load<Canvas>("Prefaps/hud/HUDCanvas"));
                        // Renaming the clone lets GameObject.Find locate it in later lookups, and
                        // its parent is kept alive across scene loads.
                        canvas.name = "HUDCanvas";
                        m_Instance = canvas.transform.GetComponentInChildren<HUDCanvas>(true);
                        m_Instance.isShowMenu = false;
                        m_Instance.isDrag = false;
                        DontDestroyOnLoad(m_Instance.transform.parent);
                    }
                }
                return m_Instance;
            }
        }

        private void Start()
        {
        }

        private void Awake()
        {
            // With mini games disabled, the object deactivates itself at once and the limits are
            // never computed.
            if (!GameUserData.IsGameMiniEnable())
            {
                gameObject.SetActive(false);
                return;
            }

            RectTransform rectTransform = (RectTransform)transform;
            // Each limit lies half the rect size in from a screen edge, so the whole button stays
            // visible. For example, a 100 × 80 rect on a 1280 × 720 screen allows x from 50 to
            // 1230 and y from 40 to 680.
            leftBorder = rectTransform.rect.width / 2f;
            rightBorder = Screen.width - rectTransform.rect.width / 2f;
            topBorder = Screen.height - rectTransform.rect.height / 2f;
            botBorder = rectTransform.rect.height / 2f;
            MenuLight.SetActive(true);
        }

        private void OnEnable()
        {
            // Resetting the flag here is what lets another mini game open after this object was
            // switched off.
            LightAnimShow = LightAnim();
            StartCoroutine(LightAnimShow);
            isDisplayMiniGame = false;
            MiniGameBackgroundPanel.localScale = new Vector3(0f, 0f);
        }

        /// <summary>
        /// A closed chat keeps its panel active with the popup scaled to zero, so the popup is shown
        /// again and the panel re-enabled: each opening asks the history anew.
        /// </summary>
        public void open_chat_panel()
        {
            chatPopup.transform.localScale = Vector3.one;
            ChatPanel.SetActive(false);
            ChatPanel.SetActive(true);
        }

        public void btn_GioVangOnclick()
        {
            GioVangPopup.SetActive(true);
        }

        public void btn_CloseGioVangOnclick()
        {
            GioVangPopup.SetActive(false);
        }

        public void close_GiftCode()
        {
            GiftCodePanel.SetActive(false);
        }

        public static void Show()
        {
            // Does nothing when mini games are disabled. Otherwise it may create the HUD through
            // Instance, and it switches off a ChatPopup object only if that object is active,
            // since GameObject.Find only finds active objects.
            if (GameUserData.IsGameMiniEnable())
            {
                Instance.transform.parent.gameObject.SetActive(true);
                Debug.Log("Show mini game icon");
                GameObject chatPopupObject = GameObject.Find("ChatPopup");
                if (chatPopupObject != null)
                {
                    Debug.Log("Start Hide chat popup");
                    chatPopupObject.SetActive(false);
                }
                Debug.Log("Hide chat popup");
            }
        }

        public static void Hide()
        {
            // Checks the field rather than Instance, so hiding never builds a new HUD.
            if (m_Instance != null)
            {
                Instance.transform.parent.gameObject.SetActive(false);
            }
        }

        public void Menu_OnClick()
        {
            if (Instance.isDrag)
            {
                Instance.isDrag = false;
                return;
            }

            if (Instance.isShowMenu)
            {
                StartCoroutine(_hideMenu());
                MenuLight.SetActive(true);
                StartCoroutine(LightAnimShow);
            }
            else
            {
                Instance._showMenu();
                StopCoroutine(LightAnimShow);
                MenuLight.SetActive(false);
            }
        }

        public void OnPointerDown()
        {
            // Stores the gap between the button and the pointer so that dragging keeps the point
            // the user grabbed.
            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;
            dragOffsetX = transform.position.x - mouseX;
            dragOffsetY = transform.position.y - mouseY;
        }

        public void Menu_OnDrag()
        {
            Instance.isDrag = true;

            // Each axis is clamped separately, so dragging past a limit slides the button along
            // it.
            float x = Input.mousePosition.x + dragOffsetX;
            if (x < leftBorder)
            {
                x = leftBorder;
            }
            if (x > rightBorder)
            {
                x = rightBorder;
            }

            float y = Input.mousePosition.y + dragOffsetY;
            if (y < botBorder)
            {
                y = botBorder;
            }
            if (y > topBorder)
            {
                y = topBorder;
            }

            transform.position = new Vector2(x, y);
        }

        public void BaCay_OnClick()
        {
            // The flag stops a second mini game from opening; it stays set until OnEnable runs
            // again.
            if (!isDisplayMiniGame)
            {
                isDisplayMiniGame = true;
                MiniGameBackgroundPanel.localScale = new Vector3(1f, 1f);
                // The mini-game object is activated before FindObjectOfType, which skips inactive
                // objects, so its manager can be found.
                obj3CayMini.SetActive(true);
                Mini3CayCardManager manager = FindObjectOfType<Mini3CayCardManager>();
                manager.ShowPopup();
                obj3CayMini.transform.localPosition = Vector3.zero;
                obj3CayMini.transform.SetAsLastSibling();
                // _hideMenu waits for the slide to finish and then, because isDisplayMiniGame is
                // now set, deactivates this object. That also stops its coroutines, including the
                // light pulse started next.
                StartCoroutine(_hideMenu());
                StartCoroutine(LightAnim());
            }
        }

        public void Poker_OnClick()
        {
            if (!isDisplayMiniGame)
            {
                isDisplayMiniGame = true;
                MiniGameBackgroundPanel.localScale = new Vector3(1f, 1f);
                objPokerMini.SetActive(true);
                // Same sequence as BaCay_OnClick, for the poker mini game.
                MiniPokerCardManager manager = FindObjectOfType<MiniPokerCardManager>();
                manager.ShowPopup();
                objPokerMini.transform.localPosition = Vector3.zero;
                objPokerMini.transform.SetAsLastSibling();
                StartCoroutine(_hideMenu());
                StartCoroutine(LightAnim());
            }
        }

        private void _showMenu()
        {
            if (menuAnimation != null)
            {
                StopCoroutine(menuAnimation);
            }
            isShowMenu = true;
            menuAnimation = StartCoroutine(Commons.MoveObjectToLocalPos(MenuDetail.gameObject, MenuDetail.gameObject.transform.localPosition, Vector3.zero, Vector3.one, 0.3f, true, false, 0f));
        }

        private IEnumerator _hideMenu()
        {
            if (menuAnimation != null)
            {
                StopCoroutine(menuAnimation);
            }
            isShowMenu = false;
            // Hiding slides MenuDetail to z 320 at zero scale over 0.3 s; showing returns it to
            // the local origin at full scale.
            menuAnimation = StartCoroutine(Commons.MoveObjectToLocalPos(MenuDetail.gameObject, MenuDetail.gameObject.transform.localPosition, Vector3.forward * 320f, Vector3.zero, 0.3f, true, false, 0f));
            // Yielding the Coroutine waits until the slide has finished before the check below.
            yield return menuAnimation;
            if (isDisplayMiniGame)
            {
                gameObject.SetActive(false);
            }
        }

        public void taiXiuOnClick()
        {
            if (!isDisplayMiniGame)
            {
                isDisplayMiniGame = true;
                MiniGameBackgroundPanel.localScale = new Vector3(1f, 1f);
                TaixiuMini.SetActive(true);
                // Same order as BaCay_OnClick, except that the light pulse starts before the menu
                // hides.
                MiniTaiXiuController controller = FindObjectOfType<MiniTaiXiuController>();
                controller.ShowPopup();
                TaixiuMini.transform.localPosition = Vector3.zero;
                TaixiuMini.transform.SetAsLastSibling();
                StartCoroutine(LightAnim());
                StartCoroutine(_hideMenu());
            }
        }

        public void BtnDoiThuong()
        {
            doiThuongDialog.SetActive(true);
        }

        public void profile_Click()
        {
            playerInfoDialog.SetActive(true);
            // The profile dialog shows the same sprite as the small avatar icon.
            myAvatar.sprite = IconAvatar.sprite;
        }

        public void ranking_Click()
        {
            RankingDialog.SetActive(true);
        }

        public void setting_Click()
        {
            settingDialog.SetActive(true);
        }

        public void NapTien_Click()
        {
        }

        public void btn_PayTable()
        {
        }

        public void btnHotLine_Onclick()
        {
        }

        public void btnGiftClick()
        {
        }

        public void btnCSKH()
        {
        }

        public void fanpageOnClick()
        {
            Application.OpenURL("https://www.facebook.com/");
        }

        public void btnEventOnClick()
        {
        }

        public void LoadEventDetail(string Id)
        {
            Debug.Log("Id");
        }

        public void btnMailBox_Onclick()
        {
        }

        public void LogoutClick()
        {
        }

        /// <summary>
        /// LoadJackPostIcon and LoadAvataIcon swap the same three objects: Avatar and imgXu against
        /// jackpostIcon.
        /// </summary>
        public void LoadJackPostIcon()
        {
            Avatar.SetActive(false);
            imgXu.SetActive(false);
            jackpostIcon.SetActive(true);
        }

        public void LoadAvataIcon()
        {
            Avatar.SetActive(true);
            imgXu.SetActive(true);
            jackpostIcon.SetActive(false);
        }

        public void LoadDoiThuongDialog()
        {
            doiThuongDialog.SetActive(true);
        }

        public void LoadVongQuayDialog()
        {
            vongQuayDialog.SetActive(true);
        }

        private IEnumerator LightAnim()
        {
            MenuLight.SetActive(true);
            Color c0 = new Color(1f, 1f, 1f, 1f);
            MenuLight.transform.localScale = new Vector3(1f, 1f, 1f);
            MenuLight.GetComponent<Image>().color = c0;

            while (true)
            {
                float elapsed = 0f;
                // elapsed is used directly as the Lerp factor, and Mathf.Lerp clamps it at 1. So
                // the light grows from 1 to 1.5 scale and fades to clear over the first second,
                // holds for the last 0.5 s, then resets and repeats.
                while (elapsed < 1.5f)
                {
                    Vector3 newScale = new Vector3(Mathf.Lerp(1f, 1.5f, elapsed), Mathf.Lerp(1f, 1.5f, elapsed), 1f);
                    Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, elapsed));
                    MenuLight.transform.localScale = newScale;
                    MenuLight.GetComponent<Image>().color = newColor;
                    yield return null;
                    elapsed += Time.deltaTime;
                }
                MenuLight.transform.localScale = new Vector3(1f, 1f, 1f);
                MenuLight.GetComponent<Image>().color = c0;
            }
        }

        public void SetTextHu(double cash)
        {
            // Counts from the previously shown value to the new one over 0.5 s, then stores the
            // new value as the next start. jar begins at 0, so the first call counts up from zero.
            StartCoroutine(Commons.CurrencyChange(HuText, jar, cash, 0.5f, true));
            jar = cash;
        }

        public void ShowPlayerCash()
        {
            // Finds the BasePlayer under Avatar and shows its cash text.
            BasePlayer player = Avatar.GetComponentInChildren<BasePlayer>();
            player.txtCash.gameObject.SetActive(true);
        }

        public void btnTopUser_Onclick()
        {
            topUserPopup.SetActive(true);
        }
    }
}
