/*
 * Clears the chat list whenever this panel is enabled or disabled. On enable, it also asks
 * ChatPopupManager to fetch the history again.
 */
using Syrevia.ChatPopup;
using UnityEngine;

public class ChatPanel : MonoBehaviour {

    public GameObject listMessagePanel, ChatPopupManager;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
    }
    void OnEnable()
    {
        foreach (Transform child in listMessagePanel.transform)
        {
            Destroy(child.gameObject);
        }
        // ShowPopup does nothing until the shared connection is initialized.
        ChatPopupManager.GetComponent<Syrevia.ChatPopup.ChatPopupManager>().ShowPopup(); 
    }
    void OnDisable()
    {
        foreach (Transform child in listMessagePanel.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
