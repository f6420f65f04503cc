/*
 * Shows the scene's one message box. Instance() reuses the box it has found, first searching the
 * scene and then loading the prefab. Every Show overload passes into the seven-argument one, which
 * fills the texts, sets up both buttons and brings the panel to the front. On each call, SetButton
 * clears the buttons' old listeners and then adds ClosePanel ahead of the caller's action.
 */
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Syrevia.Utility
{
    public enum ModelStyle
    {
        DEFAULT,
        MAU_XAM
    }
}

namespace Syrevia
{
    /// <summary>
    /// The scene's message box: a text, an optional title and one or two buttons; a click closes it
    /// and then runs that button's action.
    /// </summary>
    public class ModalPanel : MonoBehaviour
    {
        public GameObject modalPanelObject;
        public Text question;
        public Text title;
        public Button okButton;
        public Button cancelButton;
        public Button closeButton;
        public Image background;
        public bool isCanvasOverlay;
        public ModelStyle Style;

        private static ModalPanel modalPanel;

        /// <summary>
        /// Unity's null check also holds for a destroyed panel, so a box destroyed with its scene
        /// is looked up again.
        /// </summary>
        public static ModalPanel Instance()
        {
            if (modalPanel == null)
            {
                modalPanel = FindObjectOfType<ModalPanel>();
                if (modalPanel == null)
                {
                    modalPanel = Instantiate(Resources.Load<ModalPanel>("Prefaps/ModalPanel"));
                }
            }
            return modalPanel;
        }

        /// <summary>How much the background dims what is behind the box.</summary>
        public float Opacity
        {
            get { return background.color.a; }
            set
            {
                Color color = background.color;
                color.a = value;
                background.color = color;
            }
        }

        public void Show(string message)
        {
            // With a null cancel caption, only the OK button shows, labelled "Đóng".
            Show(message, string.Empty, false, "Đóng", null, null, null);
        }

        public void Show(string message, string titleText)
        {
            Show(message, titleText, false, "Đóng", null, null, null);
        }

        public void Show(string message, string buttonCaption, UnityAction onClick)
        {
            Show(message, string.Empty, false, buttonCaption, null, onClick, null);
        }

        public void Show(string message, string titleText, bool showCloseButton, string buttonCaption, UnityAction onClick = null)
        {
            Show(message, titleText, showCloseButton, buttonCaption, null, onClick, null);
        }

        public void Show(string message, string titleText, bool showCloseButton, string okCaption, string cancelCaption, UnityAction onOk, UnityAction onCancel = null)
        {
            question.text = message;
            title.text = titleText;
            closeButton.gameObject.SetActive(showCloseButton);
            SetButton(okButton, okCaption, onOk);
            SetButton(cancelButton, cancelCaption, onCancel);
            modalPanelObject.SetActive(true);
            // Putting the panel last among its siblings draws it over them.
            transform.SetAsLastSibling();
        }

        private void SetButton(Button button, string caption, UnityAction action)
        {
            // Only a null caption hides the button; an empty string shows it blank.
            button.gameObject.SetActive(caption != null);
            button.GetComponentInChildren<Text>().text = caption;
            // Clearing first stops a previous Show's actions from firing. Closing runs before the
            // action, so an action that calls Show again leaves the new box open.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ClosePanel);
            if (action != null)
            {
                button.onClick.AddListener(action);
            }
        }

        public void ClosePanel()
        {
            modalPanelObject.SetActive(false);
        }
    }
}
