// Stands in for the EZ GUI plug-in: EZScreenPlacement, which places an object on the screen as seen through a camera.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
	public Camera RenderCamera { get; set; }
}
