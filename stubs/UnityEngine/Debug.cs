// Stands in for the Unity engine: UnityEngine.Debug, log lines to the console.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		// Where the log goes; the player may point it elsewhere, null drops it.
		internal static TextWriter sOut = Console.Out;
		internal static TextWriter sErr = Console.Error;

		public static void Log(object message)
		{
			Write(sOut, message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(sOut, string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write(sErr, "Warning: " + message);
		}

		public static void LogError(object message)
		{
			Write(sErr, "Error: " + message);
		}

		internal static void LogException(Exception e)
		{
			Write(sErr, "Exception: " + e);
		}

		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		static void Write(TextWriter w, object message)
		{
			if (w != null) {
				w.WriteLine(message != null ? message.ToString() : "Null");
			}
		}
	}
}
