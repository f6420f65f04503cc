using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// The row prefab of a general ranking: medal, player, VIP name, five stars (each child of
	/// starHolder holds a fill image) and the coin amounts.
	/// </summary>
	public class UserLeaderBoardEntity : MonoBehaviour
	{
		public Image imgHuyChuong;
		public Text txtUserName;
		public Text txtVipName;
		public GameObject starHolder;
		public Text txtAmt_K;
		public GameObject cashHolder;
		public GameObject cashHolder_K;
		public GameObject cashHolder_S;
		public Image avatar;
	}
}
