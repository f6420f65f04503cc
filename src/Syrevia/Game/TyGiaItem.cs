using System;
using UnityEngine.UI;

namespace Syrevia.Game
{
	/// <summary>
	/// One scratch-card top-up rate: the card's network, its face value and the coins it gives.
	/// </summary>
	[Serializable]
	public class TyGiaItem
	{
		public string loaiThe;
		public double tyGia;
		public double menhGia;
		public string donViTien;
		public Button.ButtonClickedEvent btnClick;
	}
}
