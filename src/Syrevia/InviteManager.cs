using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    /// <summary>
    /// A table's invitation dialog: the player's friends who are online, each a button that asks the
    /// server to invite that friend to this table. The server hands the invitation on to the friend
    /// under the same command, which the game list and the lobby answer with a join.
    /// </summary>
    public class InviteManager : MonoBehaviour
    {
        public GameObject panelInvite;
        public GameObject panelFriends;
        // One row of the list: a button with the friend's name.
        public GameObject itemFriend;
        // The game of the table, as the zone names it.
        public string GameName;

        /// <summary>Opens the dialog on the friends online now, or closes it when open.</summary>
        public void Show()
        {
            if (panelInvite.activeSelf)
            {
                panelInvite.SetActive(false);
                return;
            }
            foreach (Transform row in panelFriends.transform)
            {
                Destroy(row.gameObject);
            }
            foreach (FriendItem friend in UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_FRIEND))
            {
                if (friend.state == UserFriends.USER_STATE_ONLINE)
                {
                    GameObject row = Instantiate(itemFriend, panelFriends.transform);
                    row.GetComponentInChildren<Text>().text = friend.username;
                    Button button = row.GetComponent<Button>();
                    button.onClick.AddListener(() => Invite(friend, button));
                }
            }
            panelInvite.SetActive(true);
        }

        /// <summary>Invites the friend once: the button is spent until the dialog opens again.</summary>
        private void Invite(FriendItem friend, Button button)
        {
            SmartFox sfs = ConnectionManager.Connection;
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutUtfString("userId", friend.userId);
            pars.PutUtfString("zone_name", sfs.CurrentZone);
            pars.PutUtfString("gameName", GameName);
            pars.PutInt("roomID", sfs.LastJoinedRoom.Id);
            ConnectionManager.SendRequest("FRIEND_REQUEST_INVITE_GAME", pars);
            button.interactable = false;
        }
    }
}
