/*
 * Builds and drives the game board of a Unity scene and the buttons around it. BanCo keeps
 * everything in static fields: a 9×10 grid of OCo cells, two markers for the last move, and one
 * cPhe record per side holding 16 pieces (1 Tuong, 2 Sy, 2 Tinh, 2 Xe, 2 Phao, 2 Ma, 5 Tot). Init
 * must run first, because ResetCanMove, ResetBanCo, SetLastMove and ChieuTuong all read the grid,
 * markers and records it fills. ChieuTuong reports whether a side's Tuong is attacked by asking
 * each living enemy Xe, Phao, Ma and Tot whether it can move onto that cell. ButtonManager finds
 * dialogs by tag and sends SmartFox extension requests to the last joined room; Audios holds sound
 * names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Syrevia.CoTuong
{
    public class BanCo : MonoBehaviour
    {
        /// <summary>
        /// Sprites keyed by sprite name, loaded once by Init; being static, they persist across
        /// Init calls, and two sprites with the same name would make Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, Sprite> coTuongSprites = new Dictionary<string, Sprite>();
        #region Static
        /// <summary>
        /// The offsets put cell (0,0) at local (-198,-220) and cell (8,9) at (8*44-198, 9*44-220) =
        /// (154,176).
        /// </summary>
        private const float deltaX = 198;
        private const float deltaY = 220;
        /// <summary>
        /// Indexed [column 0..8, row 0..9], the order SetLastMove takes as Cot then Hang.
        /// </summary>
        public static OCo[,] ViTri= new OCo[9,10];
        public static cPhe PheDo = new cPhe();
        public static cPhe PheDen = new cPhe();
        /// <summary>
        /// ResetBanCo unselects this piece but does not clear the reference.
        /// </summary>
        public static QuanCo QuanCoSelected = null;
        /// <summary>
        /// KHONG_CO marks this client as a spectator; XinHoa_OnClick and XinThua_OnClick refuse to
        /// act in that case.
        /// </summary>
        public static ePhe playPhe = ePhe.DO;
        public static ePhe curPhe = ePhe.DO;
        /// <summary>
        /// Read only by the draw check: timePlayer*2 minus both players' TimePlay must be at least
        /// 300.
        /// </summary>
        public static float timePlayer = 0;
        /// <summary>
        /// XinHoa_OnClick sets this to 5 after a draw request and refuses another while it is above
        /// 0; ResetBanCo sets it back to 0.
        /// </summary>
        public static int moveToDrawRequest = 0;
        #endregion

        /// <summary>
        /// Created and hidden by Init, shown only by SetLastMove.
        /// </summary>
        private static GameObject lastMoveFrom, lastMoveTo;

        /// <summary>
        /// Each call instantiates a fresh set of cells, markers and pieces and overwrites the
        /// static references, so it should run once per board.
        /// </summary>
        public static void Init(Transform Board, Transform BoardCanMove)
        {
            // The sprite atlas is loaded only while the dictionary is empty, so later calls reuse
            // the first load.
            if (coTuongSprites.Count == 0)
            {
                var sprites = Resources.LoadAll<Sprite>("Sprites/CoTuong/cotuong");
                foreach(Sprite s in sprites)
                {
                    coTuongSprites.Add(s.name, s);
                }
            }

            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    // Cells are 44 units apart. For example, cell (4,5) sits at (4*44-198,
                    // 5*44-220) = (-22, 0).
                    ViTri[i, j] = Instantiate(Resources.Load<OCo>("Prefaps/CoTuong/OCo"));
                    ViTri[i, j].name = string.Format("OCo[{0},{1}]", i, j);
                    ViTri[i, j].transform.SetParent(BoardCanMove);
                    ViTri[i, j].transform.localScale = Vector3.one;
                    ViTri[i, j].transform.localPosition = new Vector3(i * 44 - deltaX, j * 44 - deltaY);
                    // Every cell starts with no side, no piece type and -1 as its last argument.
                    ViTri[i, j].Init(i, j, ePhe.KHONG_CO, eQuanCo.KHONG_CO, -1);
                }
            }

            // The markers are parented to Board, not to BoardCanMove like the cells; SetLastMove
            // places them by world position, so their parent's offset does not matter.
            lastMoveFrom = Instantiate(Resources.Load<GameObject>("Prefaps/CoTuong/LastMoveFrom"));
            lastMoveFrom.name = "LastMoveFrom";
            lastMoveFrom.transform.SetParent(Board);
            lastMoveFrom.transform.localScale = Vector3.one;
            lastMoveFrom.SetActive(false);
            lastMoveTo = Instantiate(Resources.Load<GameObject>("Prefaps/CoTuong/LastMoveTo"));
            lastMoveTo.name = "LastMoveTo";
            lastMoveTo.transform.SetParent(Board);
            lastMoveTo.transform.localScale = Vector3.one;
            lastMoveTo.SetActive(false);

            // The index passed to InstantiateQuanCo matches the array slot each piece fills, so
            // piece thutu n of a type is always at [n]. Every piece is returned inactive and no
            // position is given here.
            PheDo.Phe = ePhe.DO;
            PheDo.qTuong = InstantiateQuanCo(Board, eQuanCo.TUONG, PheDo.Phe).GetComponent<Tuong>();
            PheDo.qSy[0] = InstantiateQuanCo(Board, eQuanCo.SY, PheDo.Phe, 0).GetComponent<Sy>();
            PheDo.qSy[1] = InstantiateQuanCo(Board, eQuanCo.SY, PheDo.Phe, 1).GetComponent<Sy>();
            PheDo.qTinh[0] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDo.Phe, 0).GetComponent<Tinh>();
            PheDo.qTinh[1] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDo.Phe, 1).GetComponent<Tinh>();
            PheDo.qXe[0] = InstantiateQuanCo(Board, eQuanCo.XE, PheDo.Phe, 0).GetComponent<Xe>();
            PheDo.qXe[1] = InstantiateQuanCo(Board, eQuanCo.XE, PheDo.Phe,1).GetComponent<Xe>();
            PheDo.qPhao[0] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDo.Phe,0).GetComponent<Phao>();
            PheDo.qPhao[1] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDo.Phe,1).GetComponent<Phao>();
            PheDo.qMa[0] = InstantiateQuanCo(Board, eQuanCo.MA, PheDo.Phe, 0).GetComponent<Ma>();
            PheDo.qMa[1] = InstantiateQuanCo(Board, eQuanCo.MA, PheDo.Phe, 1).GetComponent<Ma>();
            PheDo.qTot[0] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 0).GetComponent<Tot>();
            PheDo.qTot[1] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 1).GetComponent<Tot>();
            PheDo.qTot[2] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 2).GetComponent<Tot>();
            PheDo.qTot[3] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 3).GetComponent<Tot>();
            PheDo.qTot[4] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 4).GetComponent<Tot>();

            PheDen.Phe = ePhe.DEN;
            PheDen.qTuong = InstantiateQuanCo(Board, eQuanCo.TUONG, PheDen.Phe).GetComponent<Tuong>();
            PheDen.qSy[0] = InstantiateQuanCo(Board, eQuanCo.SY, PheDen.Phe, 0).GetComponent<Sy>();
            PheDen.qSy[1] = InstantiateQuanCo(Board, eQuanCo.SY, PheDen.Phe, 1).GetComponent<Sy>();
            PheDen.qTinh[0] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDen.Phe, 0).GetComponent<Tinh>();
            PheDen.qTinh[1] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDen.Phe, 1).GetComponent<Tinh>();
            PheDen.qXe[0] = InstantiateQuanCo(Board, eQuanCo.XE, PheDen.Phe, 0).GetComponent<Xe>();
            PheDen.qXe[1] = InstantiateQuanCo(Board, eQuanCo.XE, PheDen.Phe, 1).GetComponent<Xe>();
            PheDen.qPhao[0] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDen.Phe, 0).GetComponent<Phao>();
            PheDen.qPhao[1] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDen.Phe, 1).GetComponent<Phao>();
            PheDen.qMa[0] = InstantiateQuanCo(Board, eQuanCo.MA, PheDen.Phe, 0).GetComponent<Ma>();
            PheDen.qMa[1] = InstantiateQuanCo(Board, eQuanCo.MA, PheDen.Phe, 1).GetComponent<Ma>();
            PheDen.qTot[0] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 0).GetComponent<Tot>();
            PheDen.qTot[1] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 1).GetComponent<Tot>();
            PheDen.qTot[2] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 2).GetComponent<Tot>();
            PheDen.qTot[3] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 3).GetComponent<Tot>();
            PheDen.qTot[4] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 4).GetComponent<Tot>();
        }

        /// <summary>
        /// Adds the component matching the type and wires its imgQuanCo to the Image on the
        /// prefab's first child before that component's Init runs. For a type outside the seven
        /// cases, neither switch adds anything, and the caller's GetComponent returns null.
        /// </summary>
        static GameObject InstantiateQuanCo(Transform Board, eQuanCo ten, ePhe phe, int thutu = 0)
        {
            GameObject g = (GameObject)Instantiate(Resources.Load("Prefaps/CoTuong/QuanCo"));

            switch (ten)
            {
                case eQuanCo.TUONG: g.AddComponent<Tuong>(); g.GetComponent<Tuong>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
                case eQuanCo.SY: g.AddComponent<Sy>(); g.GetComponent<Sy>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
                case eQuanCo.TINH: g.AddComponent<Tinh>(); g.GetComponent<Tinh>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
                case eQuanCo.XE: g.AddComponent<Xe>(); g.GetComponent<Xe>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
                case eQuanCo.PHAO: g.AddComponent<Phao>(); g.GetComponent<Phao>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
                case eQuanCo.MA: g.AddComponent<Ma>(); g.GetComponent<Ma>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
                case eQuanCo.TOT: g.AddComponent<Tot>(); g.GetComponent<Tot>().imgQuanCo = g.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>(); break;
            }

            g.name = ten.ToString();
            g.transform.SetParent(Board);
            g.transform.localScale = Vector3.one;

            switch (ten)
            {
                case eQuanCo.TUONG: g.GetComponent<Tuong>().Init(ten, phe, thutu); break;
                case eQuanCo.SY: g.GetComponent<Sy>().Init(ten, phe, thutu); break;
                case eQuanCo.TINH: g.GetComponent<Tinh>().Init(ten, phe, thutu); break;
                case eQuanCo.XE: g.GetComponent<Xe>().Init(ten, phe, thutu); break;
                case eQuanCo.PHAO: g.GetComponent<Phao>().Init(ten, phe, thutu); break;
                case eQuanCo.MA: g.GetComponent<Ma>().Init(ten, phe, thutu); break;
                case eQuanCo.TOT: g.GetComponent<Tot>().Init(ten, phe, thutu); break;
            }

            // The piece is deactivated only after Init, so Init runs on an active object.
            g.SetActive(false);

            return g;
        }

        /// <summary>
        /// Calls Show(false) on all 90 cells.
        /// </summary>
        public static void ResetCanMove()
        {
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    ViTri[i, j].Show(false);
                }
            }
        }

        /// <summary>
        /// Clears the cells' side and type, the check flags, the markers and the draw counter; the
        /// pieces standing on the board are taken off it. The selected piece is unselected, but
        /// QuanCoSelected keeps its reference.
        /// </summary>
        public static void ResetBanCo()
        {
            // Both generals' IsEatThreaten flags are cleared before the pieces are taken off.
            PheDo.qTuong.IsEatThreaten = false;
            PheDen.qTuong.IsEatThreaten = false;
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    // Take is called only on cells whose piece type is not KHONG_CO. The cell is
                    // cleared whatever its state.
                    if (ViTri[i, j].TenQuanCo != eQuanCo.KHONG_CO)
                    {
                        ViTri[i, j].QuanCo.Take();
                    }
                    ViTri[i, j].TenQuanCo = eQuanCo.KHONG_CO;
                    ViTri[i, j].Phe = ePhe.KHONG_CO;
                    ViTri[i, j].Show(false);
                }
            }
            lastMoveFrom.SetActive(false);
            lastMoveTo.SetActive(false);
            if (QuanCoSelected != null)
            {
                QuanCoSelected.Select(false);
            }
            moveToDrawRequest = 0;
        }

        /// <summary>
        /// Arguments are column then row and must lie in 0..8 and 0..9, or the array access throws.
        /// Both markers copy the cells' world positions and are then shown.
        /// </summary>
        public static void SetLastMove(int fromCot, int fromHang, int toCot, int toHang)
        {
            lastMoveFrom.transform.position = ViTri[fromCot, fromHang].transform.position;
            lastMoveTo.transform.position = ViTri[toCot, toHang].transform.position;
            lastMoveFrom.SetActive(true);
            lastMoveTo.SetActive(true);
        }

        /// <summary>
        /// Only the enemy's Xe, Phao, Ma and Tot are asked. Each IsDead test comes first, so a dead
        /// piece's IsCanMove is never called, and the || chain stops at the first attacker found. A
        /// general whose Phe is neither DO nor DEN yields false.
        /// </summary>
        public static bool ChieuTuong(QuanCo tuong)
        {
            bool inCheck = false;

            if (tuong.Phe == ePhe.DO)
            {
                if (
                    (!PheDen.qXe[0].IsDead && PheDen.qXe[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qXe[1].IsDead && PheDen.qXe[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qPhao[0].IsDead && PheDen.qPhao[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qPhao[1].IsDead && PheDen.qPhao[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qMa[0].IsDead && PheDen.qMa[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qMa[1].IsDead && PheDen.qMa[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qTot[0].IsDead && PheDen.qTot[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qTot[1].IsDead && PheDen.qTot[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qTot[2].IsDead && PheDen.qTot[2].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qTot[3].IsDead && PheDen.qTot[3].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDen.qTot[4].IsDead && PheDen.qTot[4].IsCanMove(tuong.Cot, tuong.Hang))
                    )
                {
                    inCheck = true;
                }
            }
            else if (tuong.Phe == ePhe.DEN)
            {
                if ((!PheDo.qXe[0].IsDead && PheDo.qXe[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qXe[1].IsDead && PheDo.qXe[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qPhao[0].IsDead && PheDo.qPhao[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qPhao[1].IsDead && PheDo.qPhao[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qMa[0].IsDead && PheDo.qMa[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qMa[1].IsDead && PheDo.qMa[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qTot[0].IsDead && PheDo.qTot[0].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qTot[1].IsDead && PheDo.qTot[1].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qTot[2].IsDead && PheDo.qTot[2].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qTot[3].IsDead && PheDo.qTot[3].IsCanMove(tuong.Cot, tuong.Hang))
                    || (!PheDo.qTot[4].IsDead && PheDo.qTot[4].IsCanMove(tuong.Cot, tuong.Hang))
                    )
                {
                    inCheck = true;
                }
            }

            return inCheck;
        }
    }

    /// <summary>
    /// Button handlers; each click looks up its target by tag at that moment, so a missing tagged
    /// object or component throws there.
    /// </summary>
    public class ButtonManager : MonoBehaviour
    {
        public Transform Btn;
        /// <summary>
        /// Set only by DelayXinHoa; XinHoa_OnClick gates on BanCo.moveToDrawRequest instead.
        /// </summary>
        bool canXinHoa = true;

        #region Public methods
        public void History_OnClick()
        {
            GameObject historyGame = Instantiate(Resources.Load("Prefaps/HistoryGame")) as GameObject;
            historyGame.transform.SetParent(Btn, false);
            historyGame.SetActive(true);
        }

        public void Back_OnClick()
        {
            var gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            gameManager.PlayerLeaveRoom();
        }

        public void Chat_OnClick()
        {
            var chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chatManager.Show();
        }

        public void Camera_OnClick()
        {
            var captureScreen = GameObject.FindGameObjectWithTag("CaptureDialog").GetComponent<CaptureScreen>();
            // The name carries the local time to the second (yyyyMMddHHmmss), so two captures in
            // the same second get the same file name.
            captureScreen.filename = string.Format("CoTuong_{0}.png", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            captureScreen.Show();
        }

        public void NapTien_OnClick()
        {
            QuickSMS.Show();
        }

        public void Setting_OnClick()
        {
            var settingDialog = GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>();
            settingDialog.Show();
            // The dialog's first child is activated after Show.
            GameObject go = settingDialog.transform.GetChild(0).gameObject;
            go.SetActive(true);
        }

        /// <summary>
        /// Hides the ready button and sends the negation of player 0's current IsReady flag, so
        /// each click asks the server to toggle readiness.
        /// </summary>
        public void Ready_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            gameManager._btnReady.gameObject.SetActive(false);
            Sfs2X.Entities.Data.ISFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
            sendObject.PutBool("isReady", !gameManager._players[0].IsReady);
            Sfs2X.SmartFox sfs = Scripts.Network.ConnectionManager.Connection;
            sfs.Send(new Sfs2X.Requests.ExtensionRequest("PLAYER_READY", sendObject, sfs.LastJoinedRoom));
        }

        public void XinHoa_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // The checks run in order: spectator, then elapsed time, then a pending request. Only
            // the first check that fails shows its message.
            if (BanCo.playPhe == ePhe.KHONG_CO)
            {
                gameManager.modalPanel.Show("Bạn là người xem");
                return;
            }

            // For example, with timePlayer 600 and TimePlay values of 450 and 450, 1200-900 = 300
            // passes; with 450 and 500, 1200-950 = 250 is refused.
            if (BanCo.timePlayer*2 - gameManager._players[0].TimePlay - gameManager._players[1].TimePlay < 300)
            {
                gameManager.modalPanel.Show("Phải đủ 5 phút mới có thể xin hòa");
                return;
            }

            if (BanCo.moveToDrawRequest > 0)
            {
                gameManager.modalPanel.Show("Bạn vừa xin hòa xong");
                return;
            }

            // The request carries an empty SFSObject. The local message is posted without waiting
            // for any reply.
            Sfs2X.Entities.Data.ISFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
            Sfs2X.SmartFox sfs = Scripts.Network.ConnectionManager.Connection;
            sfs.Send(new Sfs2X.Requests.ExtensionRequest("PLAYER_XIN_HOA", sendObject, sfs.LastJoinedRoom));
            gameManager.PublicMessage("Đã gửi yêu cầu xin hòa.");
            // Blocks further requests until the counter is back to 0.
            BanCo.moveToDrawRequest = 5;
        }

        /// <summary>
        /// Clears canXinHoa for 60 seconds and then sets it again; it only runs if started as a
        /// coroutine.
        /// </summary>
        IEnumerator DelayXinHoa()
        {
            canXinHoa = false;
            yield return new WaitForSeconds(60);
            canXinHoa = true;
        }

        public void XinThua_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            if (BanCo.playPhe == ePhe.KHONG_CO)
            {
                gameManager.modalPanel.Show("Bạn là người xem");
                return;
            }

            // Nothing is sent unless the confirm delegate runs. After sending, Waiting.Start is
            // called. The final null is passed for the cancel callback.
            gameManager.modalPanel.Show("Bạn có chắc chắn chịu thua?", "CHỊU THUA", false, "ĐỒNG Ý","HUỶ", delegate() {
                Sfs2X.Entities.Data.ISFSObject sendObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
                Sfs2X.SmartFox sfs = Scripts.Network.ConnectionManager.Connection;
                sfs.Send(new Sfs2X.Requests.ExtensionRequest("PLAYER_XIN_THUA", sendObject, sfs.LastJoinedRoom));
                Waiting.Start();
            },null);
        }
        #endregion Public methods
    }
    /// <summary>
    /// Sound names kept as public static strings; being non-const, any code can reassign them at
    /// run time.
    /// </summary>
    public class Audios
    {
        public static string AUDIO_AN_BAI = "an_bai";
        public static string AUDIO_BOC_BAI = "boc_bai";
        public static string AUDIO_CHIA_BAI = "chia_bai";
        public static string AUDIO_DAT_TIEN = "dat_tien";
        public static string AUDIO_HA_BAI = "ha_bai";
        public static string AUDIO_LOSE = "lose";
        public static string AUDIO_BAO_1 = "mo_bat";
        public static string AUDIO_TICK_TOCK = "tick_tock_loop";
        public static string AUDIO_WINNER = "winer";
        public static string AUDIO_XEP_BAI = "xep_bai";
        public static string AUDIO_XOC_DIA = "xoc_dia";
    }
    /// <summary>
    /// One side's pieces. Array sizes match the piece counts Init creates, and each slot index
    /// equals the thutu the piece was built with.
    /// </summary>
    public class cPhe
    {
        public ePhe Phe;
        public Tuong qTuong;
        public Sy[] qSy = new Sy[2];
        public Tinh[] qTinh = new Tinh[2];
        public Xe[] qXe = new Xe[2];
        public Phao[] qPhao = new Phao[2];
        public Ma[] qMa = new Ma[2];
        public Tot[] qTot = new Tot[5];
    }
}
