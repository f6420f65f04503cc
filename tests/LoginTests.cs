using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.StandIn;
using Syrevia.Login;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class LoginTests : Client
	{
		private GameLoginController OpenLogin()
		{
			SceneManager.LoadScene("Login");
			Run();
			return Find<GameLoginController>();
		}

		[Fact]
		public void AccountLoginReachesTheGameList()
		{
			Server.LoginHandler = info => new LoginReply { Data = Obj("token", "tk-1", "userID", "42") };
			Server.Respond("GET_USER_INFO", req => Obj("status", true, "mobile", "0900000000"));
			GameLoginController login = OpenLogin();
			login.inputUserName.text = " Player1 ";
			login.inputPassword.text = "secret";
			login.LoginClickEvent();
			Run(1f);
			foreach (var l in Host.Log) System.Console.WriteLine(l);
			Assert.Equal("Syrevia Games", ActiveScene);
		}
	}
}
