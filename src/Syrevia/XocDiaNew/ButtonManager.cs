/*
 * Click handlers for this table's UI. Each handler reads the state of the GameManager cached in
 * Awake and hides or selects buttons. It then sends a SmartFox extension request to the last
 * joined room, passes a command name to gm.ShowMucCuoc, or opens a dialog found by tag. The
 * host-side handlers run only when the local user's name equals gm._playerLamCaiName; MuaCua and
 * ThemCua require a host who is someone else. Awake must run before any click, since every handler
 * goes through gm.
 */
using System;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.XocDiaNew
{
    public class ButtonManager : MonoBehaviour
    {
        private GameManager gm;

        void Awake()
        {
            // FindGameObjectWithTag returns null when nothing has the tag, so this line throws if
            // the scene lacks a GameManager-tagged object.
            gm = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        }

        public void Chat_OnClick()
        {
            ChatManager chatManager = GameObject.FindGameObjectWithTag("ChatManager").GetComponent<ChatManager>();
            chatManager.Show();
        }

        public void Back_OnClick()
        {
            gm.PlayerLeaveRoom();
        }

        public void Camera_OnClick()
        {
            CaptureScreen captureScreen = GameObject.FindGameObjectWithTag("CaptureDialog").GetComponent<CaptureScreen>();
            // The timestamp uses the yyyyMMddHHmmss format in local time, so two captures within
            // the same second get the same file name.
            captureScreen.filename = string.Format("XocDia_{0}.png", DateTime.Now.ToString("yyyyMMddHHmmss"));
            captureScreen.Show();
        }

        public void NapTien_OnClick()
        {
            QuickSMS.Show();
        }

        public void Setting_OnClick()
        {
            SettingDialog settingControl = GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>();
            settingControl.Show();
        }

        public void Invite_OnClick()
        {
            InviteManager inviteControl = GameObject.FindGameObjectWithTag("InviteManager").GetComponent<InviteManager>();
            inviteControl.Show();
        }

        public void MucCuoc_OnClick(int mucCuoc)
        {
            // Exactly one of the five level buttons keeps its Image enabled as the highlight; a
            // mucCuoc outside 0 to 4 highlights none but is still stored.
            for (int i = 0; i < 5; i++)
            {
                if (i != mucCuoc)
                    gm._btnMucCuoc[i].GetComponent<Image>().enabled = false;
                else
                    gm._btnMucCuoc[i].GetComponent<Image>().enabled = true;
            }
            gm._userBetType = mucCuoc;
        }

        public void KieuCuoc_OnClick(int kieuCuoc)
        {
            if (gm._gameState != GameState.DAT_CUOC)
                return;
            // Bets are refused outright with zero or negative cash, before the bet cap or the
            // stake is checked.
            if (gm._players[0].UserCash <= 0)
                return;

            // The client caps each round at 10 bets, counted from userBetList.
            if (gm.userBetList.Count >= 10)
            {
                gm.ShowModal("Tối đa được 10 lần đặt trong 1 ván");
                return;
            }

            double stake = 0;
            int userBetType = gm._userBetType;
            // The stake is the selected level's value times gameCash. For example, a level value
            // of 5 with gameCash 1000 needs 5000 cash; a player holding only 4000 gets -1 and sees
            // the not-enough-cash modal.
            if (gm._players[0].UserCash >= gm._userMucCuocList[userBetType] * gm.gameCash)
                stake = gm._userMucCuocList[userBetType] * gm.gameCash;
            else
                stake = -1;

            if (stake <= 0)
            {
                gm.ShowModal("Bạn không đủ xu để đặt cược");
                return;
            }

            // When no player is host, only kieuCuoc 0 and 1 are accepted.
            if (string.IsNullOrEmpty(gm._playerLamCaiName) && kieuCuoc != 0 && kieuCuoc != 1)
            {
                gm.ShowModal("Hệ thống làm cái, chỉ được đặt cược chẵn lẻ!");
                return;
            }

            ISFSObject objOut = SFSObject.NewInstance();
            objOut.PutInt("kieuCuoc", kieuCuoc);
            // The server receives the level value from the list, not the selected index, and never
            // the computed stake.
            objOut.PutInt("mucCuoc", gm._userMucCuocList[userBetType]);
            SmartFox sf = ConnectionManager.Connection;
            sf.Send(new ExtensionRequest("PLAYER_DAT_CUOC", objOut, sf.LastJoinedRoom));
        }

        //send request dat tu dong
        public void DatLai_OnClick()
        {
            // Both buttons are hidden before the checks, so any click removes them even when no
            // request is sent.
            gm.btnDatLai.gameObject.SetActive(false);
            gm.btnDatX2.gameObject.SetActive(false);
            
            if (gm._gameState != GameState.DAT_CUOC)
                return;
            // Allowed only when nothing has been bet this round and a previous round's bets exist
            // to repeat.
            if (gm.userBetList.Count > 0 || gm.lastUserBetList.Count == 0)   //da dat
                return;

            SmartFox sf = ConnectionManager.Connection;
            sf.Send(new ExtensionRequest("PLAYER_DAT_LAI_CUOC", new SFSObject(), sf.LastJoinedRoom));
        }

        public void DatGapDoi_OnClick()
        {
            gm.btnDatLai.gameObject.SetActive(false);
            gm.btnDatX2.gameObject.SetActive(false);

            if (gm._gameState != GameState.DAT_CUOC)
                return;
            if (gm.userBetList.Count > 0 || gm.lastUserBetList.Count == 0)   //da dat
                return;

            SmartFox sf = ConnectionManager.Connection;
            sf.Send(new ExtensionRequest("PLAYER_DAT_GAP_DOI", new SFSObject(), sf.LastJoinedRoom));
        }

        public void LamCai_OnClick()
        {
            if (gm._gameState != GameState.DAT_CUOC)
                return;
            // The button is disabled before the checks below, so it stays non-interactable even
            // when one of them returns early.
            gm.btnLamCai.interactable = false;
            SmartFox sf = ConnectionManager.Connection;
            if (!string.IsNullOrEmpty(gm._playerLamCaiName))
                return;
            if (gm._players[0].UserCash < gm._minCashToHost)
            {
                // N0 formats the minimum with thousands separators and no decimals.
                gm.ShowModal(string.Format("Bạn cần tối thiểu {0:N0} để làm cái!", gm._minCashToHost));
                return;
            }
            sf.Send(new ExtensionRequest("PLAYER_LAM_CAI", new SFSObject(), sf.LastJoinedRoom));
        }

        public void HuyLamCai_OnClick()
        {
            if (gm._gameState != GameState.DAT_CUOC)
                return;
            gm.btnHuyLamCai.interactable = false;
            SmartFox sf = ConnectionManager.Connection;
            // Only the current host can give up the host role.
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || !sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;
            sf.Send(new ExtensionRequest("PLAYER_HUY_LAM_CAI", new SFSObject(), sf.LastJoinedRoom));
        }

        public void MoBat_OnClick()
        {
            if (gm._gameState != GameState.CAI_LUA_CHON)
                return;
            SmartFox sf = ConnectionManager.Connection;
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || !sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;

            // All six host choice buttons are hidden, so the host makes only one choice per
            // decision phase.
            gm.btnBanChan.gameObject.SetActive(false);
            gm.btnBanLe.gameObject.SetActive(false);
            gm.btnThuaChan.gameObject.SetActive(false);
            gm.btnThuaLe.gameObject.SetActive(false);
            gm.btnMoBat.gameObject.SetActive(false);
            gm.btnCanCua.gameObject.SetActive(false);

            sf.Send(new ExtensionRequest("CAI_MO_BAT", new SFSObject(), sf.LastJoinedRoom));
        }

        public void CanCua_OnClick()
        {
            if (gm._gameState != GameState.CAI_LUA_CHON)
                return;
            SmartFox sf = ConnectionManager.Connection;
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || !sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;

            gm.btnBanChan.gameObject.SetActive(false);
            gm.btnBanLe.gameObject.SetActive(false);
            gm.btnThuaChan.gameObject.SetActive(false);
            gm.btnThuaLe.gameObject.SetActive(false);
            gm.btnMoBat.gameObject.SetActive(false);
            gm.btnCanCua.gameObject.SetActive(false);
            sf.Send(new ExtensionRequest("CAI_CAN_CUA", new SFSObject(), sf.LastJoinedRoom));
        }

        public void BanCua_OnClick(int cua)
        {
            if (gm._gameState != GameState.CAI_LUA_CHON)
                return;
            SmartFox sf = ConnectionManager.Connection;
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || !sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;
            // cua 0 checks banChanCash and cua 1 checks banLeCash; any other value passes this
            // check.
            if ((cua == 0 && gm.banChanCash <= 0) || (cua == 1 && gm.banLeCash <= 0))
                return;

            gm.btnMoBat.gameObject.SetActive(false);
            gm.btnCanCua.gameObject.SetActive(false);
            gm.btnBanChan.gameObject.SetActive(false);
            gm.btnBanLe.gameObject.SetActive(false);
            gm.btnThuaChan.gameObject.SetActive(false);
            gm.btnThuaLe.gameObject.SetActive(false);
            // No request is sent here; the command name and cua are handed to gm.ShowMucCuoc.
            gm.ShowMucCuoc("CAI_BAN_CUA", cua);
        }

        public void MuaCua_OnClick(int cua)
        {
            if (gm._gameState != GameState.CAI_LUA_CHON)
                return;
            SmartFox sf = ConnectionManager.Connection;
            // Unlike the host handlers, this one requires a host who is not the local user.
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;
            // Passes if either side has a positive amount, instead of checking only the clicked
            // side as the host handlers do.
            if (gm.banChanCash <= 0 && gm.banLeCash <= 0)
                return;

            gm.btnMuaChan.gameObject.SetActive(false);
            gm.btnMuaLe.gameObject.SetActive(false);
            gm.btnThemChan.gameObject.SetActive(false);
            gm.btnThemLe.gameObject.SetActive(false);
            gm.ShowMucCuoc("PLAYER_MUA_CUA", cua);
        }

        public void ThuaCua_OnClick(int cua)
        {
            if (gm._gameState != GameState.CAI_LUA_CHON)
                return;
            SmartFox sf = ConnectionManager.Connection;
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || !sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;
            // Same per-side check as BanCua_OnClick, but against the thuaChanCash and thuaLeCash
            // amounts.
            if ((cua == 0 && gm.thuaChanCash <= 0) || (cua == 1 && gm.thuaLeCash <= 0))
                return;

            gm.btnBanChan.gameObject.SetActive(false);
            gm.btnBanLe.gameObject.SetActive(false);
            gm.btnThuaChan.gameObject.SetActive(false);
            gm.btnThuaLe.gameObject.SetActive(false);
            gm.btnMoBat.gameObject.SetActive(false);
            gm.btnCanCua.gameObject.SetActive(false);
            gm.ShowMucCuoc("CAI_THUA_CUA", cua);
        }

        public void ThemCua_OnClick(int cua)
        {
            if (gm._gameState != GameState.CAI_LUA_CHON)
                return;
            SmartFox sf = ConnectionManager.Connection;
            if (string.IsNullOrEmpty(gm._playerLamCaiName) || sf.MySelf.Name.Equals(gm._playerLamCaiName))
                return;
            // Passes if either thua amount is positive, regardless of cua.
            if (gm.thuaChanCash <= 0 && gm.thuaLeCash <= 0)
                return;

            gm.btnMuaChan.gameObject.SetActive(false);
            gm.btnMuaLe.gameObject.SetActive(false);
            gm.btnThemChan.gameObject.SetActive(false);
            gm.btnThemLe.gameObject.SetActive(false);
            gm.ShowMucCuoc("PLAYER_THEM_CUA", cua);
        }

        public void KillConnection_OnClick()
        {
            SmartFox sf = ConnectionManager.Connection;
            // Drops the SmartFox connection at once, without sending a leave request for the room.
            sf.KillConnection();
        }
    }
}
