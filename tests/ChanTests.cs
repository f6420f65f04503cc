using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.StandIn;
using Syrevia;
using Syrevia.Chan;
using Syrevia.Login;
using Syrevia.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ChanTests : Client
	{
		private Room room;

		private static GameManager Table => Find<GameManager>();

		private static ButtonManager Buttons => Find<ButtonManager>();

		/// <summary>
		/// Logs in as player1 whose account names a Chắn table to rejoin: the client logs into the
		/// Chắn zone, joins the room and loads the table scene through the scene table.
		/// </summary>
		private void EnterTable()
		{
			room = Server.CreateRoom("Chan 3", "Chan", true, 4, null, new SFSRoomVariable("currencyCode", "KMK"));
			Server.LoginHandler = info => new LoginReply
			{
				Data = Obj("token", "tk-1", "userID", "42", "zone_name", Config.SFS_ZONE_CHAN, "room_id", room.Id),
				Variables = PlayerVariables()
			};
			Server.Respond("GET_USER_INFO", req => Obj("status", true));
			Server.Respond("USER_JOIN_ROOM", (p, call) =>
			{
				if (p.GetBool("islobby"))
				{
					return Obj("status", true, "islobby", true);
				}
				Server.JoinRoom(call.Session, room);
				return Obj("status", true);
			});
			SceneManager.LoadScene("Login");
			Run();
			GameLoginController login = Find<GameLoginController>();
			login.inputUserName.text = "player1";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1.5f);
		}

		private void Push(string cmd, SFSObject pars, bool status = true)
		{
			pars.PutBool("status", status);
			Server.Push(cmd, pars);
			Run(0.1f);
		}

		private static SFSObject Seat(int index, string name, bool ready = false, params object[] more)
		{
			object[] usual =
			{
				"playerIndex", index, "userID", "id" + index, "userName", name, "displayName", name.ToUpper(), "userCash", 1000.0, "userAvatar", "1",
				"sex", 0, "vipID", 0, "star", 0.0, "isReady", ready, "playerGopGa", 0.0
			};
			return Obj(usual.Concat(more).ToArray());
		}

		private static SFSArray Seats(params SFSObject[] seats)
		{
			SFSArray a = new SFSArray();
			foreach (SFSObject seat in seats)
			{
				a.AddSFSObject(seat);
			}
			return a;
		}

		/// <summary>A GAME_STATE snapshot; more keys are added to (or replace) the usual ones.</summary>
		private void Snapshot(GameState state, SFSArray seats, params object[] more)
		{
			object[] usual =
			{
				"gameCash", 500.0, "huongDan", false, "coGa", false, "u417", false, "gopGa", 0.0, "timeWaiting", 20, "gameState", (int)state,
				"quickChatList", new[] { "Hi", "Nhanh lên" }, "listCuocId", new[] { 1, 2 }, "listCuocTitle", new[] { "Thông", "Chì" },
				"listCuocMaxCount", new[] { 1, 1 }, "listCuocOrder", new[] { 2, 1 }, "listPlayer", seats
			};
			Dictionary<string, object> pairs = new Dictionary<string, object>();
			for (int i = 0; i < usual.Length; i += 2)
			{
				pairs[(string)usual[i]] = usual[i + 1];
			}
			for (int i = 0; i < more.Length; i += 2)
			{
				pairs[(string)more[i]] = more[i + 1];
			}
			Push("GAME_STATE", Obj(pairs.SelectMany(p => new[] { p.Key, p.Value }).ToArray()));
			Run(1.5f);
		}

		[Fact]
		public void EnteringBuildsTheTableFromTheSnapshot()
		{
			EnterTable();
			Assert.Equal("Syrevia Chan", ActiveScene);
			Assert.NotNull(Server.LastRequest("PLAYER_ENTER_ROOM"));
			Snapshot(GameState.WAITING, Seats(Seat(0, "player1"), Seat(1, "bob")), "coGa", true, "u417", true);
			Assert.Equal("Bàn: " + room.Id + " [nuôi gà, ù 4-17 ]", Table._txtTableInf.text);
			Assert.Equal("bob", Table.ListPlayers[2].UserName);
			Assert.True(Table._btnReady.activeSelf);
		}
	}
}
