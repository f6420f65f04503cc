using System.Linq;
using Syrevia;
using Syrevia.ChatPopup;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Leaderboard, settings, feedback and world chat, reached as a player opens them.</summary>
	public class SocialTests : Client
	{
		/// <summary>Logs in as a player past the review gate (games played), so every menu shows.</summary>
		private void LoginAsRegular()
		{
			GameUserData.SetInt("TLMN", 10);
			LoginToGames();
		}

		private static string[] ChatRows(ChatPopupManager chat)
		{
			return chat.listMessagePanel.GetComponentsInChildren<SmsItem>().Select(row => row.message.text).ToArray();
		}

		[Fact]
		public void WorldChatShowsTheColouredHistorySendsAndCloses()
		{
			LoginAsRegular();
			Server.Respond("CHAT_HISTORY", req => Obj("message_list", "[{\"Sender\":\"An\",\"Content\":\"Chào\",\"SenderType\":\"vip\"},{\"Sender\":\"Binh\",\"Content\":\"Hi\",\"SenderType\":\"x\"}]",
				"color", "[{\"type\":\"vip\",\"nameColor\":\"#ff0\",\"textColor\":\"#fff\"}]"));
			HUDCanvas.Show();
			HUDCanvas hud = HUDCanvas.Instance;
			Run();
			int asked = Server.RequestsOf("CHAT_HISTORY").Count;
			hud.open_chat_panel();
			Run();
			ChatPopupManager chat = hud.chatPopup;
			Assert.Equal(asked + 1, Server.RequestsOf("CHAT_HISTORY").Count);
			Assert.Equal(new[] { "<color=#ff0>An:  </color><color=#fff>Chào</color>", "Binh: Hi" }, ChatRows(chat));

			chat.Send_OnClick();
			Assert.Null(Server.LastRequest("CHAT_SEND_MESS"));
			chat.txtMessage.text = "xin chào";
			chat.Send_OnClick();
			Assert.Equal("xin chào", Server.LastRequest("CHAT_SEND_MESS").Params.GetUtfString("message"));
			Assert.Equal("", chat.txtMessage.text);
			Server.Push("CHAT_SEND_MESS", Obj("userName", "Player One", "message", "xin chào", "userType", "vip", "chatColor", "{}"));
			Run();
			Assert.Equal("<color=#ff0>Player One:  </color><color=#fff>xin chào</color>", ChatRows(chat).Last());

			chat.Hide();
			Run();
			Assert.NotNull(Server.LastRequest("CHAT_DEACTIVED"));
			Assert.Equal(Vector3.zero, chat.transform.localScale);
		}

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
