using UnityEngine;

namespace Syrevia
{
	/// <summary>
	/// The table's invite dialog (tag "InviteManager"), from which the player asks others to the table.
	/// </summary>
	public class InviteManager : MonoBehaviour
	{
		public GameObject panelInvite;

		/// <summary>Opens the dialog above the table.</summary>
		public void Show()
		{
			panelInvite.SetActive(true);
			transform.SetAsLastSibling();
		}
	}
}
