using System;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>A room group of a game zone (a tab of the lobby) and the currency its tables play for ("Xu" or "Siling").</summary>
	[Serializable]
	public class GameGroupItem
	{
		public string groupName;
		public string groupID;
		public string currency;
		public Button.ButtonClickedEvent getRoomList;
	}

	/// <summary>A table of the lobby's list, read from its room and room variables.</summary>
	[Serializable]
	public class GameRoomItem
	{
		public int roomID;
		public string roomNo;
		public string roomName;
		public bool isPasswordProtected;
		public int maxUser;
		public int roomUserCount;
		public double roomBetMoneyVal;
		public string roomBetMoneyString;
		public Button.ButtonClickedEvent playGame;
	}

	/// <summary>A line of the lobby's chat.</summary>
	[Serializable]
	public class ChatItem
	{
	}

	/// <summary>What one screen hands to the next.</summary>
	public static class ApplicationModel
	{
		public static int gameTypeSelected = -1;
	}
}
