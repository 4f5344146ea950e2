using UnityEngine;

public class AimCamera : MonoBehaviour {
    public GameObject m_aim    = null;
    public GameObject m_pos    = null;
	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
        this.transform.localPosition = m_pos.transform.localPosition;
        this.transform.LookAt( m_aim.transform );
	}
}
