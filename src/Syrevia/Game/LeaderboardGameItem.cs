using System;

namespace Syrevia.Game
{
	/// <summary>
	/// One row of a game's win ranking: position, player, games played and won, avatar.
	/// </summary>
	[Serializable]
	public class LeaderboardGameItem
	{
		public int stt;
		public string userName;
		public int totalGame;
		public int winGame;
		public string userAvatar;
	}
}
