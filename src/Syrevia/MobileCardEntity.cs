using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// A phone-card offer of the rewards shop: network logo, face value in VND and price in Xu.
    /// </summary>
    public class MobileCardEntity : MonoBehaviour
    {
        public Image imgProvider;
        public Text txtVndCash;
        public Text txtKmkCash;

        private string provider;

        public void SetInfo(string provider, double vndCash, double kmkCash, string commodityCode)
        {
            this.provider = provider;
            txtVndCash.text = Commons.GetFriendlyNumber(vndCash) + " VND";
            txtKmkCash.text = Commons.GetFriendlyNumber(kmkCash) + " Xu";
            switch (provider)
            {
                case "VT":
                    imgProvider.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-viettel");
                    break;
                case "VN":
                    imgProvider.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-vina");
                    break;
                case "MB":
                    imgProvider.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-mobi");
                    break;
            }
        }

        /// <summary>Shows the offer only under its own network's tab.</summary>
        public void SetActive(string provider)
        {
            gameObject.SetActive(this.provider == provider);
        }
    }
}
