using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia.Lieng;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.BaCay
{
    /// <summary>
    /// The Ba Cây table (tag "GameManager"): the server's snapshot and pushes, the seats (three-card
    /// seats, as Liêng's), the round's phases with the buttons of each, the deal, the stake picker
    /// and the stake table.
    /// </summary>
    public class GameManager : BetTable<Player>
    {
        // The stakes offered, as multiples of the table's stake, lowest first.
        private static readonly double[] BET_RATES = { 1, 2, 3, 5, 10 };

        public Button _btnReady;
        public Button _btnVaoGa;
        public Button _btnDatCuoc;
        public Button _btnNguaBai;
        public Button _btnUpBo;

        // The deck (tag "Stilt") the cards are dealt from; its child 1 is the card drawn for the banker.
        public GameObject stilt;

        public BetManager betPanel;
        public BetInfo BetInfoManager;

        public GameState _gameState;

        // The seat whose turn it is to reveal or fold.
        public int _curNoPlayer;

        // Each slot's side bets and "kê cửa" this round, as the stake table shows them.
        private double[] cuocBien;
        private double[] keCua;

        protected override void Awake()
        {
            cuocBien = new double[_players.Length];
            keCua = new double[_players.Length];
            base.Awake();
        }

        protected override void OnResponse(string cmd, ISFSObject pars)
        {
            switch (cmd)
            {
                case "GAME_STATE":
                    _gameState = (GameState)pars.GetInt("gameState");
                    _curNoPlayer = pars.GetInt("curNoPlayer");
                    BetInfoManager.Clear();
                    LoadSeats(pars);
                    SetState(_gameState);
                    break;
                case "PLAYER_READY":
                    PlayerReady(pars);
                    break;
                case "GAME_START":
                    GameStart();
                    break;
                case "PLAYER_BOC_CAI":
                    // The banker is drawn: the bets are taken.
                    SetState(GameState.DAT_CUOC);
                    break;
                case "PLAYER_VAO_GA":
                    int index = GetPlayerIndex(pars.GetInt("noPlayer"));
                    _players[index].UserCash = pars.GetDouble("userCash");
                    if (index == 0)
                    {
                        _btnVaoGa.gameObject.SetActive(false);
                    }
                    break;
                case "PLAYER_DAT_CUOC":
                    PlayerDatCuoc(pars);
                    break;
                case "CHIA_BAI":
                    ChiaBai(pars);
                    break;
                case "PLAYER_NGUA_BAI":
                case "PLAYER_UP_BO":
                    Player player = _players[GetPlayerIndex(pars.GetInt("noPlayer"))];
                    if (cmd == "PLAYER_UP_BO")
                    {
                        player.isUpBo = true;
                    }
                    else
                    {
                        ShowCards(player, pars.GetIntArray("cardInHand"));
                    }
                    _curNoPlayer = pars.GetInt("curNoPlayer");
                    SetState(GameState.DANG_CHOI);
                    break;
                case "GAME_FINISH":
                    GameFinished(pars);
                    break;
            }
        }

        /// <summary>
        /// A seat from the snapshot: its number and its cards (those known face up); in a round, its
        /// row of the stake table.
        /// </summary>
        protected override void Seated(int index, ISFSObject item)
        {
            _players[index].SetPlayerExtraInfo(item.GetInt("noPlayer"), new List<int>(), -1, ActionType.CHUA_LAM_GI);
            ShowCards(_players[index], item.GetIntArray("cardInHand"));
            cuocBien[index] = item.GetDouble("cuocBien");
            keCua[index] = item.GetDouble("keCua");
            if (_gameState != GameState.CHO_CHOI)
            {
                BetInfoManager.Set(index, item.GetUtfString("userName"), item.GetUtfString("displayName"), cuocBien[index], keCua[index]);
            }
        }

        /// <summary>A newcomer's seat number is the first that no slot holds.</summary>
        protected override void Entered(int index)
        {
            int noPlayer = 1;
            while (GetPlayerIndex(noPlayer) != -1)
            {
                noPlayer++;
            }
            _players[index].SetPlayerExtraInfo(noPlayer, new List<int>(), -1, ActionType.CHUA_LAM_GI);
        }

        public int GetPlayerIndex(int noPlayer)
        {
            return System.Array.FindIndex(_players, player => player.NoPlayer == noPlayer);
        }

        /// <summary>
        /// Enters a phase: Ready between rounds, the deck's card while the banker is drawn, joining
        /// the pot and betting while the bets are taken, reveal and fold on this client's turn.
        /// </summary>
        private void SetState(GameState state)
        {
            _gameState = state;
            _btnReady.gameObject.SetActive(state == GameState.CHO_CHOI);
            _btnReady.GetComponentInChildren<Text>().text = _players[0].IsReady ? "HỦY SẴN SÀNG" : "SẴN SÀNG";
            stilt.transform.GetChild(1).gameObject.SetActive(state == GameState.BOC_CAI);
            _btnVaoGa.gameObject.SetActive(state == GameState.DAT_CUOC);
            _btnDatCuoc.gameObject.SetActive(state == GameState.DAT_CUOC);
            if (state != GameState.DAT_CUOC)
            {
                betPanel.Hide();
            }
            bool turn = state == GameState.DANG_CHOI && _curNoPlayer == _noPlayer;
            _btnNguaBai.gameObject.SetActive(turn);
            _btnUpBo.gameObject.SetActive(turn);
        }

        private void PlayerReady(ISFSObject pars)
        {
            int index = GetPlayerIndex(pars.GetUtfString("userName"));
            _players[index].IsReady = pars.GetBool("isReady");
            if (index == 0)
            {
                SetState(_gameState);
            }
        }

        /// <summary>The round starts with the banker's draw; each seat's cards go, its row is set on the stake table.</summary>
        private void GameStart()
        {
            for (int i = 0; i < _players.Length; i++)
            {
                cuocBien[i] = 0;
                keCua[i] = 0;
                if (_players[i].IsActive())
                {
                    _players[i].SetPlayerExtraInfo(_players[i].NoPlayer, new List<int>(), -1, ActionType.CHUA_LAM_GI);
                    BetInfoManager.Set(i, _players[i].UserName, _players[i].txtDisplayName.text, 0, 0);
                }
            }
            SetState(GameState.BOC_CAI);
        }

        /// <summary>A seat's bets, as the server took them: its cash, its side bets and "kê cửa" on the stake table.</summary>
        private void PlayerDatCuoc(ISFSObject pars)
        {
            int index = GetPlayerIndex(pars.GetInt("noPlayer"));
            string userName = _players[index].UserName;
            _players[index].UserCash = pars.GetDouble("userCash");
            if (pars.GetDouble("cuocBien") != cuocBien[index])
            {
                BetInfoManager.SetBien(userName, pars.GetDouble("cuocBien"), cuocBien[index]);
                cuocBien[index] = pars.GetDouble("cuocBien");
            }
            if (pars.GetDouble("keCua") != keCua[index])
            {
                BetInfoManager.SetKe(userName, pars.GetDouble("keCua"), keCua[index]);
                keCua[index] = pars.GetDouble("keCua");
            }
        }

        /// <summary>
        /// Deals three cards from the deck to each seat in the round (its row set on the stake table),
        /// face down; this client's own cards are turned face up a second later. The turns to reveal
        /// or fold start.
        /// </summary>
        private void ChiaBai(ISFSObject pars)
        {
            foreach (Player player in _players.Where((player, i) => player.IsActive() && BetInfoManager.Rows[i].UserName == player.UserName))
            {
                foreach (Card card in player.cardsArray)
                {
                    card.cardNumber = 0;
                    card.MoveCard();
                }
            }
            int[] cards = pars.GetIntArray("cardInHand");
            for (int i = 0; i < cards.Length; i++)
            {
                _players[0].cardsArray[i].cardNumber = cards[i];
            }
            Invoke("DelayflipCard", 1);
            _curNoPlayer = pars.GetInt("curNoPlayer");
            SetState(GameState.DANG_CHOI);
        }

        private void DelayflipCard()
        {
            foreach (Card card in _players[0].cardsArray.Where(card => card.cardNumber > 0))
            {
                card.Flip();
            }
        }

        /// <summary>Lays a seat's cards and turns face up those known (a card of 0 stays face down).</summary>
        private static void ShowCards(Player player, int[] cards)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                player.cardsArray[i].cardNumber = cards[i];
                if (cards[i] > 0)
                {
                    player.cardsArray[i].Flip();
                }
            }
        }

        /// <summary>
        /// The round's end: every hand shown, the seats' cash, no seat ready, the stake table
        /// cleared; Ready comes back. A seat that left during the round is passed over.
        /// </summary>
        private void GameFinished(ISFSObject pars)
        {
            ISFSArray userAffect = pars.GetSFSArray("userAffect");
            for (int i = 0; i < userAffect.Count; i++)
            {
                ISFSObject item = userAffect.GetSFSObject(i);
                int index = GetPlayerIndex(item.GetInt("noPlayer"));
                if (index >= 0)
                {
                    ShowCards(_players[index], item.GetIntArray("cardInHand"));
                    _players[index].UserCash = item.GetDouble("userCash");
                }
            }
            foreach (Player player in _players)
            {
                player.IsReady = false;
            }
            BetInfoManager.Clear();
            SetState(GameState.CHO_CHOI);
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
