using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Lobby
{
	/// <summary>
	/// A news ticker: its text runs across the strip and comes in again from the other side once it
	/// has left it. Pushed messages wait their turn; each runs once, then the standing text returns.
	/// </summary>
	public class TextRunnerLoop : MonoBehaviour
	{
		public enum eRunType
		{
			Forward,
			BackWard
		}

		// Pixels per 1/60 s.
		public float speed = 1f;
		public eRunType runType = eRunType.BackWard;
		public Text txtContent;

		private readonly Queue<string> messages = new Queue<string>();
		private string text2Display = string.Empty;
		private bool isMessage;

		/// <summary>The standing text, shown at once unless a pushed message is running.</summary>
		public string Text2Display
		{
			get { return text2Display; }
			set
			{
				text2Display = value;
				if (!isMessage)
				{
					txtContent.text = value;
				}
			}
		}

		public void setSize(float width, float height)
		{
			((RectTransform)transform).sizeDelta = new Vector2(width, height);
		}

		public void AddNewMessage(string message)
		{
			messages.Enqueue(message);
		}

		void Update()
		{
			float halfWidth = ((RectTransform)transform).sizeDelta.x / 2;
			// No layout here: the text's width is taken as half its font size per character.
			float textWidth = txtContent.text.Length * txtContent.fontSize * 0.5f;
			float step = speed * 60f * Time.deltaTime;
			Vector3 pos = txtContent.transform.localPosition;
			pos.x += runType == eRunType.BackWard ? -step : step;
			if (runType == eRunType.BackWard ? pos.x < -halfWidth - textWidth : pos.x > halfWidth)
			{
				isMessage = messages.Count > 0;
				txtContent.text = isMessage ? messages.Dequeue() : text2Display;
				textWidth = txtContent.text.Length * txtContent.fontSize * 0.5f;
				pos.x = runType == eRunType.BackWard ? halfWidth : -halfWidth - textWidth;
			}
			txtContent.transform.localPosition = pos;
		}
	}
}
