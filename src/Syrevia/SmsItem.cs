/*
 * Holds two UI Text references for a display name and a message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class SmsItem : MonoBehaviour
    {
        public Text displayName;
        public Text message;

        RectTransform t;
    }
}
