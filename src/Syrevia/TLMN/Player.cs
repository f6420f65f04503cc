using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TLMN
{
    /// <summary>
    /// A seat at the Tiến lên table: its server seat number, the cards it holds, whether it passed
    /// this trick, and the face-down back and turn timer drawn for it.
    /// </summary>
    public class Player : BasePlayer
    {
        public GameObject cardBack;
        public Image progressTimer;

        // The server's seat number; -1 while the seat is empty, so no number finds it.
        public int NoPlayer = -1;
        public bool IsConfirm;
        public bool BoLuot;
        // Never null: the end of a round reads every seat's hand, sent or not.
        public List<int> CardInHand = new List<int>();

        public void SetPlayerExtraInfo(int noPlayer, bool isConfirm, bool boLuot)
        {
            NoPlayer = noPlayer;
            IsConfirm = isConfirm;
            BoLuot = boLuot;
        }

        /// <summary>Forgets the round: hand, pass, timer and card back.</summary>
        public virtual void ClearGameInfo()
        {
            CardInHand = new List<int>();
            BoLuot = false;
            IsConfirm = false;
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
