using UnityEngine;
using System;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X;
using UnityEngine.SceneManagement;
using KW.UI.Prefaps;
using Syrevia;

namespace Scripts.Network
{
	/// <summary>
	/// Manages the connection with SmartFoxServer 2X and dispatches events.
	/// 
	/// This class is basically a singleton wrapper for the main SmartFox class.
	/// Use it to retrieve the connection instance and to send extension requests.
	/// </summary>
	public class ConnectionManager : MonoBehaviour
	{
		static private ConnectionManager mInstance;
		static private SmartFox sfs;

		public static SmartFox Connection
		{
			get
			{
				// The ConnectionManager.SmartFox instance is initialized when we try to retrieve it
				// from outside, if not done earlier
				if (mInstance == null)
				{
					// The first access from anywhere creates the persistent host object, so
					// callers never need one placed in a scene.
					mInstance = new GameObject("ConnectionManager").AddComponent(typeof(ConnectionManager)) as ConnectionManager;
				}
				// Runs on every read, so each access re-attaches the response handler. Removing it
				// first keeps repeated reads from stacking duplicate handlers.
				AddListenerHandleGlobalMessage();
				return sfs;
			}

			set
			{
				
				if (mInstance == null)
				{
					mInstance = new GameObject("ConnectionManager").AddComponent(typeof(ConnectionManager)) as ConnectionManager;
				}
				// Assigning null clears the connection without touching listeners on the old
				// instance.
				sfs = value;
				if (sfs != null)
				{
					AddListenerHandleGlobalMessage();
				}
			}
		}

		/// <summary>
		/// Check if we actually have an active SFS2X instance.
		/// It can be usefull to check if we already have a connection when instantiating a new login window.
		/// </summary>
		public static bool IsInitialized
		{
			get { return sfs != null; }
		}

		public static void SendRequest(String cmd, ISFSObject parameters, string roomName)
		{
			// Writes the room name into the caller's object, so the passed parameters are changed
			// in place.
			parameters.PutUtfString("room", roomName);
			sfs.Send(new ExtensionRequest(cmd, parameters));
		}
		public static void SendRequest(String cmd, ISFSObject parameters)
		{
			// With no connection, the request is dropped and the player is sent back to the Login
			// scene unless already there.
			if (sfs == null)
			{
				if (!SceneManager.GetActiveScene().name.Equals("Login"))
				{
					Syrevia.AutoFade.LoadLevel("Login");
				}
				return;
			}
			sfs.Send(new ExtensionRequest(cmd, parameters));
		}
		public static void SendRequest(String cmd)
		{
			// Unlike the overload above, this assumes a connection exists and throws if none was
			// set.
			sfs.Send(new ExtensionRequest(cmd, new SFSObject()));
		}

		/// <summary>
		/// Lifecycle methods.
		/// We use FixedUpdate instead of Update because the SmartFox.ProcessEvents method must be called upon a deterministic clock.
		/// DontDestroyOnLoad is invoked to make this object persistent between scenes.
		/// </summary>
		private void Awake()
		{
			// Keeps the connection host, and the coroutines it runs, alive across scene loads.
			DontDestroyOnLoad(this);
		}

		/// <summary>
		/// Process SFS2X events at each physical frame when using Unity3D engine
		/// </summary>
		private void FixedUpdate()
		{
			if (sfs != null)
				sfs.ProcessEvents();
		}

		/// <summary>
		/// Clean shut down when main game's window is closed
		/// </summary>
		public void OnApplicationQuit()
		{
			if (sfs != null)
			{
				if (sfs.IsConnected)
				{
					sfs.Disconnect();
				}
				// Clearing the reference stops event processing and makes IsInitialized report
				// false.
				sfs = null;
			}
		}

		public void Disconnect()
		{
			OnApplicationQuit();
		}
		public static void AddListenerHandleGlobalMessage()
		{
			if (sfs != null)
			{
				// Remove then add gives at most one registration of this handler per connection.
				sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
				sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
			}
		}

		static Coroutine coroutineUpdateCash;
		static double lastUpdateTotalCash = 0;
		static GameObject goLastUpdateCash;
		static double lastChangeCash;
		private static void OnResponse(BaseEvent evt)
		{
			var cmd = evt.Params["cmd"] as String;
			switch (cmd)
			{
				case "GLOBAL_MESSAGE":
					{
						var parameter = evt.Params["params"] as SFSObject;
						if (parameter.ContainsKey("globalMsgType") )
						{
							var msg = parameter.GetUtfString("message");
							if (!string.IsNullOrEmpty(msg))
							{
								Debug.Log("global message: " + msg);
                                // A message and a cash update can arrive in the same notice; the
                                // text is shown before the balance is handled.
                                mInstance.StartCoroutine(KW.UI.Prefaps.NotificationShowInstance.Instance.ShowNoti(string.Empty, msg));
							}

							var msgType = parameter.GetUtfString("globalMsgType");
							if (msgType.Equals("updateCash"))
							{
								double changeCash = parameter.GetDouble("userCashAffect");
								// Stays -1, so the final overwrite in UpdateCurrencyTextBox never
								// runs and the animated value stands.
								double totalCash = -1;

								string tag = "TextUserCash";
								if (parameter.ContainsKey("TAG"))
								{
									tag = parameter.GetUtfString("TAG");
								}
								float delayTime = 0;
								if (parameter.ContainsKey("delay"))
								{
									delayTime = parameter.GetFloat("delay");
								}

								GameObject goUserCash = GameObject.FindGameObjectWithTag(tag);
								if (goUserCash != null)
								{
									// lastUpdateTotalCash is reset to 0 when an animation ends, so
									// a nonzero value means one may still be running; it is
									// stopped and its own label set before the next one starts.
									if (coroutineUpdateCash != null && lastUpdateTotalCash != 0)
									{
										mInstance.StopCoroutine(coroutineUpdateCash);
										if (lastUpdateTotalCash > 0)
										{
											var txtUserCash = goLastUpdateCash.GetComponent<UnityEngine.UI.Text>();
											txtUserCash.text = Syrevia.Commons.GetFriendlyNumber(lastUpdateTotalCash);
										}
										else if (lastUpdateTotalCash == -1)
										{
											// Stopped in its delay, before reading its label: its change is made at once.
											var txtUserCash = goLastUpdateCash.GetComponent<UnityEngine.UI.Text>();
											double oldCash;
											double.TryParse(txtUserCash.text, out oldCash);
											txtUserCash.text = Syrevia.Commons.GetFriendlyNumber(oldCash + lastChangeCash);
										}
									}
									lastUpdateTotalCash = totalCash;
									goLastUpdateCash = goUserCash;
									lastChangeCash = changeCash;
									coroutineUpdateCash = mInstance.StartCoroutine(UpdateCurrencyTextBox(goUserCash, changeCash, totalCash, delayTime));
								}
							}
						}
						break;
					}
			}
		}

		public static System.Collections.IEnumerator UpdateCurrencyTextBox(GameObject goUserCash, double changeCash, double totalCash, float delayTime)
		{
			if (delayTime > 0)
				yield return new WaitForSeconds(delayTime);

			var txtUserCash = goUserCash.GetComponent<UnityEngine.UI.Text>();
			double oldCash = 0;
			// Reads the current label as the start value, grouped digits included ("5,000" reads as
			// 5000); text that does not parse counts as 0. Example: label "500" and change 200
			// animate from 500 to 700 over one second.
			if (!double.TryParse(txtUserCash.text, out oldCash))
				oldCash = 0;
			double newCash = oldCash + changeCash;
			// The target settles the label if the next update stops this animation.
			lastUpdateTotalCash = newCash;

			yield return Commons.CurrencyChange(txtUserCash, oldCash, newCash, 1f, true);
			if (totalCash != -1)
			{
				txtUserCash.text = Syrevia.Commons.GetFriendlyNumber(totalCash);
			}
			// Marks that no animation is in progress for the check in OnResponse.
			lastUpdateTotalCash = 0;
		}
	}
}
