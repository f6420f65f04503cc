// Stand-in for Unity's platform services (UnityEngine): Time, Debug, PlayerPrefs, Application, Screen, SystemInfo,
// Handheld, Input, ScreenCapture, the clipboard (GUIUtility, TextEditor) and the serialization attribute. All plain values, set by Host.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android,
		LinuxPlayer
	}

	public enum DeviceType
	{
		Desktop
	}

	public enum TouchScreenKeyboardType
	{
		NumberPad
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public static class Time
	{
		public static float time => (float)Host.now;
		public static float deltaTime => Host.delta;
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		/// <summary>
		/// Entries go to Host.Log, not to Unity's console.
		/// </summary>
		static void Write(string entry)
		{
			lock (Host.Log)
			{
				Host.Log.Add(entry);
			}
		}

		static string Text(object message)
		{
			return message?.ToString() ?? "";
		}

		public static void Log(object message)
		{
			Write(Text(message));
		}

		public static void LogError(object message)
		{
			Write("Error: " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Write("Exception: " + exception);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary and Save does nothing, so unlike Unity's PlayerPrefs
		/// nothing is kept between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			lock (values)
			{
				return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			lock (values)
			{
				values[key] = value;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");

		public static bool HasKey(string key)
		{
			lock (values)
			{
				return values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (values)
			{
				values.Remove(key);
			}
		}

		public static void DeleteAll()
		{
			lock (values)
			{
				values.Clear();
			}
		}

		public static void Save()
		{
		}
	}

	public static class Application
	{
		/// <summary>
		/// The platform is fixed here, while Unity reports the one the player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool runInBackground { get; set; }

		/// <summary>
		/// The URL is only recorded in Host.OpenedUrls, not opened as Unity does.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		internal static void Reset()
		{
			runInBackground = false;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = int.MaxValue;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Host.Vibrations++;
		}
	}

	// Nothing is drawn, so a capture only records the file name (Host.Screenshots).
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename)
		{
			Host.Screenshots.Add(filename);
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition => Host.MousePosition;

		// Only the left button (0) is held, through Host.MouseButton.
		public static bool GetMouseButton(int button) => button == 0 && Host.MouseButton;
		public static bool GetMouseButtonDown(int button) => button == 0 && Host.MouseButton && !Host.mouseButtonBefore;
		public static bool GetMouseButtonUp(int button) => button == 0 && !Host.MouseButton && Host.mouseButtonBefore;
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public class GUIContent
	{
		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }
	}

	public class TextEditor
	{
		public GUIContent content { get; set; } = new GUIContent("");

		/// <summary>
		/// Selection is not modelled: SelectAll does nothing and Copy takes all of content.text,
		/// while Unity copies only the selected text.
		/// </summary>
		public void SelectAll()
		{
		}

		public void Copy()
		{
			GUIUtility.systemCopyBuffer = content.text ?? "";
		}
	}
}
