using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// What the Ba Cây and Xóc Đĩa tables (tag "GameManager") share: they enter the room, take the
    /// server's replies and keep the seats. Slot 0 is this client's seat; the others are turned from
    /// it by seat number, as the Liêng table does.
    /// </summary>
    public abstract class BetTable<TSeat> : MonoBehaviour where TSeat : BasePlayer
    {
        public TSeat[] _players;

        // The table's stake.
        public double gameCash;

        // This client's seat number.
        public int _noPlayer;

        protected SmartFox sfs;

        protected virtual void Awake()
        {
            if (!ConnectionManager.IsInitialized)
            {
                AutoFade.LoadLevel("Login");
                return;
            }
            sfs = ConnectionManager.Connection;
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            string currencyCode = sfs.LastJoinedRoom.GetVariable("currencyCode").GetStringValue();
            foreach (TSeat seat in _players)
            {
                seat.CurrencyCode = currencyCode;
            }
            sfs.Send(new ExtensionRequest("PLAYER_ENTER_ROOM", new SFSObject(), sfs.LastJoinedRoom));
        }

        private void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }

        private void OnDestroy()
        {
            if (sfs != null)
            {
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                sfs.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
                sfs.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            }
        }

        /// <summary>Leaves the table for the lobby.</summary>
        public void PlayerLeaveRoom()
        {
            sfs.Send(new LeaveRoomRequest());
            AutoFade.LoadLevel("Syrevia Lobby");
        }

        private void ResponseReceived(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];
            ISFSObject pars = (ISFSObject)evt.Params["params"];
            if (pars.GetBool("status"))
            {
                OnResponse(cmd, pars);
            }
            else if (cmd == "PLAYER_ENTER_ROOM")
            {
                // A refused entry goes back to the game list, as the Chắn table does.
                AutoFade.LoadLevel("Syrevia Games");
            }
            else
            {
                OnRefused(cmd);
            }
        }

        /// <summary>A reply or push that the server sent with status true.</summary>
        protected abstract void OnResponse(string cmd, ISFSObject pars);

        /// <summary>A request that the server refused.</summary>
        protected virtual void OnRefused(string cmd)
        {
        }

        /// <summary>
        /// Takes the snapshot's stake, this client's seat number and the players (playerInGame); the
        /// slots it does not list are emptied. Each seated slot is handed on with its item.
        /// </summary>
        protected void LoadSeats(ISFSObject pars)
        {
            gameCash = pars.GetDouble("gameCash");
            _noPlayer = pars.GetInt("noPlayer");
            foreach (TSeat seat in _players)
            {
                if (seat.IsActive())
                {
                    seat.Leave();
                }
            }
            ISFSArray playerInGame = pars.GetSFSArray("playerInGame");
            for (int i = 0; i < playerInGame.Count; i++)
            {
                ISFSObject item = playerInGame.GetSFSObject(i);
                int index = item.GetInt("noPlayer") - _noPlayer;
                if (index < 0)
                {
                    index += _players.Length;
                }
                _players[index].SetActive(true);
                _players[index].SetPlayerInfo(item.GetUtfString("userID"), item.GetUtfString("userName"), item.GetUtfString("displayName"),
                    item.GetDouble("userCash"), item.GetUtfString("userAvatar"), item.GetInt("sex"), item.GetInt("vipID"), item.GetDouble("star"),
                    item.GetBool("isReady"));
                Seated(index, item);
            }
        }

        /// <summary>A slot seated from the snapshot, with the snapshot's item for it.</summary>
        protected virtual void Seated(int index, ISFSObject item)
        {
        }

        /// <summary>A slot that a newcomer took.</summary>
        protected virtual void Entered(int index)
        {
        }

        public int GetPlayerIndex(string userName)
        {
            for (int i = 0; i < _players.Length; i++)
            {
                if (_players[i].UserName == userName)
                {
                    return i;
                }
            }
            return -1;
        }

        private void OnUserEnterRoom(BaseEvent evt)
        {
            User user = (User)evt.Params["user"];
            // A newcomer takes the first free slot.
            for (int i = 1; i < _players.Length; i++)
            {
                if (!_players[i].IsActive())
                {
                    _players[i].SetActive(true);
                    _players[i].SetPlayerInfo(user, false);
                    Entered(i);
                    return;
                }
            }
        }

        private void OnUserExitRoom(BaseEvent evt)
        {
            int index = GetPlayerIndex(((User)evt.Params["user"]).Name);
            if (index > 0)
            {
                _players[index].Leave();
            }
        }
    }
}
