using System;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// One SMS top-up offer: its price, the coins it gives and the codes the message carries per network.
	/// </summary>
	[Serializable]
	public class SmsItem
	{
		public int index;
		public double menhGia;
		public double quydoi;
		public string donViGame;
		public string donViTien;
		public string codeVT;
		public string codeVI;
		public string codeMO;
		// When set, the whole message is this text and the user id, whatever the network.
		public string aipayMO;
		public Button.ButtonClickedEvent smsClick;
	}
}
