using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Facebook.Unity;
using Scripts.Network;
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
}
