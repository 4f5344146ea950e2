/*
 * Each frame, keeps the object in name facing the main camera and scaled by its distance to the
 * camera, and draws LogObject.GetMacAddress() as a full-screen label.
 */
using UnityEngine;

public class SandBox : MonoBehaviour
{
    public GameObject name;
   
    
    void Start()
    {
        
    }
    void Update()
    {        
        Vector3 target = name.transform.position;
        Vector3 cam = Camera.main.transform.position;
        
       
        float range = (cam - target).magnitude;
       
        // This is the tangent of the full field of view, not the half-angle; a view of 60 gives
        // about 1.73, so at distance 10 the scale is about 0.17.
        float scr_width = Mathf.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad);

        float scr_size = range * scr_width * 0.01f;
        name.transform.LookAt(cam);
        // LookAt points +Z at the camera; turning 180 about Y makes -Z face it instead.
        name.transform.Rotate(new Vector3(0f, 180f, 0f));

        name.transform.localScale = new Vector3(scr_size, scr_size, scr_size);

    }

    void OnGUI()
    {
        var addr = LogObject.GetMacAddress();
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), addr);
    }
}
