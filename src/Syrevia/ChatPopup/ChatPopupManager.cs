/*
 * Shows a chat popup over the shared SmartFox connection from Scripts.Network.ConnectionManager.
 * ShowPopup registers ResponseReceived for extension responses and sends a CHAT_HISTORY request.
 * The reply carries a JSON message list and a JSON color table, and each message becomes a
 * chat_own_item row under listMessagePanel. Send_OnClick sends the typed text as CHAT_SEND_MESS,
 * and a CHAT_SEND_MESS response appends one more row through Send_Message. Queued connection
 * events are dispatched from FixedUpdate, and sender-type colors taken from the history wrap names
 * and text in rich-text color tags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X;
using Sfs2X.Core;
using Facebook.MiniJSON;
using System;
namespace Syrevia.ChatPopup
{
    public class ChatPopupManager : MonoBehaviour
    {
        public GameObject chatPopupPanel, mainMessagePanel, listMessagePanel;
        public InputField txtMessage;
        [System.NonSerialized]
        private SmartFox sfs;
        private string selectedRoomId;
        /// <summary>
        /// These three lists are indexed alike: entry j of the color table gives a sender type, a
        /// name color and a text color. They grow on every history reply and are never cleared
        /// here.
        /// </summary>
        private List<string> lsColorName = new List<string>();
        private List<string> lsColorTxt = new List<string>();
        private List<string> lsSenderType = new List<string>();
        private Vector3 listStartPosition;
        private void Awake()
        {
            Application.runInBackground = true;
            // Saved so ShowPopup can move the list back to this position before redrawing the
            // history.
            listStartPosition = listMessagePanel.GetComponent<RectTransform>().localPosition;
        }
        /// <summary>
        /// Clears the list; the history is asked when the chat panel opens (ChatPanel), not when the
        /// HUD holding the popup is created.
        /// </summary>
        private void OnEnable()
        {
            foreach (Transform child in listMessagePanel.transform)
            {
                Destroy(child.gameObject);
            }
        }
        private void OnDisable()
        {
           
            foreach (Transform child in listMessagePanel.transform)
            {
                Destroy(child.gameObject);
            }
        }
        void Start()
        {
          
        }
        public void ShowPopup()
        {
            if (!Scripts.Network.ConnectionManager.IsInitialized)
            {
                return;
            } 
            sfs = Scripts.Network.ConnectionManager.Connection;
            // Removing before adding keeps a single registration of ResponseReceived across
            // repeated opens.
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            // The history is drawn again from the list's first position.
            listMessagePanel.GetComponent<RectTransform>().localPosition = listStartPosition;
            LoadData();

        }
        public void GetState()
        {

        }
        private void ResponseReceived(BaseEvent evt)
        {
            Waiting.Stop();

            var cmd = (string)evt.Params["cmd"];
            var pars = (SFSObject)evt.Params["params"];
            // Every extension response on the shared connection reaches this handler, but only
            // these two commands are acted on.
            switch (cmd)
            {
                case "CHAT_HISTORY":
                    ReceiveMessage(pars);
                    break;
                case "CHAT_SEND_MESS":
                    Send_Message(pars);
                    break;
            }
        }
        private void FixedUpdate()
        {
            if (sfs != null)
            {
                // Dispatches the connection's queued events, including the responses that
                // ResponseReceived handles.
                sfs.ProcessEvents();
            }
        }
        private void LoadData()
        {
            SFSObject pars = SFSObject.NewInstance();
            sfs.Send(new ExtensionRequest("CHAT_HISTORY", pars));

        }
        private void ReceiveMessage(SFSObject pars)
        {
            string mesList = pars.GetUtfString("message_list");
            Debug.Log("list______________________________" + mesList);


            string colr = pars.GetUtfString("color");
            Debug.Log("list______________________________" + colr);

            // The color table is read before the messages, so rows from this same reply can
            // already use it. Each entry is read by its type, nameColor and textColor keys.
            var colorTable = (IList)Json.Deserialize(colr);
            for (int j = 0; j < colorTable.Count; j++)
            {
                var colorEntry = (IDictionary)colorTable[j];
                lsSenderType.Add(colorEntry["type"].ToString());
                lsColorName.Add(colorEntry["nameColor"].ToString());
                lsColorTxt.Add(colorEntry["textColor"].ToString());
  
            }

            var history = (IList)Json.Deserialize(mesList);

            // Each history entry is read by its Sender, Content and SenderType keys.
            for (int i = 0; i < history.Count; i++)
            {
                var entry = (IDictionary)history[i];

                GameObject go = Instantiate(Resources.Load("Prefaps/MiniGame/chat_own_item")) as GameObject;

                SmsItem msIt = go.GetComponent<SmsItem>();
                msIt.displayName.text = entry["Sender"].ToString();
                msIt.message.text = entry["Sender"].ToString() + ": " + entry["Content"].ToString();
                // The division is done on integers before the float conversion. For example, 70
                // characters give 2 and 100 characters give 3, so the height becomes 3 × 34 = 102.
                // The length counts the plain "Sender: Content" text, before any color tags are
                // added.
                float val = msIt.message.text.Length / 31;
                if (val < 2)
                    val = 2;
                // Rows under 31 characters keep the prefab's height, while longer ones resize both
                // the row and its txt_content child.
                if (msIt.message.text.Length >= 31)
                {
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(go.GetComponent<RectTransform>().sizeDelta.x, val * 34);
                    foreach (Transform item in go.transform)
                    {
                        if (item.gameObject.name == "txt_content")
                            item.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(item.gameObject.GetComponent<RectTransform>().sizeDelta.x, val * 34);
                    }
                }
                for (int j = 0; j < lsSenderType.Count; j++)
                {
                    // The first matching sender type wins, and with no match the plain text stays.
                    if (entry["SenderType"].ToString() == lsSenderType[j])
                    {
                        msIt.message.text = string.Format("<color={0}>{2}:  </color><color={1}>{3}</color>", lsColorName[j], lsColorTxt[j], entry["Sender"], entry["Content"]);
                        break;
                    }
                }
                msIt.transform.SetParent(listMessagePanel.transform, false);
                // Each history row raises the list by a fixed 150, whatever the row's own height.
                listMessagePanel.GetComponent<RectTransform>().localPosition = new Vector3(listMessagePanel.GetComponent<RectTransform>().localPosition.x, listMessagePanel.GetComponent<RectTransform>().localPosition.y + 150, listMessagePanel.GetComponent<RectTransform>().localPosition.z);
            }

        }
        public void Hide()
        {
            StartCoroutine(hide());
        }
        IEnumerator hide()
        {
            // CHAT_DEACTIVED is sent only after ShowPopup or Send_OnClick has taken the
            // connection.
            if (sfs != null)
            {
                ISFSObject pars = SFSObject.NewInstance();
                sfs.Send(new ExtensionRequest("CHAT_DEACTIVED", pars));
            }
            StartCoroutine(Commons.MoveObjectToLocalPos(chatPopupPanel.gameObject, chatPopupPanel.transform.localPosition, Vector3.zero, 0.3f, true, false));
            yield return new WaitForSeconds(0.4f);
            // Scaling to zero hides the popup without disabling it, so OnDisable does not run and
            // the rows are kept.
            gameObject.transform.localScale = Vector3.zero;

        }

        public void Hide_Popup_Click()
        {
            // Only deactivates chatPopupPanel and sends no request, unlike Hide.
            chatPopupPanel.SetActive(false);
        }
        public void Send_Message(SFSObject pars)
        {
            GameObject go = Instantiate(Resources.Load("Prefaps/MiniGame/chat_own_item")) as GameObject;

            SmsItem msIt = go.GetComponent<SmsItem>();
            msIt.displayName.text = pars.GetUtfString("userName");
            msIt.message.text = pars.GetUtfString("userName") + ": " + pars.GetUtfString("message");
            string colr = pars.GetUtfString("chatColor");
            Debug.Log(colr);
            var chatColor = (IDictionary)Json.Deserialize(colr);
            // Uses the same height rule as ReceiveMessage, but here the list rises by the row's
            // own height, val × 34, before the row is added.
            float val = msIt.message.text.Length / 31;
            if (val < 2)
                val = 2;
            if (msIt.message.text.Length >= 31)
            {
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(go.GetComponent<RectTransform>().sizeDelta.x, val * 34);
                foreach (Transform item in go.transform)
                {
                    if (item.gameObject.name == "txt_content")
                        item.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(item.gameObject.GetComponent<RectTransform>().sizeDelta.x, val * 34);
                }
            }
            listMessagePanel.GetComponent<RectTransform>().localPosition = new Vector3(listMessagePanel.GetComponent<RectTransform>().localPosition.x, listMessagePanel.GetComponent<RectTransform>().localPosition.y + val * 34, listMessagePanel.GetComponent<RectTransform>().localPosition.z);
            msIt.transform.SetParent(listMessagePanel.transform, false);
            // This loop has no break, so once repeated history replies have added duplicate types,
            // the last match sets the text.
            for (int j = 0; j < lsSenderType.Count; j++)
            {
                if (pars.GetUtfString("userType") == lsSenderType[j])
                {
                    msIt.message.text = string.Format("<color={0}>{2}:  </color><color={1}>{3}</color>", lsColorName[j], lsColorTxt[j], pars.GetUtfString("userName"), pars.GetUtfString("message"));
                }
            }
        }
        public void Send_OnClick()
        {
            if (!Scripts.Network.ConnectionManager.IsInitialized)
            {
                return;
            }
            sfs = Scripts.Network.ConnectionManager.Connection;
            // The listener is registered before the empty-text check, so even an empty click sets
            // up the connection.
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            if (string.IsNullOrEmpty(txtMessage.text))
            {
                return;
            }

            if (sfs != null)
            {
                Debug.Log(txtMessage.text);
                ISFSObject pars = SFSObject.NewInstance();
                pars.PutUtfString("message", txtMessage.text);
                sfs.Send(new ExtensionRequest("CHAT_SEND_MESS", pars));
                // The input is cleared right after sending, but the row appears only when the
                // CHAT_SEND_MESS response arrives.
                txtMessage.text = string.Empty;
            }

        }
    }
}
