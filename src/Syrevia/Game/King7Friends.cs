/*
 * Opens and closes the dialog by scaling the holder's first child: Show activates the holder, sets
 * that child's scale to zero and grows it to full over 0.3 seconds; Close shrinks it back, then
 * deactivates the holder.
 */
using System.Collections;
using UnityEngine;

namespace Syrevia.Game
{
	/// <summary>The friends dialog of the game list.</summary>
	public class King7Friends : MonoBehaviour
	{
		public GameObject PanelHolder;
		public bool isCanvasOverlay;

		public void Show()
		{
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
			// Longer than the 0.3-second tween, so the shrink ends before the holder hides.
			yield return new WaitForSeconds(0.4f);
			PanelHolder.SetActive(false);
		}
	}
}
