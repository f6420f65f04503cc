using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Lobby
{
	/// <summary>
	/// One game of the game list: its zone and where it is served, its icons and what a click on its tile does.
	/// </summary>
	[Serializable]
	public class GameListItem
	{
		public string name;
		public string serverId;
		public string host;
		public int port;
		public string gameZone;
		public Button.ButtonClickedEvent showTableGame;
		public Sprite icon;
		public Sprite iconActive;
		public Sprite iconDisable;
	}

	/// <summary>
	/// A game's settings from the server's "setting" list. A struct, so that a game without settings
	/// gets the defaults: visible, enabled, server icon.
	/// </summary>
	[Serializable]
	public struct SettingObject
	{
		public bool review_not_visible;
		public string icon;
		public string icon_highlight;
		public bool disable;
		public bool review_disable;
		public string link;
		public string link_android;
		public string message;
		public string title;
	}

	/// <summary>One news item (Thông báo) shown in the game list's news panel.</summary>
	[Serializable]
	public class NewsItem
	{
		public int id;
		public string title;
		public string des;
		public string date;
		public bool isShowed;
	}
}
