/*
 * Keeps the whole state of one board as static members shared with the piece classes: a 9-by-10
 * grid of OCo squares indexed [column, row], two cPhe sides each with a general and 15 other
 * pieces, the selected piece, the side to move, the time and a draw-offer counter. Init must run
 * before anything else. It loads the piece sprites, builds the squares under BoardCanMove, and
 * builds the last-move markers and all 32 pieces under Board, leaving the pieces inactive.
 * ResetBanCo empties the board, SetLastMove moves the two markers, and ChieuTuong asks each living
 * enemy non-general piece whether its IsCanMove reaches a general's square.
 */
using Syrevia.CoTuong;
using System.Collections.Generic;
using UnityEngine;

namespace Syrevia.CoUp
{
    public class BanCo : MonoBehaviour
    {
        /// <summary>
        /// Subtracted from column index × 44 to place the squares: column 0 sits at x = -198 and
        /// column 8 at 8 × 44 - 198 = 154. deltaY does the same for rows, giving y from -220 (row
        /// 0) to 176 (row 9).
        /// </summary>
        private static float deltaX = 198f;  // 50% chiều rộng b.cờ
        private static float deltaY = 220f; // 50% chiều dài

        /// <summary>
        /// Both markers are created by Init, so SetLastMove and ResetBanCo must not run before it.
        /// </summary>
        private static GameObject lastMoveFrom;
        private static GameObject lastMoveTo;
        /// <summary>
        /// Filled only while it is empty and keyed by sprite name, so the sprites are loaded once
        /// even if Init runs again.
        /// </summary>
        public static Dictionary<string, Sprite> coTuongSprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// The first index is the column (0–8) and the second is the row (0–9), matching the bounds
        /// checks in the pieces' IsCanMove; every entry stays null until Init.
        /// </summary>
        public static OCo[,] ViTri = new OCo[9, 10];
        public static cPhe PheDo = new cPhe();
        public static cPhe PheDen = new cPhe();
        /// <summary>
        /// ResetBanCo deselects this piece but leaves the reference set.
        /// </summary>
        public static QuanCo QuanCoSelected = null;
        /// <summary>
        /// XEM marks a spectator, and ButtonManager refuses draw offers and resignations in that
        /// case.
        /// </summary>
        public static ePhe playPhe = ePhe.DO; // Phe do KTV sau khi bắt đầu xếp bàn cờ là thuộc về ai
        public static ePhe curPhe = ePhe.DO;  // Lượt của phe nào?
        /// <summary>
        /// ButtonManager treats twice this value minus both players' TimePlay as the time already
        /// played.
        /// </summary>
        public static float timePlayer = 0f; // Time chơi của mỗi bên
        /// <summary>
        /// While this is nonzero a new draw offer is refused. It is set to 5 after an offer, counts
        /// down one per move and is cleared to 0 by ResetBanCo.
        /// </summary>
        public static int moveToDrawRequest = 0; // move đếm để DrawRequest

        /// <summary>
        /// Calling Init again builds a new set of squares, markers and pieces and overwrites ViTri
        /// and both sides' references; the earlier objects are not destroyed here.
        /// </summary>
        public static void Init(Transform Board, Transform BoardCanMove)
        {
            if (BanCo.coTuongSprites.Count == 0)
            {
                Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/CoTuong/cotuong");
                foreach (Sprite sp in sprites)
                {
                    // Dictionary.Add throws if two loaded sprites share a name.
                    BanCo.coTuongSprites.Add(sp.name, sp);
                }
            }

            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    // Each square comes from the same prefab and starts empty; its name records
                    // its [column,row] index.
                    ViTri[i, j] = Instantiate(Resources.Load<OCo>("Prefaps/CoUp/OCo"));
                    ViTri[i, j].name = string.Format("OCo[{0},{1}]", i, j);
                    ViTri[i, j].transform.SetParent(BoardCanMove);
                    ViTri[i, j].transform.localScale = Vector3.one;
                    ViTri[i, j].transform.localPosition = new Vector3(i * 44 - deltaX, j * 44 - deltaY);
                    ViTri[i, j].Init(i, j, ePhe.KHONG_CO, eQuanCo.KHONG_CO, -1);
                }
            }
            // The markers are parented to Board rather than BoardCanMove and stay hidden until
            // SetLastMove.
            lastMoveFrom = Instantiate(Resources.Load<GameObject>("Prefaps/CoUp/LastMoveFrom"));
            lastMoveFrom.name = "LastMoveFrom";
            lastMoveFrom.transform.SetParent(Board);
            lastMoveFrom.transform.localScale = Vector3.one;
            lastMoveFrom.SetActive(false);

            lastMoveTo = Instantiate(Resources.Load<GameObject>("Prefaps/CoUp/LastMoveTo"));
            lastMoveTo.name = "LastMoveTo";
            lastMoveTo.transform.SetParent(Board);
            lastMoveTo.transform.localScale = Vector3.one;
            lastMoveTo.SetActive(false);

            // Slot layout of qCo, also used for black: 0–1 SY, 2–3 TINH, 4–5 XE, 6–7 PHAO, 8–9 MA,
            // 10–14 TOT. The slot number is passed as thutu, while the general takes the default
            // thutu of 0.
            PheDo.Phe = ePhe.DO;
            PheDo.qTuong = InstantiateQuanCo(Board, eQuanCo.TUONG, PheDo.Phe).GetComponent<Tuong>();
            PheDo.qCo[0] = InstantiateQuanCo(Board, eQuanCo.SY, PheDo.Phe, 0).GetComponent<Sy>();
            PheDo.qCo[1] = InstantiateQuanCo(Board, eQuanCo.SY, PheDo.Phe, 1).GetComponent<Sy>();
            PheDo.qCo[2] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDo.Phe, 2).GetComponent<Tinh>();
            PheDo.qCo[3] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDo.Phe, 3).GetComponent<Tinh>();
            PheDo.qCo[4] = InstantiateQuanCo(Board, eQuanCo.XE, PheDo.Phe, 4).GetComponent<Xe>();
            PheDo.qCo[5] = InstantiateQuanCo(Board, eQuanCo.XE, PheDo.Phe, 5).GetComponent<Xe>();
            PheDo.qCo[6] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDo.Phe, 6).GetComponent<Phao>();
            PheDo.qCo[7] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDo.Phe, 7).GetComponent<Phao>();
            PheDo.qCo[8] = InstantiateQuanCo(Board, eQuanCo.MA, PheDo.Phe, 8).GetComponent<Ma>();
            PheDo.qCo[9] = InstantiateQuanCo(Board, eQuanCo.MA, PheDo.Phe, 9).GetComponent<Ma>();
            PheDo.qCo[10] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 10).GetComponent<Tot>();
            PheDo.qCo[11] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 11).GetComponent<Tot>();
            PheDo.qCo[12] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 12).GetComponent<Tot>();
            PheDo.qCo[13] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 13).GetComponent<Tot>();
            PheDo.qCo[14] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDo.Phe, 14).GetComponent<Tot>();

            PheDen.Phe = ePhe.DEN;
            PheDen.qTuong = InstantiateQuanCo(Board, eQuanCo.TUONG, PheDen.Phe).GetComponent<Tuong>();
            PheDen.qCo[0] = InstantiateQuanCo(Board, eQuanCo.SY, PheDen.Phe, 0).GetComponent<Sy>();
            PheDen.qCo[1] = InstantiateQuanCo(Board, eQuanCo.SY, PheDen.Phe, 1).GetComponent<Sy>();
            PheDen.qCo[2] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDen.Phe, 2).GetComponent<Tinh>();
            PheDen.qCo[3] = InstantiateQuanCo(Board, eQuanCo.TINH, PheDen.Phe, 3).GetComponent<Tinh>();
            PheDen.qCo[4] = InstantiateQuanCo(Board, eQuanCo.XE, PheDen.Phe, 4).GetComponent<Xe>();
            PheDen.qCo[5] = InstantiateQuanCo(Board, eQuanCo.XE, PheDen.Phe, 5).GetComponent<Xe>();
            PheDen.qCo[6] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDen.Phe, 6).GetComponent<Phao>();
            PheDen.qCo[7] = InstantiateQuanCo(Board, eQuanCo.PHAO, PheDen.Phe, 7).GetComponent<Phao>();
            PheDen.qCo[8] = InstantiateQuanCo(Board, eQuanCo.MA, PheDen.Phe, 8).GetComponent<Ma>();
            PheDen.qCo[9] = InstantiateQuanCo(Board, eQuanCo.MA, PheDen.Phe, 9).GetComponent<Ma>();
            PheDen.qCo[10] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 10).GetComponent<Tot>();
            PheDen.qCo[11] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 11).GetComponent<Tot>();
            PheDen.qCo[12] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 12).GetComponent<Tot>();
            PheDen.qCo[13] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 13).GetComponent<Tot>();
            PheDen.qCo[14] = InstantiateQuanCo(Board, eQuanCo.TOT, PheDen.Phe, 14).GetComponent<Tot>();
        }

        // Sinh ra những quân cờ
        private static GameObject InstantiateQuanCo(Transform Board, eQuanCo ten, ePhe phe, int thutu = 0)
        {
            // Sinh ra
            GameObject item = (GameObject)Instantiate(Resources.Load("Prefaps/CoUp/QuanCo"));

            // Them Component
            switch (ten)
            {
                // The concrete piece component is added first and its imgQuanCo is wired to the
                // Image on the prefab's first child, so the image is already assigned when Init
                // runs in the second switch. An eQuanCo value not listed here gets no piece
                // component, and the caller's GetComponent then yields null.
                case eQuanCo.TUONG:
                    item.AddComponent<Tuong>();
                    item.GetComponent<Tuong>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
                case eQuanCo.SY:
                    item.AddComponent<Sy>();
                    item.GetComponent<Sy>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
                case eQuanCo.TINH:
                    item.AddComponent<Tinh>();
                    item.GetComponent<Tinh>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
                case eQuanCo.XE:
                    item.AddComponent<Xe>();
                    item.GetComponent<Xe>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
                case eQuanCo.PHAO:
                    item.AddComponent<Phao>();
                    item.GetComponent<Phao>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
                case eQuanCo.MA:
                    item.AddComponent<Ma>();
                    item.GetComponent<Ma>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
                case eQuanCo.TOT:
                    item.AddComponent<Tot>();
                    item.GetComponent<Tot>().imgQuanCo = item.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                    break;
            }

            item.name = ten.ToString();
            item.transform.SetParent(Board);
            item.transform.localScale = Vector3.one;

            // The piece is parented to Board and scaled to one before its Init is called.
            switch (ten)
            {
                case eQuanCo.TUONG:
                    item.GetComponent<Tuong>().Init(ten, phe, thutu);
                    break;
                case eQuanCo.SY:
                    item.GetComponent<Sy>().Init(ten, phe, thutu);
                    break;
                case eQuanCo.TINH:
                    item.GetComponent<Tinh>().Init(ten, phe, thutu);
                    break;
                case eQuanCo.XE:
                    item.GetComponent<Xe>().Init(ten, phe, thutu);
                    break;
                case eQuanCo.PHAO:
                    item.GetComponent<Phao>().Init(ten, phe, thutu);
                    break;
                case eQuanCo.MA:
                    item.GetComponent<Ma>().Init(ten, phe, thutu);
                    break;
                case eQuanCo.TOT:
                    item.GetComponent<Tot>().Init(ten, phe, thutu);
                    break;
            }

            // Every piece starts inactive, and nothing in this class activates it.
            item.SetActive(false);

            return item;
        }

        // Set lại tình trạng có thể đi được của ô cờ
        public static void ResetCanMove()
        {
            // Turns off the move highlight of all 90 squares through Show(false).
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    ViTri[i, j].Show(false);
                }
            }
        }
        /// <summary>
        /// Clears the square occupancy, highlights, last-move markers and selection; the pieces
        /// standing on the board are taken off it.
        /// </summary>
        public static void ResetBanCo()
        {
            // Clears the threatened flag of both generals before emptying the grid.
            PheDo.qTuong.IsEatThreaten = false;
            PheDen.qTuong.IsEatThreaten = false;
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    // Take is called on the occupant before the square's type and side are
                    // cleared, because TenQuanCo is what marks the square as occupied; empty
                    // squares are only reset.
                    if (ViTri[i, j].TenQuanCo != eQuanCo.KHONG_CO)
                        ViTri[i, j].QuanCo.Take();
                    ViTri[i, j].TenQuanCo = eQuanCo.KHONG_CO;
                    ViTri[i, j].Phe = ePhe.KHONG_CO;
                    ViTri[i, j].Show(false);
                }
            }
            lastMoveFrom.SetActive(false);
            lastMoveTo.SetActive(false);
            // Guarded because nothing may be selected.
            if (QuanCoSelected != null)
                QuanCoSelected.Select(false);

            moveToDrawRequest = 0; // reset lại đến lần mời hòa tiếp theo
        }

        /// <summary>
        /// Copies the world positions of the two squares onto the markers. The indices are
        /// [column,row] and must lie within 0–8 and 0–9, or the array access throws.
        /// </summary>
        public static void SetLastMove(int fromCot, int fromHang, int toCot, int toHang)
        {
            lastMoveFrom.transform.position = ViTri[fromCot, fromHang].transform.position;
            lastMoveTo.transform.position = ViTri[toCot, toHang].transform.position;
            lastMoveFrom.SetActive(true);
            lastMoveTo.SetActive(true);
        }

        // Kiểm tra xem còn con nào đang chiếu tướng 
        public static bool ChieuTuong(QuanCo tuong)
        {
            // Only the 15 qCo pieces of the opposite side are tested; dead ones are skipped, and
            // the scan stops at the first piece that can reach the general's square. A tuong whose
            // side is neither DO nor DEN gives false.
            bool inCheck = false;
            if (tuong.Phe == ePhe.DO)
            {
                for (int j = 0; j < 15; j++)
                {
                    if (!PheDen.qCo[j].IsDead && PheDen.qCo[j].IsCanMove(tuong.Cot, tuong.Hang))
                    {
                        inCheck = true;
                        break;
                    }
                }
            }
            else if (tuong.Phe == ePhe.DEN)
            {
                for (int j = 0; j < 15; j++)
                {
                    if (!PheDo.qCo[j].IsDead && PheDo.qCo[j].IsCanMove(tuong.Cot, tuong.Hang))
                    {
                        inCheck = true;
                        break;
                    }
                }
            }
            return inCheck;
        }
    }

    /// <summary>
    /// One side: its colour, its general, and its 15 other pieces in the slot order set by Init.
    /// </summary>
    public class cPhe
    {
        public ePhe Phe;
        public Tuong qTuong;
        public QuanCo[] qCo = new QuanCo[15];
    }
}
