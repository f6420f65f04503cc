using System.Collections.Generic;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// The table's chat panel: a typed line, the server's quick chats and the emotes, sent as a
    /// public message to the room. The data's isIcon tells the tables an emote (the message then
    /// names the animation) from a line of text.
    /// </summary>
    public class ChatManager : MonoBehaviour
    {
        public GameObject _panelContent;
        public GameObject _panelQuickChatList;
        // One row of the quick chat list: a button with its text.
        public GameObject itemQuickChat;
        public InputField inputChat;

        /// <summary>Opens the panel, or closes it when open.</summary>
        public void Show()
        {
            _panelContent.SetActive(!_panelContent.activeSelf);
        }

        public void SetQuickChatList(List<string> quickChatList)
        {
            foreach (Transform child in _panelQuickChatList.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (string quickChat in quickChatList)
            {
                GameObject item = Instantiate(itemQuickChat, _panelQuickChatList.transform);
                item.GetComponentInChildren<Text>().text = quickChat;
                item.GetComponent<Button>().onClick.AddListener(() => Send(quickChat, false));
            }
        }

        public void SendChat_OnClick()
        {
            string message = inputChat.text.Trim();
            if (message.Length > 0)
            {
                inputChat.text = string.Empty;
                Send(message, false);
            }
        }

        /// <summary>An emote button passes the name of its animation.</summary>
        public void SendIcon_OnClick(string icon)
        {
            Send(icon, true);
        }

        private void Send(string message, bool isIcon)
        {
            ISFSObject data = SFSObject.NewInstance();
            data.PutBool("isIcon", isIcon);
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new PublicMessageRequest(message, data, sfs.LastJoinedRoom));
            _panelContent.SetActive(false);
        }
    }
}
