using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Facebook.Unity;
using Scripts.Network;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.StandIn;
using Syrevia;
using Syrevia.Login;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts each test on a fresh client: engine, game server, sign-in and saved settings reset,
	/// scenes built from the start's own table.
	/// </summary>
	public abstract class Client : IDisposable
	{
		protected readonly GameServer Server;

		protected Client()
		{
			Host.Quit();
			Host.Reset();
			PlayerPrefs.DeleteAll();
			FB.TestAccount.Reset();
			Server = GameServer.Reset();
			Scenes.Register();
		}

		/// <summary>A script exception during the test fails it, even where the engine logged it and went on.</summary>
		public void Dispose()
		{
			string exception = Host.Log.Find(line => line.StartsWith("Exception:"));
			Host.Quit();
			Host.Reset();
			Assert.Null(exception);
		}

		protected static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		protected static string ActiveScene
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		/// <summary>The text the scene's message box shows, or null when it is closed.</summary>
		protected static string Modal
		{
			get
			{
				ModalPanel panel = Find<ModalPanel>();
				return panel != null && panel.modalPanelObject.activeSelf ? panel.question.text : null;
			}
		}

		protected static void Run(float seconds = 0.5f)
		{
			Host.RunSeconds(seconds);
		}

		/// <summary>The user variables the real server sets on the player at login (the game list reads them).</summary>
		protected static List<UserVariable> PlayerVariables()
		{
			return new List<UserVariable>
			{
				new SFSUserVariable("UserID", "42"), new SFSUserVariable("DisplayName", "Player One"),
				new SFSUserVariable("UserCash", 5000.0), new SFSUserVariable("UserCash_S", 100.0),
				new SFSUserVariable("UserAvatar", "1"), new SFSUserVariable("UserVipName", "VIP 1"), new SFSUserVariable("Star", 2.5)
			};
		}

		/// <summary>
		/// Logs in from the Login scene as a player would, with the account the server stand-in
		/// accepts (user variables as the real server sets them), and runs until the game list loads.
		/// Extra login data (key, value pairs) is added to the server's reply.
		/// </summary>
		protected void LoginToGames(string user = "player1", params object[] loginData)
		{
			Server.LoginHandler = info => new LoginReply
			{
				Data = Obj(new object[] { "token", "tk-1", "userID", "42" }.Concat(loginData).ToArray()),
				Variables = PlayerVariables()
			};
			Server.Respond("GET_USER_INFO", req => Obj("status", true, "mobile", "0900000000"));
			SceneManager.LoadScene("Login");
			Run();
			GameLoginController login = Find<GameLoginController>();
			login.inputUserName.text = user;
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1f);
		}

		protected static SFSObject Obj(params object[] pairs)
		{
			SFSObject o = new SFSObject();
			for (int i = 0; i < pairs.Length; i += 2)
			{
				string key = (string)pairs[i];
				switch (pairs[i + 1])
				{
					case string s: o.PutUtfString(key, s); break;
					case bool b: o.PutBool(key, b); break;
					case int n: o.PutInt(key, n); break;
					case double d: o.PutDouble(key, d); break;
					case float f: o.PutFloat(key, f); break;
					case int[] ns: o.PutIntArray(key, ns); break;
					case string[] ss: o.PutUtfStringArray(key, ss); break;
					case ISFSArray a: o.PutSFSArray(key, a); break;
					case ISFSObject c: o.PutSFSObject(key, c); break;
					default: throw new ArgumentException(key);
				}
			}
			return o;
		}
	}

	/// <summary>A game table, entered as the player rejoins it from the Login scene; the test pushes the server's replies.</summary>
	public abstract class TableClient : Client
	{
		protected Room room;

		/// <summary>
		/// Logs in as player1 whose account names a table of the zone to rejoin: the client logs into the zone, asks to
		/// join the room (for maxUsers, in KMK, with the room variables given) and loads the table scene. The account
		/// has the user variables the real server sets and, where given, the Owner one (the TLMN and Sâm tables read it).
		/// </summary>
		protected void EnterTable(string zone, int maxUsers, bool? owner = null, params RoomVariable[] variables)
		{
			room = Server.CreateRoom(zone + " 3", zone, maxUsers, null, variables.Prepend(new SFSRoomVariable("currencyCode", "KMK")).ToArray());
			Server.LoginHandler = info => new LoginReply
			{
				Data = Obj("token", "tk-1", "userID", "42", "zone_name", zone, "room_id", room.Id),
				Variables = owner == null ? PlayerVariables() : PlayerVariables().Append(new SFSUserVariable("Owner", owner.Value)).ToList()
			};
			Server.Respond("GET_USER_INFO", req => Obj("status", true));
			Server.Respond("USER_JOIN_ROOM", (p, call) =>
			{
				// The lobby's own join (on leaving the table) seats no one at a table.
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

		/// <summary>A push from the server, with its status, and a moment for the table to take it.</summary>
		protected void Push(string cmd, SFSObject pars, bool status = true)
		{
			pars.PutBool("status", status);
			Server.Push(cmd, pars);
			Run(0.1f);
		}

		/// <summary>A drag of the left mouse button, a frame at each end.</summary>
		protected static void Drag(Vector3 from, Vector3 to)
		{
			Host.MousePosition = from;
			Host.MouseButton = true;
			Run(0.02f);
			Host.MousePosition = to;
			Run(0.02f);
			Host.MouseButton = false;
			Run(0.02f);
		}

		/// <summary>An array of objects and card lists (int arrays).</summary>
		protected static SFSArray Array(params object[] items)
		{
			SFSArray a = new SFSArray();
			foreach (object item in items)
			{
				if (item is int[] cards)
				{
					a.AddIntArray(cards);
				}
				else
				{
					a.AddSFSObject((ISFSObject)item);
				}
			}
			return a;
		}
	}

	/// <summary>A TLMN or Sâm table: the server numbers the seats from 1 and sends the snapshot, plays and passes alike.</summary>
	public abstract class SheddingTableClient : TableClient
	{
		/// <summary>A GAME_STATE snapshot; more keys are added to (or replace) the usual ones.</summary>
		protected void Snapshot(Enum state, int me, int totalPlayer, SFSArray seats, params object[] more)
		{
			object[] usual =
			{
				"gameCash", 500.0, "timeWaiting", 20, "gameState", Convert.ToInt32(state), "quickChatList", new[] { "Hi", "Nhanh lên" },
				"smsNumber", "8x79", "smsContent", "NAP", "noPlayer", me, "totalPlayer", totalPlayer, "totalWaiter", 0, "playerInGame", seats
			};
			Push("GAME_STATE", Obj(usual.Concat(more).ToArray()));
		}

		protected void Played(int noPlayer, int next, params int[] cards)
		{
			Push("PLAYER_DANH_BAI", Obj("noPlayer", noPlayer, "cardThrow", cards, "curNoPlayer", next, "timeRemain", 30f));
		}

		protected void Passed(int noPlayer, int next)
		{
			Push("PLAYER_BO_LUOT", Obj("noPlayer", noPlayer, "curNoPlayer", next, "timeRemain", 30f));
		}
	}
}
