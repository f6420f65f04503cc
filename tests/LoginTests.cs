using Syrevia.Login;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class LoginTests : Client
	{
		[Fact]
		public void AccountLoginReachesTheGameList()
		{
			LoginToGames(" Player1 ");
			Assert.Equal("Syrevia Games", ActiveScene);
		}
	}
}
