// Stand-in for Unity's Input, Screen, Application, Debug and JsonUtility. Input and Screen hold what the host
// sets in place of the mouse, keyboard and monitor; Debug writes to the console.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Dictionary<string, int> keyFrames = new Dictionary<string, int>();

		public static Vector3 mousePosition { get; set; }
		/// <summary>Held mouse buttons, set by the host: 0 left, 1 right, 2 middle.</summary>
		public static bool[] mouseButtons = new bool[3];

		public static bool GetMouseButton(int button) => mouseButtons[button];

		/// <summary>True in the frame after the host pressed the key, and only then.</summary>
		public static bool GetKeyDown(string name) => keyFrames.TryGetValue(name, out int frame) && frame == Time.frameCount;

		/// <summary>Called by the host: the key goes down in the next frame.</summary>
		public static void PressKey(string name) => keyFrames[name] = Time.frameCount + 1;

		internal static void Reset()
		{
			keyFrames.Clear();
			mousePosition = Vector3.zero;
			mouseButtons = new bool[3];
		}
	}

	public struct Resolution
	{
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static Resolution currentResolution = new Resolution { refreshRate = 60 };
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>The working directory, in place of the user's application data folder.</summary>
		public static string persistentDataPath => Directory.GetCurrentDirectory();
	}

	public static class Debug
	{
		public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
	}

	/// <summary>Public fields to and from JSON, as Unity's JsonUtility does.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}
}
