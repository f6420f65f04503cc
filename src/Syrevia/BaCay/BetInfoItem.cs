/*
 * Holds one bet row: the user name that BetInfo searches by, and three text fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.BaCay
{
    public class BetInfoItem : MonoBehaviour
    {
        public string UserName;
        public Text txtDisplayName;
        public Text txtCuocBien;
        public Text txtKeCua;

        public void SetInfo(string userName, string displayName, double cuocbien, double kecua)
        {
            // Stored so that BetInfo.SetBien and SetKe can find this row later.
            UserName = userName;
            txtDisplayName.text = displayName;
            // Both amounts go through Commons.GetFriendlyNumber with a "$" prefix.
            txtCuocBien.text = "$" + Commons.GetFriendlyNumber(cuocbien);
            txtKeCua.text = "$" + Commons.GetFriendlyNumber(kecua);
        }

        public void Clear()
        {
            UserName = string.Empty;
            txtDisplayName.text = string.Empty;
            txtCuocBien.text = string.Empty;
            txtKeCua.text = string.Empty;
        }
    }
}
