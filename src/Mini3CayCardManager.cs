using UnityEngine;

/// <summary>
/// The 3 Cây mini game panel that the HUD menu opens.
/// </summary>
public class Mini3CayCardManager : MonoBehaviour
{
	public void ShowPopup()
	{
		gameObject.SetActive(true);
	}
}
