// Stands in for the Unity engine: UnityEngine.SystemInfo, facts about the device: this machine's.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// A stable id of this machine; the player or a test may set another to act as another device.
		internal static string sDeviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();

		public static string deviceUniqueIdentifier {
			get { return sDeviceId; }
		}

		public static string deviceModel {
			get { return Environment.MachineName; }
		}

		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription; }
		}

		public static bool supportsGyroscope {
			get { return false; }
		}

		public static bool supportsImageEffects {
			get { return true; }
		}
	}
}
