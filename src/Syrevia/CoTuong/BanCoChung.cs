using System.Collections.Generic;
using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// A chess board as its pieces and cells use it, shared by Cờ Tướng and Cờ Úp: each game keeps
    /// its board in the static members of its own BanCo, and a subclass here hands them on. The board
    /// whose cells were laid last is the current one; one table is open at a time.
    /// </summary>
    public abstract class BanCoChung
    {
        /// <summary>One side as the move rules read it: its general.</summary>
        public class MotPhe
        {
            public Tuong qTuong;
        }

        /// <summary>Set by BaseOCo.Init, as the game's BanCo.Init lays the cells before the pieces.</summary>
        public static BanCoChung Current;

        /// <summary>The cells, [column 0..8, row 0..9] as this client views the board.</summary>
        public abstract BaseOCo[,] ViTri { get; }

        public MotPhe PheDo
        {
            get { return new MotPhe { qTuong = TuongCua(ePhe.DO) }; }
        }

        public MotPhe PheDen
        {
            get { return new MotPhe { qTuong = TuongCua(ePhe.DEN) }; }
        }

        /// <summary>The general of a side.</summary>
        protected abstract Tuong TuongCua(ePhe phe);

        public abstract QuanCo QuanCoSelected { get; set; }

        /// <summary>This client's side; a spectator's is neither red nor black.</summary>
        public abstract ePhe playPhe { get; }

        /// <summary>The side to move.</summary>
        public abstract ePhe curPhe { get; }

        /// <summary>Whether a game is being played at the table.</summary>
        public abstract bool DangChoi { get; }

        /// <summary>Cờ Úp: an advisor or an elephant, once turned face up, leaves the palace and crosses the river.</summary>
        public virtual bool RevealedPiecesRoam
        {
            get { return false; }
        }

        public abstract void ResetCanMove();

        /// <summary>Whether a piece of the other side can take this general where it stands.</summary>
        public abstract bool ChieuTuong(QuanCo tuong);

        protected abstract Dictionary<string, Sprite> coTuongSprites { get; }

        /// <summary>
        /// The side drawn at the bottom, rows 0..4: a black player's view is turned around, every other
        /// viewer sees red there.
        /// </summary>
        public ePhe PheDuoi
        {
            get { return playPhe == ePhe.DEN ? ePhe.DEN : ePhe.DO; }
        }

        /// <summary>
        /// A piece's face from the sheet, named type and side (e.g. "xe_do"); KHONG_CO gives the back
        /// ("up") of a face-down or unknown piece. Null while the sheet lacks it.
        /// </summary>
        public Sprite SpriteOf(ePhe phe, eQuanCo ten)
        {
            Sprite sprite;
            coTuongSprites.TryGetValue(ten == eQuanCo.KHONG_CO ? "up" : (ten + "_" + phe).ToLowerInvariant(), out sprite);
            return sprite;
        }
    }
}
