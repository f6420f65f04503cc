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
		public static int USER_STATE_ONLINE = 1;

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
	}
}
