using System.Collections;
using System.Collections.Generic;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Syrevia.Game;
using UnityEngine;

namespace Syrevia
{
    /// <summary>
    /// The player's friends and friend requests, kept across scenes, and the player's presence.
    /// </summary>
    public class UserFriends : MonoBehaviour
    {
        public static int USER_STATE_OFFLINE = 0;
        public static int USER_STATE_ONLINE = 1;

        /// <summary>Relation of a listed user to the player: a friend, or a request waiting for the player's answer.</summary>
        public static int RELATION_TYPE_FRIEND = 1;
        public static int RELATION_TYPE_ACCEPT_AWAIT = 2;

        /// <summary>Raised when a friend request arrives or a relation changes.</summary>
        public event System.Action updateFriendRequest;

        private static UserFriends instance;
        private static readonly List<FriendItem> friends = new List<FriendItem>();

        public static UserFriends Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("UserFriends").AddComponent<UserFriends>();
                }
                return instance;
            }
        }

        /// <summary>Asks the server for the friend list; its reply replaces the kept list.</summary>
        public static void GetFriends()
        {
            SmartFox sfs = ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            ConnectionManager.SendRequest("GET_FRIENDS", SFSObject.NewInstance());
        }

        private static void OnResponse(BaseEvent evt)
        {
            if ((string)evt.Params["cmd"] != "GET_FRIENDS")
            {
                return;
            }
            ISFSArray list = ((ISFSObject)evt.Params["params"]).GetSFSArray("friends");
            friends.Clear();
            for (int i = 0; list != null && i < list.Count; i++)
            {
                ISFSObject friend = list.GetSFSObject(i);
                friends.Add(new FriendItem
                {
                    userId = friend.GetUtfString("userId"),
                    username = friend.GetUtfString("username"),
                    avatar = friend.GetUtfString("avatar"),
                    star = friend.GetFloat("star"),
                    type = friend.GetInt("type"),
                    state = friend.GetInt("state")
                });
            }
        }

        /// <summary>
        /// Tells the server the player's presence on a game server, once the current connection has
        /// logged in (a zone change may still be connecting when this starts).
        /// </summary>
        public static IEnumerator ChangeState(int state, string serverId)
        {
            while (!ConnectionManager.IsInitialized || !ConnectionManager.Connection.IsConnected || ConnectionManager.Connection.MySelf == null)
            {
                yield return null;
            }
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutInt("state", state);
            pars.PutUtfString("gameServerId", serverId);
            ConnectionManager.SendRequest("PLAYER_CHANGE_STATE", pars);
        }
    
        public static List<FriendItem> GetFriendsByRelationType(int type)
        {
            return friends.FindAll(friend => friend.type == type);
        }

        /// <summary>A friend went online or offline.</summary>
        public static void UpdateFriendState(string userId, int state)
        {
            FriendItem friend = friends.Find(item => item.userId == userId);
            if (friend != null)
            {
                friend.state = state;
            }
        }

        /// <summary>Another player asks to be the player's friend.</summary>
        public static void AddFriendRequest(string userId, string username, string displayName, float star, string avatar, int state)
        {
            friends.RemoveAll(item => item.userId == userId);
            friends.Add(new FriendItem
            {
                userId = userId,
                username = string.IsNullOrEmpty(displayName) ? username : displayName,
                avatar = avatar,
                star = star,
                type = RELATION_TYPE_ACCEPT_AWAIT,
                state = state
            });
            RaiseUpdate();
        }

        /// <summary>The server reports a changed relation: action RELATION_TYPE_FRIEND makes the user a friend, any other ends the relation.</summary>
        public static void ChangeUserRelation(string userId, int action)
        {
            FriendItem friend = friends.Find(item => item.userId == userId);
            if (friend != null)
            {
                if (action == RELATION_TYPE_FRIEND)
                {
                    friend.type = RELATION_TYPE_FRIEND;
                }
                else
                {
                    friends.Remove(friend);
                }
            }
            RaiseUpdate();
        }

        private static void RaiseUpdate()
        {
            if (instance != null && instance.updateFriendRequest != null)
            {
                instance.updateFriendRequest();
            }
        }
    }
}
