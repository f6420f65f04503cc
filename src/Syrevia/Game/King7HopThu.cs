using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// The mailbox dialog (hộp thư). Closing it raises updateEmailCount, so that the screen behind asks
	/// the server for the unread count again.
	/// </summary>
	public class King7HopThu : MonoBehaviour
	{
		public GameObject PanelHolder;
		public Text txtEmailUnread;
		public bool isCanvasOverlay;

		public event Action updateEmailCount;

		public void Show(int countEmailUnread)
		{
			txtEmailUnread.text = countEmailUnread.ToString();
			PanelHolder.SetActive(true);
			GameObject content = PanelHolder.transform.GetChild(0).gameObject;
			content.transform.localScale = Vector3.zero;
			transform.SetAsLastSibling();
			StartCoroutine(Commons.MoveObjectToPos(content, content.transform.position, Vector3.one, 0.3f, true));
		}

		public void Close()
		{
			StartCoroutine(Hide());
		}

		private IEnumerator Hide()
		{
			GameObject content = PanelHolder.transform.GetChild(0).gameObject;
			StartCoroutine(Commons.MoveObjectToPos(content, content.transform.position, Vector3.zero, 0.3f, true));
			yield return new WaitForSeconds(0.4f);
			PanelHolder.SetActive(false);
			if (updateEmailCount != null)
			{
				updateEmailCount();
			}
		}
	}
}
