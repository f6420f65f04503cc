using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// The row of one table in the lobby. imgTableType holds one table picture per table size, 2 to 9
	/// players; a picture's child images are its seats.
	/// </summary>
	public class RoomEntity : MonoBehaviour
	{
		public int roomID;
		public Text roomNo;
		public Image imgLock;
		public int roomUserCount;
		public Text roomBetMoneyString;
		public double roomBetMoneyVal;
		public Button button;
		public int idxTableType;
		public Image[] imgTableType;
	}
}
