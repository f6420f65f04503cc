using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TLMN
{
    /// <summary>
    /// One row of the counted-cards result table: player, table bet, cash won or lost and the note
    /// on the hand, the note in the highlight colour.
    /// </summary>
    public class ItemDemLa : MonoBehaviour
    {
        public Text txtTenNguoiChoi;
        public Text txtMucCuoc;
        public Text txtKetQua;
        public Text txtGhiChu;

        public void SetItemDemLa(string tenNguoiChoi, string mucCuoc, string ketQua, string ghiChu, Color highlightColor)
        {
            txtTenNguoiChoi.text = tenNguoiChoi;
            txtMucCuoc.text = mucCuoc;
            txtKetQua.text = ketQua;
            txtGhiChu.text = ghiChu;
            txtGhiChu.color = highlightColor;
        }
    }
}
