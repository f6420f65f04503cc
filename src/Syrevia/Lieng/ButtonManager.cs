using Sfs2X.Entities.Data;
using UnityEngine;

namespace Syrevia.Lieng
{
	/// <summary>
	/// Handlers for the table's buttons. Each finds its target by tag on every click; the moves go to
	/// the last joined room, as the table's own automatic fold does.
	/// </summary>
	public class ButtonManager : TableButtons
	{
		protected override string GameName
		{
			get { return "Lieng"; }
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
			gameManager._btnReady.gameObject.SetActive(false);

			// The opposite of this seat's ready flag, so the button toggles it.
			ISFSObject pars = SFSObject.NewInstance();
			pars.PutBool("isReady", !gameManager._players[0].IsReady);
			Send("PLAYER_READY", pars);
		}

		/// <summary>Opens the raise panel; the pick there sends the raise.</summary>
		public void To_OnClick()
		{
			GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
			gameManager.ActiveBetButton();
		}

		/// <summary>Calls (or passes the raise, or asks to show hands, as the button reads).</summary>
		public void Theo_OnClick()
		{
			GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
			gameManager.DisActiveButton();
			gameManager.betPanel.Hide();
			Send("PLAYER_THEO", SFSObject.NewInstance());
		}

		public void UpBo_OnClick()
		{
			GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
			gameManager.DisActiveButton();
			gameManager.betPanel.Hide();
			Send("PLAYER_UP_BO", SFSObject.NewInstance());
		}
	}
}
