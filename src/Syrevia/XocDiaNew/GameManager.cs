using System.Collections.Generic;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.XocDiaNew
{
    /// <summary>
    /// The Xóc Đĩa table (tag "GameManager") as its buttons reach it: the round's phase and bets, the
    /// banker and what the sides offer, the buttons and the stake picker. Side 0 is even, 1 odd.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        // The five stake level buttons; the chosen one keeps its highlight image.
        public Button[] _btnMucCuoc;
        // The chosen stake level.
        public int _userBetType;
        // The stake of each level as a multiple of the table's stake, lowest first.
        public int[] _userMucCuocList;
        // The table's stake.
        public double gameCash;
        public GameState _gameState;

        // Slot 0 is this client's seat.
        public BasePlayer[] _players;

        // This round's bets and the last round's, as the server confirmed them.
        public List<ISFSObject> userBetList = new List<ISFSObject>();
        public List<ISFSObject> lastUserBetList = new List<ISFSObject>();

        // The banker's user name; empty while the system is the banker.
        public string _playerLamCaiName;
        public double _minCashToHost;

        // What the banker may sell of each side, and what it concedes of each.
        public double banChanCash;
        public double banLeCash;
        public double thuaChanCash;
        public double thuaLeCash;

        public Button btnDatLai;
        public Button btnDatX2;
        public Button btnLamCai;
        public Button btnHuyLamCai;
        public Button btnBanChan;
        public Button btnBanLe;
        public Button btnThuaChan;
        public Button btnThuaLe;
        public Button btnMoBat;
        public Button btnCanCua;
        public Button btnMuaChan;
        public Button btnMuaLe;
        public Button btnThemChan;
        public Button btnThemLe;

        public BetManager betPanel;

        /// <summary>Leaves the table for the lobby.</summary>
        public void PlayerLeaveRoom()
        {
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new LeaveRoomRequest());
            AutoFade.LoadLevel("Syrevia Lobby");
        }

        public void ShowModal(string message)
        {
            ModalPanel.Instance().Show(message);
        }

        /// <summary>
        /// Opens the stake picker for a side: the stake levels whose amount the side's offer covers
        /// (what is for sale for CAI_BAN_CUA and PLAYER_MUA_CUA, what is conceded for CAI_THUA_CUA and
        /// PLAYER_THEM_CUA). The pick sends cmd with the side and the level's multiplier, as a bet does.
        /// </summary>
        public void ShowMucCuoc(string cmd, int cua)
        {
            bool sale = cmd == "CAI_BAN_CUA" || cmd == "PLAYER_MUA_CUA";
            double offer = sale ? (cua == 0 ? banChanCash : banLeCash) : (cua == 0 ? thuaChanCash : thuaLeCash);
            List<double> stakes = new List<double>();
            foreach (int level in _userMucCuocList)
            {
                if (level * gameCash > offer)
                    break;
                stakes.Add(level * gameCash);
            }
            betPanel.Show(stakes, () =>
            {
                ISFSObject request = SFSObject.NewInstance();
                request.PutInt("cua", cua);
                request.PutInt("mucCuoc", _userMucCuocList[betPanel.SelectedIndex]);
                SmartFox sfs = ConnectionManager.Connection;
                sfs.Send(new ExtensionRequest(cmd, request, sfs.LastJoinedRoom));
            });
        }
    }
}
