using System;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// A chess piece, shared by Cờ Tướng and Cờ Úp: its type, side and number, where it stands, its
    /// move rule (IsCanMove, in the subclasses) and the tap that selects it and shows where it may go.
    /// A piece is dead, and hidden, until it is first placed (Show) and again once taken.
    /// </summary>
    public abstract class QuanCo : MonoBehaviour
    {
        /// <summary>The face, on the prefab's first child; wired before Init.</summary>
        public Image imgQuanCo;

        private bool isUp;

        /// <summary>
        /// The board this piece stands on, Cờ Tướng's or Cờ Úp's. In the pieces the name stands for
        /// the game's own BanCo, so one move rule (Xe's too) reads whichever board is in play.
        /// </summary>
        protected static BanCoChung BanCo
        {
            get { return BanCoChung.Current; }
        }

        public eQuanCo Ten { get; private set; }
        public ePhe Phe { get; private set; }

        /// <summary>The piece's number on its side, as the server names it in PLAYER_MOVE.</summary>
        public int ThuTu { get; private set; }

        public int Cot { get; private set; }
        public int Hang { get; private set; }
        public bool IsDead { get; private set; } = true;

        /// <summary>Cờ Úp: the piece lies face down (its back shown) and moves as the piece its cell starts with.</summary>
        public bool IsUp
        {
            get { return isUp; }
            set
            {
                isUp = value;
                imgQuanCo.sprite = BanCo.SpriteOf(Phe, isUp ? eQuanCo.KHONG_CO : Ten);
            }
        }

        /// <summary>Whether the piece may go to, or take on, the cell as the board stands.</summary>
        public abstract bool IsCanMove(int cot, int hang);

        /// <summary>Names the piece and shows its face; again on a component put in place of another.</summary>
        public void Init(eQuanCo ten, ePhe phe, int thuTu)
        {
            Ten = ten;
            Phe = phe;
            ThuTu = thuTu;
            IsUp = false;
        }

        /// <summary>Places the piece on the cell, alive and shown.</summary>
        public void Show(int cot, int hang)
        {
            BaseOCo oCo = BanCo.ViTri[cot, hang];
            oCo.TenQuanCo = Ten;
            oCo.Phe = Phe;
            oCo.QuanCo = this;
            Cot = cot;
            Hang = hang;
            IsDead = false;
            transform.position = oCo.transform.position;
            gameObject.SetActive(true);
        }

        /// <summary>Moves the piece off its cell onto another; a piece standing there is taken: dead and hidden.</summary>
        public void MoveTo(int cot, int hang)
        {
            BaseOCo from = BanCo.ViTri[Cot, Hang], to = BanCo.ViTri[cot, hang];
            if (to.TenQuanCo != eQuanCo.KHONG_CO && to.QuanCo != null && to.QuanCo != this)
            {
                to.QuanCo.Take();
            }
            from.TenQuanCo = eQuanCo.KHONG_CO;
            from.Phe = ePhe.KHONG_CO;
            from.QuanCo = null;
            Show(cot, hang);
        }

        /// <summary>Takes the piece off the board: dead and hidden.</summary>
        public void Take()
        {
            IsDead = true;
            gameObject.SetActive(false);
        }

        /// <summary>Shows the piece raised while it is selected.</summary>
        public void Select(bool on)
        {
            imgQuanCo.transform.localScale = on ? new Vector3(1.2f, 1.2f, 1f) : Vector3.one;
        }

        /// <summary>
        /// A tap on a piece the selected one can take goes to its cell. Otherwise, on this client's turn
        /// in play, a tap on an own piece selects it and shows the cells it may go to; a second tap
        /// drops the selection.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            BaseOCo oCo = BanCo.ViTri[Cot, Hang];
            if (oCo.IsShown)
            {
                oCo.MoveSelectedHere();
                return;
            }
            if (IsDead || !BanCo.DangChoi || Phe != BanCo.playPhe || BanCo.curPhe != BanCo.playPhe)
            {
                return;
            }
            QuanCo selected = BanCo.QuanCoSelected;
            if (selected != null)
            {
                selected.Select(false);
            }
            BanCo.ResetCanMove();
            if (selected == this)
            {
                BanCo.QuanCoSelected = null;
                return;
            }
            BanCo.QuanCoSelected = this;
            Select(true);
            for (int cot = 0; cot < 9; cot++)
            {
                for (int hang = 0; hang < 10; hang++)
                {
                    if (IsCanMove(cot, hang) && !LeavesOwnGeneralInCheck(cot, hang))
                    {
                        BanCo.ViTri[cot, hang].Show(true);
                    }
                }
            }
        }

        /// <summary>Tries the move on the board, asks the board's ChieuTuong about this side's general, and undoes it.</summary>
        private bool LeavesOwnGeneralInCheck(int cot, int hang)
        {
            BaseOCo from = BanCo.ViTri[Cot, Hang], to = BanCo.ViTri[cot, hang];
            eQuanCo ten = to.TenQuanCo;
            ePhe phe = to.Phe;
            QuanCo taken = ten == eQuanCo.KHONG_CO ? null : to.QuanCo;
            int oldCot = Cot, oldHang = Hang;
            from.TenQuanCo = eQuanCo.KHONG_CO;
            from.Phe = ePhe.KHONG_CO;
            to.TenQuanCo = Ten;
            to.Phe = Phe;
            Cot = cot;
            Hang = hang;
            if (taken != null)
            {
                taken.IsDead = true;
            }
            bool inCheck = BanCo.ChieuTuong(Phe == ePhe.DO ? BanCo.PheDo.qTuong : BanCo.PheDen.qTuong);
            if (taken != null)
            {
                taken.IsDead = false;
            }
            Cot = oldCot;
            Hang = oldHang;
            to.TenQuanCo = ten;
            to.Phe = phe;
            from.TenQuanCo = Ten;
            from.Phe = Phe;
            return inCheck;
        }

        // ---- what the move rules share ----

        /// <summary>Whether this side is drawn at the bottom (rows 0..4) and so moves up the rows.</summary>
        protected bool IsAtBottom
        {
            get { return Phe == BanCo.PheDuoi; }
        }

        /// <summary>Cờ Úp frees an advisor or an elephant once it is face up; otherwise it keeps to its palace or its half.</summary>
        protected bool IsConfined
        {
            get { return IsUp || !BanCo.RevealedPiecesRoam; }
        }

        protected bool IsEmpty(int cot, int hang)
        {
            return BanCo.ViTri[cot, hang].TenQuanCo == eQuanCo.KHONG_CO;
        }

        /// <summary>On the board, and empty or holding a piece of the other side.</summary>
        protected bool CanLandOn(int cot, int hang)
        {
            return cot >= 0 && cot <= 8 && hang >= 0 && hang <= 9 && (IsEmpty(cot, hang) || BanCo.ViTri[cot, hang].Phe != Phe);
        }

        /// <summary>Inside this side's palace: columns 3..5, its own three rows.</summary>
        protected bool IsInPalace(int cot, int hang)
        {
            return cot >= 3 && cot <= 5 && (IsAtBottom ? hang >= 0 && hang <= 2 : hang >= 7 && hang <= 9);
        }

        /// <summary>On this side's half of the board, before the river.</summary>
        protected bool IsOnOwnSide(int hang)
        {
            return IsAtBottom ? hang <= 4 : hang >= 5;
        }

        /// <summary>
        /// The flying-general rule: whether after this move the two generals would stand on one file
        /// with no piece between them. Taking a general is never barred by it.
        /// </summary>
        protected bool LeavesGeneralsFacing(int cot, int hang)
        {
            if (BanCo.ViTri[cot, hang].TenQuanCo == eQuanCo.TUONG)
            {
                return false;
            }
            Tuong tuongDo = BanCo.PheDo.qTuong, tuongDen = BanCo.PheDen.qTuong;
            int cotDo = tuongDo == this ? cot : tuongDo.Cot, hangDo = tuongDo == this ? hang : tuongDo.Hang;
            int cotDen = tuongDen == this ? cot : tuongDen.Cot, hangDen = tuongDen == this ? hang : tuongDen.Hang;
            if (cotDo != cotDen)
            {
                return false;
            }
            for (int i = Math.Min(hangDo, hangDen) + 1; i < Math.Max(hangDo, hangDen); i++)
            {
                bool movedHere = cotDo == cot && i == hang, movedAway = cotDo == Cot && i == Hang;
                if (movedHere || !movedAway && !IsEmpty(cotDo, i))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
