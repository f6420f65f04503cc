using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
	/// <summary>
	/// A seat at a game table.
	/// </summary>
	public class BasePlayer : MonoBehaviour
	{
		public Text txtCash;

		/// <summary>Empties the seat.</summary>
		public virtual void Leave()
		{
			txtCash.text = string.Empty;
			gameObject.SetActive(false);
		}
	}
}
