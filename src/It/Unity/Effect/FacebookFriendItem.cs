using System;
using UnityEngine.UI;

namespace It.Unity.Effect
{
	/// <summary>
	/// A Facebook friend who can be invited, and whether the player keeps them selected.
	/// </summary>
	[Serializable]
	public class FacebookFriendItem
	{
		public string id;
		public string name;
		public string url;
		public bool selected;
		public Button.ButtonClickedEvent inviteClick;
	}
}
