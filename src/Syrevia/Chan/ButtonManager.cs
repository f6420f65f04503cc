using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Chan
{
    /// <summary>
    /// Handlers for the Chắn table's buttons. A play is sent under the command the server answers
    /// with; the table's handlers of the answers (and of the refusals) show the next buttons.
    /// </summary>
    public class ButtonManager : TableButtons
    {
        protected override string GameName
        {
            get { return "Chan"; }
        }

        public void Back_OnClick()
        {
            Table.PlayerLeaveRoom();
        }

        public void Invite_OnClick()
        {
            InviteManager inviteManager = GameObject.FindGameObjectWithTag("InviteManager").GetComponent<InviteManager>();
            inviteManager.Show();
        }

        /// <summary>Toggles this seat's ready flag; the back button waits for the answer, which gives it back.</summary>
        public void Ready_OnClick()
        {
            GameManager table = Table;
            table._btnBack.GetComponent<Button>().interactable = false;
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutBool(Constants.PARS_IS_READY, !table.ListPlayers[0].IsReady);
            Send("PLAYER_READY", pars);
        }

        /// <summary>Draws: the card turned up from the stock comes back as OPEN_CARD.</summary>
        public void BocBai_OnClick()
        {
            Send("OPEN_CARD", SFSObject.NewInstance());
        }

        /// <summary>Takes the card in play; the choices go until the answer, and a refusal brings them back.</summary>
        public void AnBai_OnClick()
        {
            GameManager table = Table;
            table._btnAnBai.SetActive(false);
            table._btnBocBai.SetActive(false);
            table._btnDuoi.SetActive(false);
            Send("PLAYER_EAT_CARD", SFSObject.NewInstance());
        }

        /// <summary>Throws the card selected in the hand; nothing is sent unless exactly one is.</summary>
        public void DanhBai_OnClick()
        {
            GameManager table = Table;
            int[] selected = table.ListPlayers[0].CardInHand.Where(id => table.ListCards[id].GetComponent<Card>().WasSelected).ToArray();
            if (selected.Length != 1)
            {
                return;
            }
            table._btnDanhBai.SetActive(false);
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutInt(Constants.PARS_TURNING_CARD, selected[0]);
            Send("PLAYER_THROW_CARD", pars);
        }

        /// <summary>Lets the drawn card go: the turn passes on, as NEXT_PLAYER tells.</summary>
        public void Duoi_OnClick()
        {
            Send("NEXT_PLAYER", SFSObject.NewInstance());
        }

        public void Chiu_OnClick()
        {
            HideChiu();
            Send("PLAYER_CHIU", SFSObject.NewInstance());
        }

        public void BoChiu_OnClick()
        {
            HideChiu();
            Send("PLAYER_HUY_CHIU", SFSObject.NewInstance());
        }

        public void U_OnClick()
        {
            Table._btnU.SetActive(false);
            Table._btnBoU.SetActive(false);
            Send("PLAYER_U", SFSObject.NewInstance());
        }

        public void BoU_OnClick()
        {
            Table._btnU.SetActive(false);
            Table._btnBoU.SetActive(false);
            Send("PLAYER_BO_U", SFSObject.NewInstance());
        }

        /// <summary>Asks for the cards left in the stock; the button is given back once they are put away.</summary>
        public void XemNoc_OnClick()
        {
            Table._btnXemNoc.GetComponent<Button>().interactable = false;
            Send("XEM_NOC", SFSObject.NewInstance());
        }

        // The answers to a claim or its refusal leave the pair of buttons up.
        private static void HideChiu()
        {
            GameManager table = Table;
            table._btnChiu.SetActive(false);
            table._btnBoChiu.SetActive(false);
        }

        private static GameManager Table
        {
            get { return GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>(); }
        }
    }
}
