using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// A row of the rewards trade history: when, what, and the card's serial and code (a gift's
    /// delivery code in place of the code).
    /// </summary>
    public class MobileCardListEntity : MonoBehaviour
    {
        public Text txtDate;
        public Text txtName;
        public Text txtSerial;
        public Text txtCode;

        public void SetInfo(JSONNode item)
        {
            txtDate.text = item["createdDate"].Value;
            txtName.text = item["name"].Value;
            txtSerial.text = item["serial"].Value;
            txtCode.text = item["code"].Value;
        }

        /// <summary>A blank row that pads the list.</summary>
        public void SetInfoNone()
        {
            txtDate.text = string.Empty;
            txtName.text = string.Empty;
            txtSerial.text = string.Empty;
            txtCode.text = string.Empty;
        }
    }
}
