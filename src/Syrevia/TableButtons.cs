using System;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// What the card tables' button handlers share: chat, capture, top-up and settings find their dialogs
    /// by tag on every click, and the plays go to the last joined room, as the tables' own automatic moves do.
    /// </summary>
    public abstract class TableButtons : MonoBehaviour
    {
        /// <summary>The game's name, which starts the capture's file name.</summary>
        protected abstract string GameName { get; }

        public void Chat_OnClick()
        {
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chatManager.Show();
        }

        public void Camera_OnClick()
        {
            CaptureScreen captureScreen = GameObject.FindGameObjectWithTag("CaptureDialog").GetComponent<CaptureScreen>();
            captureScreen.filename = string.Format("{0}_{1}.png", GameName, DateTime.Now.ToString("yyyyMMddHHmmss"));
            captureScreen.Show();
        }

        public void NapTien_OnClick()
        {
            QuickSMS.Show();
        }

        /// <summary>Opens the settings, then shows the dialog's first child, as the Ba Cây and chess tables do.</summary>
        public void Setting_OnClick()
        {
            SettingDialog settingDialog = GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>();
            settingDialog.Show();
            settingDialog.transform.GetChild(0).gameObject.SetActive(true);
        }

        protected static void Send(string cmd, ISFSObject pars)
        {
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest(cmd, pars, sfs.LastJoinedRoom));
        }
    }
}
