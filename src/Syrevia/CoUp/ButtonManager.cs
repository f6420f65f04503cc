/*
 * Handles the room screen's buttons. Each handler either finds its collaborator by tag at click
 * time (GameManager, ChatManager, CaptureDialog, SettingControl) or sends a SmartFox extension
 * request to the last joined room. Draw offers and resignation are refused for spectators, and
 * draw offers also depend on elapsed time and on BanCo.moveToDrawRequest.
 */
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Syrevia.CoTuong;

namespace Syrevia.CoUp
{
    public class ButtonManager : MonoBehaviour
    {

        public Transform Btn;

        private bool canXinHoa = true;

        public void History_OnClick()
        {
            // The history prefab is instantiated anew on each click and attached under Btn,
            // keeping its local layout values.
            GameObject historyGame = Instantiate(Resources.Load("Prefaps/HistoryGame")) as GameObject;
            historyGame.transform.SetParent(Btn, false);
            historyGame.SetActive(true);
        }

        public void Back_OnClick()
        {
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
            CaptureScreen captureScreen = GameObject.FindGameObjectWithTag("CaptureDialog").GetComponent<CaptureScreen>();
            // The name uses local time to the second, so two captures within one second get the
            // same name.
            captureScreen.filename = "CoUp_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
            captureScreen.Show();
        }

        public void NapTien_OnClick()
        {
            QuickSMS.Show();
        }

        public void Setting_OnClick()
        {
            SettingDialog settingDialog = GameObject.FindGameObjectWithTag("SettingControl")
                .GetComponent<SettingDialog>();
            settingDialog.Show();
            GameObject panel = settingDialog.transform.GetChild(0).gameObject;
            panel.SetActive(true);

        }
        #region TienLen
        public void Ready_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            gameManager._btnReady.gameObject.SetActive(false);
            //Send PLAYER_READY
            ISFSObject dataParams = SFSObject.NewInstance();
            // Sends the negation of the first player's current IsReady, after hiding the ready
            // button.
            dataParams.PutBool("isReady", !gameManager._players[0].IsReady);
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new ExtensionRequest("PLAYER_READY", dataParams, sfs.LastJoinedRoom));
        }
        #endregion

        public void XinHoa_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            if (BanCo.playPhe == ePhe.XEM)
            {
                gameManager.modalPanel.Show("Bạn là người xem");
                return;
            }
            // Elapsed game time is taken as 2 × timePlayer minus both players' remaining TimePlay.
            // For example, 900 each with 700 and 750 left gives 1800 - 1450 = 350, which passes
            // the 300 minimum.
            if (BanCo.timePlayer * 2 - gameManager._players[0].TimePlay- gameManager._players[1].TimePlay < 300)
            {
                gameManager.modalPanel.Show("Phải đủ 5 phút mới có thể xin hòa");
                return;
            }
            if (BanCo.moveToDrawRequest > 0)
            {
                gameManager.modalPanel.Show("Bạn vừa xin hòa xong");
                return;
            }

            ISFSObject data = SFSObject.NewInstance();

            SmartFox sfs = ConnectionManager.Connection;
            // The draw request carries no parameters.
            sfs.Send(new ExtensionRequest("PLAYER_XIN_HOA", data, sfs.LastJoinedRoom));

            gameManager.PublicMessage("Đã gửi yêu cầu xin hòa.");

            // Blocks further offers for the next five moves.
            BanCo.moveToDrawRequest = 5; // cách 5 nước đến lần mời tiếp theo
        }

        IEnumerator DelayXinHoa()
        {
            // Clears canXinHoa for 60 seconds and then sets it again.
            canXinHoa = false;
            yield return new WaitForSeconds(60f);
            canXinHoa = true;
        }

        public void XinThua_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            if (BanCo.playPhe == ePhe.XEM)
            {
                gameManager.modalPanel.Show("Bạn là người xem");
                return;
            }

            // Nothing is sent by the click itself; the request and Waiting.Start run only inside
            // the callback passed to the modal panel.
            gameManager.modalPanel.Show("Bạn có chắc chắn chịu thua?", "CHỊU THUA", false, "ĐỒNG Ý", "HUỶ", () => {
                // Gửi lên Server message
                ISFSObject data = SFSObject.NewInstance();
                SmartFox sfs = ConnectionManager.Connection;
                sfs.Send(new ExtensionRequest("PLAYER_XIN_THUA", data, sfs.LastJoinedRoom));
                Waiting.Start();
            });
        }
    }
}
