using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Leaderboard, settings, feedback and world chat, reached as a player opens them.</summary>
	public class SocialTests : Client
	{
		// No screen fills these rows in the scripts; a top-winner row shows the stake and the win, a jackpot win on two lines.
		[Theory]
		[InlineData(true, 22, "2,500,000\n Nổ Hũ")]
		[InlineData(false, 25, "2,500,000")]
		public void TopUserRowShowsTheWinAndMarksAJackpot(bool jackpot, int fontSize, string win)
		{
			ItemTopUser row = Host.AddSceneComponent<ItemTopUser>(Host.CreateSceneObject("ItemTopUser"));
			row.SetItemTopUser("12:30", "An", "10000", "2500000", jackpot);
			Assert.Equal(("12:30", "An", "10,000", win, fontSize), (row.txtTime.text, row.txtUser.text, row.txtDat.text, row.txtThang.text, row.txtThang.fontSize));
		}
	}
}
