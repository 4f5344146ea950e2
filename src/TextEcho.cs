/*
 * Shows a text label that starts at the screen center, drifts upward at 100 pixels per second and
 * destroys its own object after two seconds. Echo is the entry point: it creates a new object,
 * adds this component and sets the text.
 */
using UnityEngine;

public class TextEcho : MonoBehaviour
{

    public string mText;
    private float y;
    private float life;
    private GUIStyle style = new GUIStyle();

    // Use this for initialization
	void Start ()
    {
        // Needs an object named "GUICamera" with a Camera, and places this object relative to it.
        Camera cam = GameObject.Find("GUICamera").GetComponent<Camera>();
        Vector3 cp = cam.transform.position;
        Vector3 pos = cp + new Vector3( 0.0f, 50.0f, 1.0f );
        transform.position = pos;
        life = 0.0f;
        style.normal.textColor = Color.black;
    }
	
	// Update is called once per frame
	void Update () {
        y += ( Time.deltaTime * 100.0f );
        life += Time.deltaTime;
        if( 2.0f < life )
        {
            Object.Destroy( gameObject );
        }
    }

    void OnGUI()
    {
        // The label's left edge stays at the horizontal center while y moves it up. After 1 second
        // y is about 100, so it is drawn 100 pixels above the center.
        GUI.Label( new Rect( Screen.width/2, Screen.height/2 - y, 200, 40), mText, style );
    }

    public static void Echo( string str )
    {
        GameObject obj = new GameObject();
        obj.name = "TextEcho";
        TextEcho  script =  obj.AddComponent( typeof(TextEcho) ) as TextEcho;
        script.mText= str;
    }

}
