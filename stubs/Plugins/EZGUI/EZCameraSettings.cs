// Stands in for the EZ GUI plug-in: EZCameraSettings, a camera that the UI takes input through, and the layers
// its input reaches.
using UnityEngine;

public class EZCameraSettings
{
	public Camera camera;
	public LayerMask mask = -1;
}
