using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.SamLoc
{
    /// <summary>
    /// A seat at the Sâm table: its server seat number, the cards it holds, whether it declared
    /// (Sâm or not), passed this trick or called its last card, and the face-down back and timer
    /// drawn for it.
    /// </summary>
    public class Player : BasePlayer
    {
        public GameObject cardBack;
        public Image progressTimer;

        // The server's seat number; -1 while the seat is empty, so no number finds it.
        public int NoPlayer = -1;
        public bool IsConfirm;
        public bool BoLuot;
        public bool Bao1;
        // Never null: the end of a round reads every seat's hand, sent or not.
        public List<int> CardInHand = new List<int>();

        public void SetPlayerExtraInfo(int noPlayer, bool isConfirm, bool boLuot, bool bao1)
        {
            NoPlayer = noPlayer;
            IsConfirm = isConfirm;
            BoLuot = boLuot;
            Bao1 = bao1;
        }

        /// <summary>Forgets the round: hand, declaration, pass, last-card call, timer and card back.</summary>
        public void ClearGameInfo()
        {
            CardInHand = new List<int>();
            IsConfirm = false;
            BoLuot = false;
            Bao1 = false;
            progressTimer.fillAmount = 0;
            cardBack.SetActive(false);
        }

        /// <summary>The emptied seat keeps no name, number or ready flag for the lookups and the Start rule.</summary>
        public override void Leave()
        {
            ClearGameInfo();
            NoPlayer = -1;
            UserName = null;
            IsReady = false;
            base.Leave();
        }
    }
}
