using UnityEngine;

/// <summary>
/// The 3 Cây mini game panel that the HUD menu opens; closing it shows the menu again.
/// </summary>
public class Mini3CayCardManager : MonoBehaviour
{
    public GameObject HUDManager;

    public void ShowPopup()
    {
        gameObject.SetActive(true);
    }

    public void BtnCloseClick()
    {
        HUDManager.SetActive(true);
        gameObject.SetActive(false);
    }
}
