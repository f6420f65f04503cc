using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.XocDiaNew
{
    /// <summary>
    /// The Xóc Đĩa table (tag "GameManager"): the server's snapshot and pushes, the round's phase and
    /// bets, the banker and what the sides offer, the buttons of each phase, the stake picker and the
    /// result. Side 0 is even, 1 odd.
    /// </summary>
    public class GameManager : BetTable<BasePlayer>
    {
        // The five stake level buttons; the chosen one keeps its highlight image.
        public Button[] _btnMucCuoc;
        // The sides a bet is placed on.
        public Button[] _btnKieuCuoc;
        // The chosen stake level.
        public int _userBetType;
        // The stake of each level as a multiple of the table's stake, lowest first.
        public int[] _userMucCuocList;
        public GameState _gameState;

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

        // The four coins of the result, each red or white.
        public Image[] _imgKetQua;

        public BetManager betPanel;

        protected override void Awake()
        {
            base.Awake();
            InviteManager inviteManager = GameObject.FindGameObjectWithTag("InviteManager").GetComponent<InviteManager>();
            inviteManager.GameName = Config.SFS_ZONE_XOC_DIA_NEW;
        }

        protected override void OnResponse(string cmd, ISFSObject pars)
        {
            switch (cmd)
            {
                case "GAME_STATE":
                    LoadSeats(pars);
                    _userMucCuocList = pars.GetIntArray("mucCuocList");
                    _minCashToHost = pars.GetDouble("minCashToHost");
                    _playerLamCaiName = pars.GetUtfString("playerLamCai");
                    userBetList = Bets(pars.GetSFSArray("userBetList"));
                    lastUserBetList = Bets(pars.GetSFSArray("lastUserBetList"));
                    SetState((GameState)pars.GetInt("gameState"), pars);
                    break;
                case "GAME_START":
                    SetState(GameState.DAT_CUOC, pars);
                    break;
                case "PLAYER_DAT_CUOC":
                case "PLAYER_DAT_LAI_CUOC":
                case "PLAYER_DAT_GAP_DOI":
                    PlayerBet(pars);
                    break;
                case "PLAYER_LAM_CAI":
                case "PLAYER_HUY_LAM_CAI":
                    _playerLamCaiName = pars.GetUtfString("playerLamCai");
                    EnableBankerButtons();
                    break;
                case "CAI_LUA_CHON":
                    SetState(GameState.CAI_LUA_CHON, pars);
                    break;
                case "CAI_BAN_CUA":
                case "CAI_THUA_CUA":
                case "PLAYER_MUA_CUA":
                case "PLAYER_THEM_CUA":
                    SetOffer(pars);
                    break;
                case "GAME_FINISH":
                    GameFinished(pars);
                    break;
            }
        }

        protected override void OnRefused(string cmd)
        {
            if (cmd == "PLAYER_LAM_CAI" || cmd == "PLAYER_HUY_LAM_CAI")
            {
                EnableBankerButtons();
            }
        }

        /// <summary>Become-banker and stop-banker disable themselves when pressed; the server's answer, taken or refused, or a new round enables them again.</summary>
        private void EnableBankerButtons()
        {
            btnLamCai.interactable = true;
            btnHuyLamCai.interactable = true;
        }

        private static List<ISFSObject> Bets(ISFSArray bets)
        {
            List<ISFSObject> list = new List<ISFSObject>();
            for (int i = 0; i < bets.Count; i++)
            {
                list.Add(bets.GetSFSObject(i));
            }
            return list;
        }

        /// <summary>
        /// Enters a phase: the stake levels, the sides, repeat, double and become/stop banker while
        /// the bets are taken; the banker's choices in the banker's phase; the result's coins once the
        /// round is over. The stake picker closes.
        /// </summary>
        private void SetState(GameState state, ISFSObject pars)
        {
            _gameState = state;
            bool betting = state == GameState.DAT_CUOC;
            foreach (Button button in _btnMucCuoc.Concat(_btnKieuCuoc).Concat(new[] { btnDatLai, btnDatX2, btnLamCai, btnHuyLamCai }))
            {
                button.gameObject.SetActive(betting);
            }
            EnableBankerButtons();
            bool banker = state == GameState.CAI_LUA_CHON && sfs.MySelf.Name == _playerLamCaiName;
            foreach (Button button in new[] { btnBanChan, btnBanLe, btnThuaChan, btnThuaLe, btnMoBat, btnCanCua })
            {
                button.gameObject.SetActive(banker);
            }
            foreach (Image coin in _imgKetQua)
            {
                coin.gameObject.SetActive(state == GameState.KET_THUC);
            }
            betPanel.Hide();
            SetOffer(pars);
        }

        /// <summary>
        /// What the banker sells and concedes of each side (none where the reply names none); while
        /// the banker offers a side, the other players may buy it or add to it.
        /// </summary>
        private void SetOffer(ISFSObject pars)
        {
            banChanCash = pars.GetDouble("banChanCash");
            banLeCash = pars.GetDouble("banLeCash");
            thuaChanCash = pars.GetDouble("thuaChanCash");
            thuaLeCash = pars.GetDouble("thuaLeCash");
            bool player = _gameState == GameState.CAI_LUA_CHON && !string.IsNullOrEmpty(_playerLamCaiName) && sfs.MySelf.Name != _playerLamCaiName;
            btnMuaChan.gameObject.SetActive(player && banChanCash > 0);
            btnMuaLe.gameObject.SetActive(player && banLeCash > 0);
            btnThemChan.gameObject.SetActive(player && thuaChanCash > 0);
            btnThemLe.gameObject.SetActive(player && thuaLeCash > 0);
        }

        /// <summary>A player's bets as the server took them (userBetList): the player's cash, and this client's bets of the round.</summary>
        private void PlayerBet(ISFSObject pars)
        {
            int index = GetPlayerIndex(pars.GetUtfString("userName"));
            if (index < 0)
            {
                return;
            }
            _players[index].UserCash = pars.GetDouble("userCash");
            if (index == 0)
            {
                userBetList.AddRange(Bets(pars.GetSFSArray("userBetList")));
            }
        }

        /// <summary>
        /// The bowl is opened: the coins (ketQua, 1 for a red face) with their sound, the seats' cash;
        /// this round's bets become the last round's.
        /// </summary>
        private void GameFinished(ISFSObject pars)
        {
            int[] ketQua = pars.GetIntArray("ketQua");
            for (int i = 0; i < _imgKetQua.Length; i++)
            {
                _imgKetQua[i].color = ketQua[i] == 1 ? Color.red : Color.white;
            }
            Commons.SoundPlay(Audios.AUDIO_MO_BAT, GetComponent<AudioSource>());
            ISFSArray userAffect = pars.GetSFSArray("userAffect");
            for (int i = 0; i < userAffect.Count; i++)
            {
                ISFSObject item = userAffect.GetSFSObject(i);
                int index = GetPlayerIndex(item.GetUtfString("userName"));
                if (index >= 0)
                {
                    _players[index].UserCash = item.GetDouble("userCash");
                }
            }
            lastUserBetList = userBetList;
            userBetList = new List<ISFSObject>();
            SetState(GameState.KET_THUC, pars);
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
                sfs.Send(new ExtensionRequest(cmd, request, sfs.LastJoinedRoom));
            });
        }
    }
}
