// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass, AndroidJavaObject), playing the Android device the
// client runs on: the player's current activity, its "phone" system service and the SIM carrier's name that service
// gives (Host.Carrier). Only what the scripts call is here; any other class, field or method is not found.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			switch (className + "." + methodName)
			{
				case "android.app.Activity.getSystemService" when "phone".Equals(args[0]):
					return (T)(object)new AndroidJavaObject("android.telephony.TelephonyManager");
				case "android.telephony.TelephonyManager.getNetworkOperatorName":
					return (T)(object)Host.Carrier;
				default:
					throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
			}
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className + "." + fieldName == "com.unity3d.player.UnityPlayer.currentActivity")
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
