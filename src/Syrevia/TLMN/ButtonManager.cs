using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TLMN
{
    /// <summary>
    /// Handlers for the table's buttons. Each finds its target by tag on every click; the plays go to
    /// the last joined room, as the table's own automatic moves do.
    /// </summary>
    public class ButtonManager : TableButtons
    {
        protected override string GameName
        {
            get { return "TLMN"; }
        }

        public void Back_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            gameManager.PlayerLeaveRoom();
        }

        public void Ready_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            // Hidden before sending so it cannot be pressed again while the request is in flight.
            gameManager._btnReady.SetActive(false);

            // The opposite of this seat's ready flag, so the button toggles it (the owner's starts the round).
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutBool("isReady", !gameManager._players[0].IsReady);
            Send("PLAYER_READY", pars);
        }

        /// <summary>Plays the selected cards when they beat the table; otherwise nothing is sent.</summary>
        public void DanhBai_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            List<int> cardThrow = gameManager._players[0].CardInHand.Where(c => CardOf(gameManager, c).wasSelected).ToList();
            if (!gameManager.CanThrow(cardThrow))
            {
                return;
            }

            ISFSObject pars = SFSObject.NewInstance();
            pars.PutIntArray("cardThrow", cardThrow.ToArray());
            Send("PLAYER_DANH_BAI", pars);
        }

        public void BoChon_OnClick()
        {
            GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
            foreach (int card in gameManager._players[0].CardInHand)
            {
                CardOf(gameManager, card).wasSelected = false;
            }
            gameManager.MoveUserCardToPos(0);
            gameManager._btnBoChon.SetActive(false);
            gameManager._btnDanhBai.GetComponent<Button>().interactable = false;
        }

        public void BoLuot_OnClick()
        {
            Send("PLAYER_BO_LUOT", SFSObject.NewInstance());
        }

        private static Card CardOf(GameManager gameManager, int cardNumber)
        {
            return gameManager._cards[cardNumber - 9].GetComponent<Card>();
        }
    }
}
