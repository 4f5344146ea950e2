// Stands in for the Unity engine: UnityEngine.Shader, a shader known by name; it draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> sIds = new Dictionary<string, int>();

		// Nothing is drawn, so every shader runs here.
		public bool isSupported {
			get { return true; }
		}

		// Each property name gets one number for the whole run.
		public static int PropertyToID(string name)
		{
			int id;
			if (!sIds.TryGetValue(name, out id)) {
				id = sIds.Count;
				sIds.Add(name, id);
			}
			return id;
		}
	}
}
