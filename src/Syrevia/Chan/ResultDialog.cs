using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Chan
{
    /// <summary>The dialog that tells the round's result over the table.</summary>
    public class ResultDialog : MonoBehaviour
    {
        public GameObject panel;
        public Text txtMessage;

        public void Show(string message)
        {
            txtMessage.text = message;
            panel.SetActive(true);
        }

        public IEnumerator Hide()
        {
            panel.SetActive(false);
            yield break;
        }
    }
}
