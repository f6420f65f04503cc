/*
 * Serializable friend entry: user id, name, avatar, star value, two integer codes, and accept and
 * remove click events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Syrevia.Game
{
	[Serializable]
	public class FriendItem
	{
		public string userId;
		public string username;
		public string avatar;
		public float star;
		public int type;
		public int state;

		public Button.ButtonClickedEvent btnAccept;
		public Button.ButtonClickedEvent btnRemove;

	}
}
