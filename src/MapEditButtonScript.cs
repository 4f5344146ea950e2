/*
 * Polls for a right mouse press each frame and, while a main camera exists, opens and closes an
 * empty full-screen GUI group; neither step changes any state.
 */
using UnityEngine;

public class MapEditButtonScript : MonoBehaviour
{
  public Texture2D bgImage;
  public GUIStyle st;
	// Use this for initialization
  void Awake()
  {
  }

	void Start ()
  {
	}
	
	// Update is called once per frame
	void Update ()
  {
    construction();
	}
  
  void OnGUI()
  {
    if (Camera.main != null)
    {
      constructionMenu();
    }
  }

  void constructionMenu()
  {
    GUI.BeginGroup(new Rect(0, 0, Screen.width, Screen.height));
    GUI.EndGroup();
  }

  void construction()
  {
    bool click = Input.GetMouseButtonDown(1);
    if (click)
    {
    }
  }
}
