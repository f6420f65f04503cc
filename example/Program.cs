using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// Starts the client as the engine would: loads the Login scene, runs a few seconds of frames,
	/// then prints the log and the scene the client is on.
	/// </summary>
	public static class Program
	{
		public static int Main()
		{
			Scenes.Register();
			SceneManager.LoadScene("Login");
			Host.RunSeconds(3f);
			foreach (string line in Host.Log)
			{
				Console.WriteLine(line);
			}
			Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
			return 0;
		}
	}
}
