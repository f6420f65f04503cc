using System.Collections.Generic;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.BaCay
{
    /// <summary>
    /// The Ba Cây table (tag "GameManager") as its buttons reach it: the seats, the deck, the turn's
    /// action buttons, the stake picker and the stake table.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        // The stakes offered, as multiples of the table's stake, lowest first.
        private static readonly double[] BET_RATES = { 1, 2, 3, 5, 10 };

        public Button _btnReady;
        public Button _btnDatCuoc;
        public Button _btnNguaBai;
        public Button _btnUpBo;

        // Slot 0 is this client's seat.
        public BasePlayer[] _players;

        // The deck (tag "Stilt") the cards are dealt from; its child 1 is the card drawn for the banker.
        public GameObject stilt;

        public BetManager betPanel;
        public BetInfo BetInfoManager;

        // The table's stake.
        public double gameCash;

        /// <summary>Leaves the table for the lobby.</summary>
        public void PlayerLeaveRoom()
        {
            SmartFox sfs = ConnectionManager.Connection;
            sfs.Send(new LeaveRoomRequest());
            AutoFade.LoadLevel("Syrevia Lobby");
        }

        /// <summary>
        /// Opens the stake picker with the table's stake times each rate that seat 0's cash covers. The
        /// pick is sent as "PLAYER_" + cmd (every request of this table is a PLAYER_ command) with the
        /// rate's index and noPlayer, the seat the bet is placed on (0 for the banker).
        /// </summary>
        public void ActiveBetButton(string cmd, int noPlayer)
        {
            List<double> stakes = new List<double>();
            foreach (double rate in BET_RATES)
            {
                if (gameCash * rate > _players[0].UserCash)
                    break;
                stakes.Add(gameCash * rate);
            }
            betPanel.Show(stakes, () =>
            {
                ISFSObject request = SFSObject.NewInstance();
                request.PutInt("betRateIndex", betPanel.SelectedIndex);
                request.PutInt("noPlayer", noPlayer);
                SmartFox sfs = ConnectionManager.Connection;
                sfs.Send(new ExtensionRequest("PLAYER_" + cmd, request, sfs.LastJoinedRoom));
            });
        }

        /// <summary>Hides the turn's actions: bet, reveal, fold and the stake picker.</summary>
        public void DisActiveButton()
        {
            _btnDatCuoc.gameObject.SetActive(false);
            _btnNguaBai.gameObject.SetActive(false);
            _btnUpBo.gameObject.SetActive(false);
            betPanel.Hide();
        }
    }
}
