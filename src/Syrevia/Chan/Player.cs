using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Chan
{
    /// <summary>
    /// A seat at the Chắn table: the server's seat number, the player's share of the side pot, the
    /// hand (this client's seat only) and the piles laid on the table, and the round's fault flag.
    /// </summary>
    public class Player : BasePlayer
    {
        // [0]: where the pairs taken by the seat are laid; [1]: where its thrown and drawn cards go.
        public GameObject[] CardHolderBackground;
        public Image progressTimer;
        // The seat's share of the side pot, and a fault or status line of the round.
        public Text txtTienGa;
        public Text txtMessage;

        // The server's seat number; -1 while the seat is empty or not yet placed.
        public int Index = -1;
        public bool LoiDuoiNoc;
        // A player of the round who left; the seat is emptied when the round ends.
        public bool IsLeave;
        public List<int> CardInHand = new List<int>();
        public List<int> CardLeft = new List<int>();
        public List<int> CardChiu = new List<int>();
        public List<int> CardRight = new List<int>();
        public List<CardHistory> ListCardHistory = new List<CardHistory>();

        private double tienGa;

        public double TienGa
        {
            get { return tienGa; }
            set
            {
                tienGa = value;
                txtTienGa.text = value > 0 ? "$" + Commons.GetFriendlyNumber(value) : string.Empty;
            }
        }

        void Awake()
        {
            // The table compares every seat's name, empty or not.
            UserName = string.Empty;
        }

        public void SetPlayerExtraInfo(int index, double ga)
        {
            Index = index;
            TienGa = ga;
            IsLeave = false;
        }

        public void SetActiveWithoutAnim(bool active)
        {
            SetActive(active);
        }

        public void SetMessage(string message)
        {
            txtMessage.text = message;
        }

        public void ShowWin(string message)
        {
            ShowAffect(message, PlayerAffectType.WIN);
        }

        public void ShowLose(string message)
        {
            ShowAffect(message, PlayerAffectType.LOSE);
        }

        /// <summary>Forgets the round: hand, piles, fault, message and timer.</summary>
        public void ClearGameInfo()
        {
            CardInHand = new List<int>();
            CardLeft = new List<int>();
            CardChiu = new List<int>();
            CardRight = new List<int>();
            ListCardHistory.Clear();
            LoiDuoiNoc = false;
            txtMessage.text = string.Empty;
            progressTimer.fillAmount = 0;
        }

        /// <summary>Empties the seat: no number, name, ready flag or round left for the lookups.</summary>
        public void LeaveRoom()
        {
            ClearGameInfo();
            Index = -1;
            UserName = string.Empty;
            IsReady = false;
            IsLeave = false;
            TienGa = 0;
            Leave();
        }

        /// <summary>Takes over another seat's player, so the player moves to this seat.</summary>
        public void CopyPlayerInfo(Player other)
        {
            UserName = other.UserName;
            CurrencyCode = other.CurrencyCode;
            txtDisplayName.text = other.txtDisplayName.text;
            txtCash.text = other.txtCash.text;
            imgAvatar.sprite = other.imgAvatar.sprite;
            IsReady = other.IsReady;
            Index = other.Index;
            TienGa = other.TienGa;
            IsLeave = other.IsLeave;
            LoiDuoiNoc = other.LoiDuoiNoc;
            txtMessage.text = other.txtMessage.text;
            CardInHand = new List<int>(other.CardInHand);
            CardLeft = new List<int>(other.CardLeft);
            CardChiu = new List<int>(other.CardChiu);
            CardRight = new List<int>(other.CardRight);
        }
    }
}
