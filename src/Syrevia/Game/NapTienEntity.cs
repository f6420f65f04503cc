using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// A row of the top-up price lists: coins given, money paid, icon and the button that picks it.
	/// </summary>
	public class NapTienEntity : MonoBehaviour
	{
		public Text txtTienGame;
		public Text txtTienThuc;
		public Image imgIcon;
		public Button button;
	}
}
