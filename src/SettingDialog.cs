/*
 * Drives the settings popup: it toggles sound, vibration and invite blocking through GameUserData
 * and refreshes their on/off icons, opens help, forum and feedback targets, and confirms logout.
 * Awake captures the server connection or sends the player back to the Login scene; Show rewires
 * every button listener and plays the grow animation, while ClosePanel, CloseClick and Hide shrink
 * it away. A static list of AudioSources lets the sound toggle mute or unmute every registered
 * source at once.
 */
using System.Collections;
using System.Collections.Generic;
using Syrevia;
using Syrevia.Utility;
using Scripts.Network;
using Sfs2X;
using UnityEngine;
using UnityEngine.UI;

public class SettingDialog : MonoBehaviour
{
    public Button btnSound, btnVibrate, btnBlockInvite, btnLuatChoi, btnTroGiup, btnLogout, btnDienDan, btnGopY;
    public Image iconSound, iconVibrate, iconBlockInvite;
    public GopYDialog gopYDialog;
    public GameObject settingDialogObject;
    public ModelStyle Style;
    public GameObject background;
    public GameObject bgTitle;

    /// <summary>
    /// Shared by all instances; entries may be destroyed Unity objects, which the getter and
    /// BtnSoundClick drop as they find them.
    /// </summary>
    private static List<AudioSource> _audioSourceList = new List<AudioSource>();
    public static List<AudioSource> audioSourceList
    {
        get
        {
            // Stepping i back after RemoveAt keeps the scan from skipping the next item: with [a,
            // null, b], index 1 is removed, i returns to 0, and the next pass reads b at index 1.
            for (int i = 0; i < _audioSourceList.Count; i++)
            {
                if (_audioSourceList[i] == null)
                {
                    _audioSourceList.RemoveAt(i);
                    i--;
                }
            }
            return _audioSourceList;
        }
        // Assigning a list applies the current sound setting to each source, so new sources start
        // at volume 1 or 0.
        set
        {
            _audioSourceList = value;
            for (int i = 0; i < _audioSourceList.Count; i++)
            {
                _audioSourceList[i].volume = GameUserData.IsSoundOn() ? 1 : 0;
            }
        }
    }

    private static SettingDialog settingDialog;

    SmartFox sfs;
    ModalPanel modalPanel;

    public static SettingDialog Instance()
    {
        if (!settingDialog)
        {
            settingDialog = FindObjectOfType(typeof(SettingDialog)) as SettingDialog;
            if (!settingDialog)
            {
            }
        }
        return settingDialog;
    }
    void Awake()
    {
        // When no connection exists, sfs stays null and the Login scene is loaded; the help-video
        // handler reads sfs.CurrentZone and so relies on this branch having succeeded.
        if (ConnectionManager.IsInitialized)
            sfs = ConnectionManager.Connection;
        else
        {
            AutoFade.LoadLevel("Login");
            return;
        }
    }

    public bool isCanvasOverlay;

    public void Show()
    {
        // Until app review is finished these four buttons are hidden; nothing in this class shows
        // them again.
        if (!GameUserData.IsAppReviewFinished())
        {
            btnGopY.gameObject.SetActive(false);
            btnLuatChoi.gameObject.SetActive(false);
            btnDienDan.gameObject.SetActive(false);
            btnTroGiup.gameObject.SetActive(false);
        }
        // A second Show while the panel is open acts as a toggle and closes it at once, without
        // the shrink animation.
        if (settingDialogObject.activeSelf)
        {
            settingDialogObject.SetActive(false);
            return;
        }
        // modalPanel is set only here, and the click handlers that use it are attached only here
        // too, so they never run before it is assigned.
        modalPanel = ModalPanel.Instance();

        iconSound.sprite = GameUserData.IsSoundOn() ? Resources.Load<Sprite>("Sprites/Game/setting_on") : Resources.Load<Sprite>("Sprites/Game/setting_off");
        iconVibrate.sprite = GameUserData.IsVibrateOn() ? Resources.Load<Sprite>("Sprites/Game/setting_on") : Resources.Load<Sprite>("Sprites/Game/setting_off");
        // This icon is inverted: it shows on when invites are allowed and off when they are
        // blocked.
        iconBlockInvite.sprite = GameUserData.IsBlockInvite() ? Resources.Load<Sprite>("Sprites/Game/setting_off") : Resources.Load<Sprite>("Sprites/Game/setting_on");

        // Clearing before adding keeps repeated Show calls from stacking duplicate handlers on
        // each button.
        btnSound.onClick.RemoveAllListeners();
        btnVibrate.onClick.RemoveAllListeners();
        btnBlockInvite.onClick.RemoveAllListeners();
        btnLogout.onClick.RemoveAllListeners();
        btnGopY.onClick.RemoveAllListeners();
        btnLuatChoi.onClick.RemoveAllListeners();
        btnTroGiup.onClick.RemoveAllListeners();
        btnDienDan.onClick.RemoveAllListeners();

        btnSound.onClick.AddListener(BtnSoundClick);
        btnVibrate.onClick.AddListener(BtnVibrateClick);
        btnBlockInvite.onClick.AddListener(BtnBlockInviteClick);
        btnLogout.onClick.AddListener(BtnLogoutClick);
        btnGopY.onClick.AddListener(BtnGopYClick);
        btnLuatChoi.onClick.AddListener(BtnLuatChoiClick);
        btnTroGiup.onClick.AddListener(BtnTroGiupClick);
        btnDienDan.onClick.AddListener(BtnDienDanClick);

        settingDialogObject.SetActive(true);
        // The first child is the animated panel; it starts at zero scale and grows to full size
        // over 0.3 seconds.
        settingDialogObject.transform.GetChild(0).localScale = Vector3.zero;
        transform.SetAsLastSibling();
        StartCoroutine(Commons.MoveObjectToPos(settingDialogObject.transform.GetChild(0).gameObject, settingDialogObject.transform.GetChild(0).position, Vector3.one, 0.3f, true));
    }

    private void BtnBlockInviteClick()
    {
        GameUserData.SetBlockInvite();
        iconBlockInvite.sprite = GameUserData.IsBlockInvite() ? Resources.Load<Sprite>("Sprites/Game/setting_off") : Resources.Load<Sprite>("Sprites/Game/setting_on");
    }

    private void BtnSoundClick()
    {
        GameUserData.SetSound();
        iconSound.sprite = GameUserData.IsSoundOn() ? Resources.Load<Sprite>("Sprites/Game/setting_on") : Resources.Load<Sprite>("Sprites/Game/setting_off");
        // Walks the backing list directly, pruning destroyed sources the same way as the getter
        // and setting the rest to volume 1 when sound is on and 0 when off.
        for (int i = 0; i < _audioSourceList.Count; i++)
        {
            if (_audioSourceList[i] == null)
            {
                _audioSourceList.RemoveAt(i);
                i--;
            }
            else
            {
                _audioSourceList[i].volume = GameUserData.IsSoundOn() ? 1 : 0;
            }
        }
    }
    private void BtnVibrateClick()
    {
        GameUserData.SetVibrate();
        iconVibrate.sprite = GameUserData.IsVibrateOn() ? Resources.Load<Sprite>("Sprites/Game/setting_on") : Resources.Load<Sprite>("Sprites/Game/setting_off");
    }
    private void BtnLogoutClick()
    {
        // LogoutConfirm runs only when the player confirms in the modal.
        modalPanel.Show("Bạn chắc chắn muốn thoát game ?", string.Empty, false, "Thoát thôi", "Nghĩ đã", LogoutConfirm);
    }

    private void BtnGopYClick()
    {
        gopYDialog.isCanvasOverlay = isCanvasOverlay;
        gopYDialog.Show();
    }

    private void BtnLuatChoiClick()
    {
        if (string.IsNullOrEmpty(GameUserData.GetVideoHelpUrl(sfs.CurrentZone)))
        {
            modalPanel.Show("Đang cập nhật nội dung");
        }
        else
            Application.OpenURL(GameUserData.GetVideoHelpUrl(sfs.CurrentZone));
    }
    private void BtnTroGiupClick()
    {
        if (string.IsNullOrEmpty(GameUserData.GetWebSite()))
        {
            modalPanel.Show("Website đang được nâng cấp. Mời bạn ghé thăm sau.", "Thông Báo", false, "Đóng");
        }
        else
            Application.OpenURL(GameUserData.GetWebSite());
    }

    private void BtnDienDanClick()
    {
        if (string.IsNullOrEmpty(GameUserData.GetFanPage()))
        {
            modalPanel.Show("Diễn đàn đang được nâng cấp. Mời bạn ghé thăm sau.", "Thông Báo", false, "Đóng");
        }
        else
            Application.OpenURL(GameUserData.GetFanPage());
    }

    private void LogoutConfirm()
    {
        // The offline-state coroutine is started before the listeners are removed and the
        // connection is dropped, and the app then quits.
        StartCoroutine(UserFriends.ChangeState(UserFriends.USER_STATE_OFFLINE, GameUserData.getGameServerId()));
        ConnectionManager.Connection.RemoveAllEventListeners();
        ConnectionManager.Connection.Disconnect();
        Application.Quit();
    }

    public void ClosePanel()
    {
        // Depends on the panel sitting three levels below settingDialogObject; the bounds test
        // matches the one in GopYDialog.ClosePanel.
        RectTransform dialogPane = settingDialogObject.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();

        Vector2 mousePosition = isCanvasOverlay ? (Vector2)Input.mousePosition : Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector3[] corners = new Vector3[4];
        dialogPane.GetWorldCorners(corners); // normal screen approach can instead be used
        if (mousePosition.x < corners[0].x || mousePosition.x > corners[2].x ||
            mousePosition.y < corners[0].y || mousePosition.y > corners[2].y)
            StartCoroutine(Hide());
    }

    public void CloseClick()
    {
        StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        // Resetting to full scale first makes the shrink always start from full size; the
        // 0.4-second wait outlasts the 0.3-second animation before deactivation.
        settingDialogObject.transform.GetChild(0).localScale = Vector3.one;
        StartCoroutine(Commons.MoveObjectToPos(settingDialogObject.transform.GetChild(0).gameObject, settingDialogObject.transform.GetChild(0).position, Vector3.zero, 0.3f, true));
        yield return new WaitForSeconds(0.4f);
        settingDialogObject.SetActive(false);
    }
}
