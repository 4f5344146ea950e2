// Stands in for the Unity engine: UnityEngine.LayerMask, a set of layers as bits.
// The project's layer table is not shipped: the built-in layers keep their numbers, and each other name the
// code asks for gets the next free user layer (8 up) on first ask.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		static readonly List<string> sLayers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		public static int NameToLayer(string layerName)
		{
			int layer = sLayers.IndexOf(layerName);
			if (layer >= 0) return layer;
			if (sLayers.Count == 32) return -1;
			sLayers.Add(layerName);
			return sLayers.Count - 1;
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { LayerMask m; m.value = value; return m; }
	}
}
