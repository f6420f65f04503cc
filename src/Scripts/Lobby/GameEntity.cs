using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Lobby
{
	/// <summary>
	/// The tile of one game in the game list: its button, its icon, the highlight of the centred tile
	/// and the mask of a disabled game.
	/// </summary>
	public class GameEntity : MonoBehaviour
	{
		public string gamezone;
		public Button button;
		public Image imgIcon;
		public Image imgMaskIcon;
		public Image imgIconActive;
	}
}
