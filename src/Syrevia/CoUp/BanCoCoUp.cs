using System.Collections.Generic;
using UnityEngine;

namespace Syrevia.CoUp
{
    /// <summary>A cell of the Cờ Úp board; laying the cells makes this board the one the pieces read.</summary>
    public class OCo : BaseOCo
    {
        protected override BanCoChung BanCo
        {
            get { return BanCoCoUp.Instance; }
        }
    }

    /// <summary>The Cờ Úp board, kept in BanCo's static members, as the shared pieces and cells use it.</summary>
    public class BanCoCoUp : BanCoChung
    {
        public static readonly BanCoCoUp Instance = new BanCoCoUp();

        public override BaseOCo[,] ViTri
        {
            get { return BanCo.ViTri; }
        }

        public override QuanCo QuanCoSelected
        {
            get { return BanCo.QuanCoSelected; }
            set { BanCo.QuanCoSelected = value; }
        }

        public override ePhe playPhe
        {
            get { return BanCo.playPhe; }
        }

        public override ePhe curPhe
        {
            get { return BanCo.curPhe; }
        }

        public override bool RevealedPiecesRoam
        {
            get { return true; }
        }

        public override bool DangChoi
        {
            get { return GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>()._gameState == GameState.DANG_CHOI; }
        }

        protected override Dictionary<string, Sprite> coTuongSprites
        {
            get { return BanCo.coTuongSprites; }
        }

        protected override Tuong TuongCua(ePhe phe)
        {
            return (phe == ePhe.DO ? BanCo.PheDo : BanCo.PheDen).qTuong;
        }

        public override void ResetCanMove()
        {
            BanCo.ResetCanMove();
        }

        public override bool ChieuTuong(QuanCo tuong)
        {
            return BanCo.ChieuTuong(tuong);
        }
    }
}
