using System.Collections.Generic;
using UnityEngine;

namespace Syrevia.CoTuong
{
    /// <summary>A cell of the Cờ Tướng board; laying the cells makes this board the one the pieces read.</summary>
    public class OCo : BaseOCo
    {
        protected override BanCoChung BanCo
        {
            get { return BanCoCoTuong.Instance; }
        }
    }

    /// <summary>The Cờ Tướng board, kept in BanCo's static members, as the shared pieces and cells use it.</summary>
    public class BanCoCoTuong : BanCoChung
    {
        public static readonly BanCoCoTuong Instance = new BanCoCoTuong();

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
