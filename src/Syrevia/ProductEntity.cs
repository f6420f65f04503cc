using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// A gift offer of the rewards shop: name, price in Xu and picture.
    /// </summary>
    public class ProductEntity : MonoBehaviour
    {
        public Text txtName;
        public Text txtCash;
        public Image imgAvatar;

        public string CommodityCode { get; private set; }

        /// <summary>Fills the row, then downloads the picture; a failed download keeps the default one.</summary>
        public IEnumerator SetInfo(string name, double cash, string avatarUrl, string commodityCode)
        {
            CommodityCode = commodityCode;
            txtName.text = name;
            txtCash.text = Commons.GetFriendlyNumber(cash) + " Xu";
            WWW www = new WWW(avatarUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.texture;
                imgAvatar.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }
}
