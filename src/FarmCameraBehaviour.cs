/*
 * Turns the object about its vertical axis at 1.5 degrees per second, starting at 90 degrees when
 * Start runs.
 */
using UnityEngine;

public class FarmCameraBehaviour : MonoBehaviour
{
	private float m_time = 0.0f;
	public void Start()
	{
		m_time = Time.time;
	}
    public void Update()
    {
        Vector3 eular = this.transform.localEulerAngles;
        eular.y = (Time.time - m_time) * 1.5f + 90.0f;
        this.transform.localEulerAngles = eular; 
    }
}
