using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// The row prefab of a game's win ranking.
	/// </summary>
	public class UserLeaderBoardGameEntity : MonoBehaviour
	{
		public Text txtSTT;
		public Text txtUserName;
		public Text txtTotalGame;
		public Text txtWinGame;
		public Image avatar;
	}
}
