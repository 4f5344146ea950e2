// Stands in for the Unity engine: UnityEngine.Application, the running player: platform, folders, level
// loading, URLs and quitting. Its folders are real ones under sRoot (default: UnityPlayer in the temp folder).
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		internal static string sRoot = Path.Combine(Path.GetTempPath(), "UnityPlayer");
		internal static RuntimePlatform sPlatform = RuntimePlatform.WindowsPlayer;
		internal static bool sQuitRequested;

		public static RuntimePlatform platform {
			get { return sPlatform; }
		}

		public static bool isEditor {
			get { return false; }
		}

		public static string dataPath {
			get { return Folder("Data"); }
		}

		public static string persistentDataPath {
			get { return Folder("Persistent"); }
		}

		public static string temporaryCachePath {
			get { return Folder("Cache"); }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(sRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static bool isLoadingLevel {
			get { return SceneManager.isLoading; }
		}

		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name, LoadSceneMode.Single);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// The player stops after the frame in which Quit was asked.
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			sQuitRequested = true;
		}
	}
}
