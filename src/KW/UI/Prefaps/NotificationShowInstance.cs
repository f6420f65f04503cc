/*
 * Keeps one toast across scenes: the first Instance or Init call clones the NotificationShow
 * prefab from Resources, later calls return that clone, and ShowNoti fills the texts and shows the
 * panel, hiding it again only when run as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace KW.UI.Prefaps
{
	/// <summary>
	/// The toast that shows a notice for a few seconds over every scene.
	/// </summary>
	public class NotificationShowInstance : MonoBehaviour
	{
		private const float ShowTime = 3f;

		public GameObject panel;
		public Text txtTitle;
		public Text txtMessage;

		private static NotificationShowInstance instance;

		public static NotificationShowInstance Instance
		{
			get { return Init(); }
		}

		public static NotificationShowInstance Init()
		{
			// Unity's null check is also true once the clone is destroyed, so a new one is made.
			if (instance == null)
			{
				instance = Instantiate(Resources.Load<NotificationShowInstance>("Prefaps/NotificationShow"));
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}

		public IEnumerator ShowNoti(string title, string message)
		{
			txtTitle.text = title;
			txtMessage.text = message;
			panel.SetActive(true);
			yield return new WaitForSeconds(ShowTime);
			panel.SetActive(false);
		}
	}
}
