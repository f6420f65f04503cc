/*
 * Runs the game lobby through its server conversation: choosing a game, listing the room groups,
 * and then listing, sorting, joining, creating and leaving tables. OpenLobby clicks the game tile
 * and answers GET_ROOM_TYPES with three groups, two in Xu and one in Siling. Rooms made with Table
 * carry the totalUser, cash and roomname variables that the lobby rows read. Rows, Tabs and Seats
 * read the lobby's row names, group tabs and seat sprites, and LastJoin reads the most recent
 * USER_JOIN_ROOM request so that each join path can be checked.
 */
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.StandIn;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class LobbyTests : Screens
	{
		/// <summary>
		/// This is the modal text shown when the lobby gives up waiting for its room groups.
		/// </summary>
		private const string Lost = "Không thể kết nối tới server. Bạn vui lòng kiểm tra lại thiết bị.";

		/// <summary>Chooses the game, then answers GET_ROOM_TYPES: groups g1 and g2 play for Xu, g3 for Siling.</summary>
		private void OpenLobby(string zone = "TLMN")
		{
			// The three arrays in the reply below are parallel: entry i of each array describes
			// group i.
			OpenGames(null, zone);
			ClickTile(zone);
			SFSObject groups = Obj("status", true);
			groups.PutUtfStringArray("roomTypeID", new[] { "g1", "g2", "g3" });
			groups.PutUtfStringArray("roomTypeName", new[] { "Sơ cấp", "Cao cấp", "Siling" });
			groups.PutUtfStringArray("roomTypeCurrency", new[] { "Xu", "Xu", "Siling" });
			Server.Push("GET_ROOM_TYPES", groups);
			Run();
		}

		private Room Table(string group, double cash, int players, int maxUsers = 4)
		{
			// Every table has the same name. The rows are named by room id, and that is how tests
			// match them.
			return Server.CreateRoom("t", group, maxUsers, null, new SFSRoomVariable("totalUser", players), new SFSRoomVariable("cash", cash), new SFSRoomVariable("roomname", "Bàn"));
		}

		private static string[] Ids(params Room[] rooms) => rooms.Select(r => r.Id.ToString()).ToArray();

		/// <summary>
		/// Rows lists the names of the row objects in child order, so it shows the order in which
		/// rows are displayed.
		/// </summary>
		private static string[] Rows => Enumerable.Range(0, Lobby.roomListPanel.childCount).Select(i => Lobby.roomListPanel.GetChild(i).name).ToArray();

		private static string[] Tabs => Lobby.groupListPanel.GetComponentsInChildren<GroupEntity>().Select(g => g.groupName.text).ToArray();

		private static string[] Seats(Room room)
		{
			RoomEntity row = Lobby.roomListPanel.Find(room.Id.ToString()).GetComponent<RoomEntity>();
			// Only the image set chosen by idxTableType is read. The first Image found is left
			// out, so the result is one sprite name per seat.
			return row.imgTableType[row.idxTableType].GetComponentsInChildren<Image>().Skip(1).Select(i => i.sprite.name).ToArray();
		}

		/// <summary>
		/// Each join path is checked through the parameters of the last USER_JOIN_ROOM request.
		/// </summary>
		private ISFSObject LastJoin => Server.LastRequest("USER_JOIN_ROOM").Params;

		[Fact]
		public void LobbyListsTheFirstXuGroupFullTablesLastThenByBet()
		{
			// Among the tables that are not full, the dearer one is listed first, and the full
			// table goes last whatever its bet.
			Room cheap = Table("g1", 100, 1), full = Table("g1", 500, 4), dear = Table("g1", 300, 2);
			Table("g2", 1000, 1);
			OpenLobby();
			// Entering the lobby sends exactly one USER_JOIN_ROOM with islobby set, and subscribes
			// to g1, the first Xu group.
			Assert.True(Server.RequestsOf("USER_JOIN_ROOM").Single().Params.GetBool("islobby"));
			Assert.Equal("g1", Server.LastRequest("USER_SUBSCRIBE_GROUP_ID").Params.GetUtfString("userSubscribeGroupId"));
			Assert.Equal(new[] { "SƠ CẤP", "CAO CẤP" }, Tabs);
			Assert.Equal(Ids(dear, cheap, full), Rows);
			// Passing false sorts by ascending bet, and the full table still stays last.
			Lobby.SortRoomCashDes(false);
			Run();
			Assert.Equal(Ids(cheap, dear, full), Rows);
			// The room cap is applied only when the list is refreshed. With a cap of 2, the full
			// table is dropped from the end.
			GameUserData.SetMaxRoom(2);
			Lobby.RefreshClick();
			Run();
			Assert.Equal(Ids(cheap, dear), Rows);
		}

		[Fact]
		public void CurrencySwitchShowsTheSilingGroups()
		{
			Table("g1", 100, 1);
			Room siling = Table("g3", 10, 1);
			OpenLobby();
			// Switching to KMS keeps only the Siling groups and lists that group's tables.
			Lobby.ChangeCurrencyCode("KMS");
			Run();
			Assert.Equal(new[] { "SILING" }, Tabs);
			Assert.Equal(Ids(siling), Rows);
		}

		[Fact]
		public void TablesComeGoAndFillLive()
		{
			Room first = Table("g1", 100, 1);
			OpenLobby();
			// A table created while the lobby is open appears without a refresh. The g2 table does
			// not appear because only g1 is subscribed.
			Room added = Table("g1", 50, 1);
			Table("g2", 200, 1);
			Run();
			Assert.Equal(Ids(added, first), Rows);
			// One of the four seats is taken, so the first sprite marks a player and the other
			// three mark empty seats.
			Assert.Equal(new[] { "banchoi-avlable", "banchoi-emptyslot", "banchoi-emptyslot", "banchoi-emptyslot" }, Seats(first));
			// Updating the room variables redraws the seats live, and removing a room drops its
			// row.
			Server.SetRoomVariables(first, new SFSRoomVariable("totalUser", 4));
			Server.RemoveRoom(added);
			Run();
			Assert.Equal(Ids(first), Rows);
			Assert.All(Seats(first), seat => Assert.Equal("banchoi-full", seat));
		}

		[Fact]
		public void CoUpTablesWithOnlookersShowFull()
		{
			// The room holds three users but has two seats, so for CoUp every seat shows as full.
			Room table = Server.CreateRoom("t", "g1", 2, null, new SFSRoomVariable("totalUser", 3), new SFSRoomVariable("cash", 100.0));
			OpenLobby("CoUp");
			Assert.Equal(new[] { "banchoi-full", "banchoi-full" }, Seats(table));
		}

		[Fact]
		public void ForcedLeaveReasonIsShownOnEnteringTheLobby()
		{
			OpenLobby();
			// A lobby join reply that carries UserForceLeave shows the reason in a modal.
			Server.Push("USER_JOIN_ROOM", Obj("status", true, "islobby", true, "UserForceLeave", 1, "UserForceLeaveReason", "Bạn bị mời khỏi bàn"));
			Run();
			Assert.Equal("Bạn bị mời khỏi bàn", Modal);
		}

		[Fact]
		public void TableIsJoinedByClickOrByNumber()
		{
			Room table = Table("g1", 100, 1);
			OpenLobby();
			// Clicking a row joins that room with the default currency code KMK.
			Lobby.roomListPanel.GetChild(0).GetComponent<Button>().onClick.Invoke();
			Assert.Equal(new object[] { table.Id, "KMK" }, new object[] { LastJoin.GetInt("roomid"), LastJoin.GetUtfString("currencyCode") });
			// The search box takes a bare number only. Text with letters raises a modal, and "12"
			// sends a join for room 12.
			Lobby.ifSearch.text = "bàn 12";
			Lobby.SearchRoom();
			Assert.Equal("Bạn phải nhập số bàn ", Modal);
			Lobby.ifSearch.text = "12";
			Lobby.SearchRoom();
			Assert.Equal(12, LastJoin.GetInt("roomid"));
			// JoinGranted completes the join, and then the TLMN scene loads.
			JoinGranted();
			Assert.Equal("Syrevia TLMN", ActiveScene);
		}

		[Fact]
		public void PasswordTableAsksForThePassword()
		{
			OpenLobby();
			Lobby.PlayGame(5);
			// A reply that needs a password opens the password panel. Its confirm button sends the
			// same room id together with the text that was typed.
			Server.Push("USER_JOIN_ROOM", Obj("status", false, "passwordrequire", true, "roomID", 5));
			Run();
			Assert.True(Lobby.passwordHintPanel.activeSelf);
			Lobby.inputPasswordConfirm.text = "sai";
			Lobby.SendPasswordJoinRoom();
			Assert.Equal(new object[] { 5, "sai" }, new object[] { LastJoin.GetInt("roomid"), LastJoin.GetUtfString("password") });
			// A later failure without passwordrequire shows the server's message.
			Server.Push("USER_JOIN_ROOM", Obj("status", false, "passwordrequire", false, "message", "Sai mật khẩu"));
			Run();
			Assert.Equal("Sai mật khẩu", Modal);
		}

		[Fact]
		public void NotEnoughCashOffersATopUp()
		{
			ReviewFinished();
			OpenLobby();
			Lobby.PlayGame(5);
			// statusCode 1 marks a shortage of cash. Choosing the other modal button opens the
			// top-up screen titled for Xu.
			Server.Push("USER_JOIN_ROOM", Obj("status", false, "statusCode", 1, "message", "Bạn không đủ Xu"));
			Run();
			Assert.Equal("Bạn không đủ Xu", Modal);
			ClickModal(false);
			Assert.Equal("NẠP XU", Find<King7NapTien>().txtTitle.text);
		}

		[Fact]
		public void RandomPlayWithoutAFreeTableSaysSo()
		{
			OpenLobby();
			// Random play sends the current group's id as randomGroupName. A failed random join
			// shows the server's message.
			Lobby.PlayRandom();
			Assert.Equal(new object[] { true, "g1" }, new object[] { LastJoin.GetBool("isplayrandom"), LastJoin.GetUtfString("randomGroupName") });
			Server.Push("USER_JOIN_ROOM", Obj("status", false, "isplayrandom", true, "message", "Không còn bàn trống"));
			Run();
			Assert.Equal("Không còn bàn trống", Modal);
		}

		[Fact]
		public void CreatedTableIsJoined()
		{
			OpenLobby();
			// Opening the create panel first asks the server to prepare one for the current group.
			Lobby.ShowCreateRoom();
			Assert.Equal("g1", Server.LastRequest("CREATE_TABLE_PREPARE").Params.GetUtfString("groupid"));
			// The reply fills the panel: the suggested name, the first extension's label and the
			// maximum of 4 players.
			SFSObject prepare = Obj("status", true, "roomName", "Bàn của Player One", "roomMaxUser", 4);
			prepare.PutUtfStringArray("roomParaExtName", new[] { "Chặt heo", "Đếm lá" });
			prepare.PutUtfStringArray("roomParaExtKey", new[] { "chat", "dem" });
			prepare.PutDoubleArray("roomMoneyCash", new[] { 100.0, 500.0 });
			Server.Push("CREATE_TABLE_PREPARE", prepare);
			Run();
			Assert.True(Lobby.createTablePanel.activeSelf);
			Assert.Equal(new[] { "Bàn của Player One", "Chặt heo", "4" }, new[] { Lobby.inputTableName.text, Lobby.tl11Text.text, Lobby.txtCreateTablePersonVal.text });
			// The money slider indexes roomMoneyCash, so 1 selects 500. The person slider value 3
			// becomes maxuser 3.
			Lobby.sliderCreateTableMoney.value = 1;
			Lobby.sliderCreateTablePerson.value = 3;
			Lobby.CreateRoomClick();
			ISFSObject create = Server.LastRequest("CREATE_TABLE").Params;
			Assert.Equal(new object[] { 500.0, 3, "chat" }, new object[] { create.GetDouble("roomcash"), create.GetInt("maxuser"), create.GetUtfStringArray("extkey")[0] });
			// A successful CREATE_TABLE is followed by a join request for the new room id.
			Server.Push("CREATE_TABLE", Obj("status", true, "roomID", 9, "password", ""));
			Run();
			Assert.Equal(9, LastJoin.GetInt("roomid"));
		}

		[Fact]
		public void BackToTheGameListRetriesAfterAFailedConnection()
		{
			OpenLobby();
			// With no hosts, the connection fails. The modal appears, the back button is enabled
			// again and no waiting overlay remains.
			Server.Hosts.Clear();
			Lobby.BackGameList();
			Run();
			Assert.Equal("Server quá tại mời bạn thử lại sau ít giây", Modal);
			Assert.True(Lobby.btnBack.interactable);
			Assert.Null(GameObject.Find("Waiting"));
			// Once a host is available, the same call logs into the Syrevia zone and loads the
			// game list.
			Server.Hosts.Add("localhost");
			Lobby.BackGameList();
			Run(1f);
			Assert.Equal("Syrevia", Server.Current.Zone);
			Assert.Equal("Syrevia Games", ActiveScene);
		}

		[Fact]
		public void InvitationToAnotherGameLogsIntoItAndJoinsTheTable()
		{
			ReviewFinished();
			OpenLobby();
			// Accepting the invitation logs into the zone it names, joins the room it names, and
			// stores the game name as the entered game.
			Server.SendInvitation(Server.Current, Obj("msg", "Player Two mời bạn chơi", "zone_name", "Chan", "gameName", "Chắn", "roomID", 3, "password", ""));
			Run();
			ClickModal();
			Run(1f);
			Assert.Equal(new object[] { "Chan", 3 }, new object[] { Server.LastRequest("USER_JOIN_ROOM").Session.Zone, LastJoin.GetInt("roomid") });
			Assert.Equal("Chắn", GameUserData.getEnterGame());
			JoinGranted();
			Assert.Equal("Syrevia Chan", ActiveScene);
		}

		[Fact]
		public void InvitationToAnUnknownHostIsIgnored()
		{
			ReviewFinished();
			OpenLobby();
			// When the invitation names the host ::1, no modal appears.
			Server.SendInvitation(Server.Current, Obj("msg", "Player Two mời bạn chơi", "zone_name", "Chan", "gameName", "Chắn", "roomID", 3, "password", "", "host", "::1"));
			Run();
			Assert.Null(Modal);
		}

		[Fact]
		public void WithoutRoomGroupsTheLobbyRetriesThenGoesBackToLogin()
		{
			OpenGames(null, "TLMN");
			ClickTile("TLMN");
			// Without a GET_ROOM_TYPES reply, no modal has appeared after 21 s. One appears by the
			// 41 s mark.
			Run(21f);
			Assert.Null(Modal);
			Run(20f);
			Assert.Equal(Lost, Modal);
			// The scene count is recorded before the click, so Loaded[loaded] is the first scene
			// loaded afterwards.
			int loaded = Loaded.Count;
			ClickModal();
			Assert.Equal("Login", Loaded[loaded]);
		}

		[Fact]
		public void LobbyButtonsOpenMailSettingsAndHelp()
		{
			ReviewFinished();
			OpenLobby();
			Assert.False(Find<King7NapTien>().PanelHolder.activeSelf);
			// Two unread counts arrive in a row, and the mailbox shows the later one.
			Server.Push("GET_COUNT_EMAIL_UNREAD", Obj("status", true, "countEmailUnread", 2));
			Server.Push("GET_COUNT_EMAIL_UNREAD", Obj("status", true, "countEmailUnread", 0));
			Run();
			Lobby.btnEmail_Click();
			Assert.True(Find<King7HopThu>().PanelHolder.activeSelf);
			Assert.Equal("0", Find<King7HopThu>().txtEmailUnread.text);
			Lobby.SettingClick();
			Assert.True(Find<SettingDialog>().settingDialogObject.activeSelf);
			Lobby.btnHuongDan_Click();
			Assert.Equal("http://cardgame.example/huongdan/tlmn", Host.OpenedUrls.Last());
		}
	}
}
