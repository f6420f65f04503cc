/*
 * Hooks the BaCay table's UI buttons to game objects and to the server. Each handler looks up its
 * target by tag at click time and changes local UI where needed. For server actions it then sends
 * a SmartFox ExtensionRequest, with an empty or one-field parameter object, to the room the
 * connection joined last.
 */
using System;
using UnityEngine;

using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Scripts.Network;

namespace Syrevia.BaCay
{
    public class ButtonManager : MonoBehaviour
    {
        public void Back_OnClick()
        {
            // FindGameObjectWithTag runs on every click, so the tagged GameManager must exist in
            // the scene when the button is pressed.
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            gameManager.PlayerLeaveRoom();
        }

        public void Chat_OnClick()
        {
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chatManager.Show();
        }

        public void Camera_OnClick()
        {
            CaptureScreen captureComponent = GameObject.FindGameObjectWithTag("CaptureDialog").GetComponent<CaptureScreen>();
            // The timestamp pattern gives a new file name each second, so captures taken in
            // different seconds don't share a name.
            captureComponent.filename = string.Format("BaCay_{0}.png", DateTime.Now.ToString("yyyyMMddHHmmss"));
            captureComponent.Show();
        }

        public void NapTien_OnClick()
        {
            QuickSMS.Show();
        }

        public void Setting_OnClick()
        {
            SettingDialog settingControl = GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>();
            Transform panel = settingControl.transform.GetChild(0);
            settingControl.Show();
            panel.gameObject.SetActive(true);
        }

        public void Ready_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // The ready button is hidden as soon as it is pressed, before any server reply
            // arrives.
            gameManager._btnReady.gameObject.SetActive(false);

            // Send READY event to server
            ISFSObject par = SFSObject.NewInstance();
            // Sends the opposite of the local player's current IsReady (player index 0), so each
            // press asks the server to toggle the state: false becomes true and true becomes
            // false.
            par.PutBool("isReady", !gameManager._players[0].IsReady);
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_READY", par, sfs.LastJoinedRoom));
        }

        public void VaoGa_OnClick()
        {
            // Send VAO_GA event to server
            ISFSObject par = SFSObject.NewInstance();
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_VAO_GA", par, sfs.LastJoinedRoom));
        }

        public void DatCuoc_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // Unlike the other action buttons, this sends nothing itself; it hands the "DAT_CUOC"
            // key and 0 to GameManager.ActiveBetButton.
            gameManager.ActiveBetButton("DAT_CUOC", 0);
        }

        public void BocCai_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // The stilt's second child is hidden locally before the PLAYER_BOC_CAI request goes
            // out.
            gameManager.stilt.transform.GetChild(1).gameObject.SetActive(false);

            // Send BOC_CAI event to server
            ISFSObject par = SFSObject.NewInstance();
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_BOC_CAI", par, sfs.LastJoinedRoom));
        }

        public void NguaBai_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // GameManager.DisActiveButton runs before the request is sent, so the local buttons
            // change without waiting for the server; UpBo_OnClick follows the same order.
            gameManager.DisActiveButton();

            // Send NGUA_BAI event to server
            ISFSObject par = SFSObject.NewInstance();
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_NGUA_BAI", par, sfs.LastJoinedRoom));
        }

        public void UpBo_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            gameManager.DisActiveButton();

            // Send UP_BO event to server
            ISFSObject par = SFSObject.NewInstance();
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_UP_BO", par, sfs.LastJoinedRoom));
        }

        public void BetInfo_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // Opens the BetInfo table held by GameManager, with its zoom-in animation.
            gameManager.BetInfoManager.Show();
        }
    }
}
