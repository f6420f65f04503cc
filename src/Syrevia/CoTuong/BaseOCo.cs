using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// A cell of a chess board, shared by Cờ Tướng and Cờ Úp: what stands on it, and the hint that the
    /// selected piece may go there. A click on a shown cell asks the server to move the piece there.
    /// </summary>
    public abstract class BaseOCo : MonoBehaviour
    {
        public int Cot { get; private set; }
        public int Hang { get; private set; }

        /// <summary>The type of the piece standing here; KHONG_CO when the cell is empty.</summary>
        public eQuanCo TenQuanCo { get; set; }

        /// <summary>The side of the piece standing here; KHONG_CO when the cell is empty.</summary>
        public ePhe Phe { get; set; }

        /// <summary>The piece placed here last, for a capture to take; read only while TenQuanCo names one.</summary>
        public QuanCo QuanCo { get; set; }

        /// <summary>The board this cell belongs to.</summary>
        protected abstract BanCoChung BanCo { get; }

        /// <summary>
        /// Places the cell at its column and row with its content; the piece's number (thuTu) is not
        /// kept, the piece itself is. The hint starts hidden. Laying the cells makes their board the
        /// current one.
        /// </summary>
        public void Init(int cot, int hang, ePhe phe, eQuanCo ten, int thuTu)
        {
            BanCoChung.Current = BanCo;
            Cot = cot;
            Hang = hang;
            Phe = phe;
            TenQuanCo = ten;
            Show(false);
        }

        /// <summary>Shows or hides the hint; a hidden cell takes no click.</summary>
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public bool IsShown
        {
            get { return gameObject.activeSelf; }
        }

        private void OnMouseUpAsButton()
        {
            MoveSelectedHere();
        }

        /// <summary>
        /// Sends PLAYER_MOVE for the selected piece to this shown cell, in the server's coordinates
        /// (a black player's view is turned around). Nothing moves until the server's PLAYER_MOVE.
        /// </summary>
        public void MoveSelectedHere()
        {
            QuanCo quanCo = BanCo.QuanCoSelected;
            if (!IsShown || quanCo == null)
            {
                return;
            }
            bool turned = BanCo.playPhe == ePhe.DEN;
            ISFSObject data = SFSObject.NewInstance();
            data.PutInt("quanCo", (int)quanCo.Ten);
            data.PutInt("thuTu", quanCo.ThuTu);
            data.PutInt("toCot", turned ? 8 - Cot : Cot);
            data.PutInt("toHang", turned ? 9 - Hang : Hang);
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_MOVE", data, sfs.LastJoinedRoom));
        }
    }
}
