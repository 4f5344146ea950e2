/*
 * Base component for camera image effects: it disables itself when the device or shader can't run
 * the effect, and gives subclasses a lazily built material that it destroys on disable.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	
	private Material m_Material;
	
	public ImageEffectBase ()
	{
	}
	protected virtual void Start ()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		
		if (!shader || !shader.isSupported)
			enabled = false;
	}
	
	protected Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material (shader);
				// HideAndDontSave keeps the material out of the hierarchy and scene saves, so
				// OnDisable must destroy it; the next access rebuilds it.
				m_Material.hideFlags = HideFlags.HideAndDontSave;	
			}
			return m_Material;
		}
	}
	
	protected virtual void OnDisable() {
		if(m_Material) {
			DestroyImmediate(m_Material);
		}
	}

}
