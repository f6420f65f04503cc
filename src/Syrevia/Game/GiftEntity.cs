using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// A row of the gift-code list: title, expiry, coin kind and amount.
	/// </summary>
	public class GiftEntity : MonoBehaviour
	{
		public Text txtTitle;
		public Text txtExpiredDate;
		public Image imgCoin;
		public Text txtCash;
	}
}
