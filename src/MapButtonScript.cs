/*
 * Draws a titled button over a background box at viewport point v and exposes a click through
 * isClick for one frame.
 */
using UnityEngine;

public class MapButtonScript : MonoBehaviour
{
  public Texture2D bgImage;
  public GUIStyle st;

  public string mTitle;
  public Vector3 v = new Vector3(0.01f, 0.19f, 0.0f);

  public GameObject mExecPrefab;

  private bool mIsClick = false;

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  void LateUpdate()
  {
    // OnGUI runs after LateUpdate, so a click set there stays readable through the next frame's
    // Update and is cleared here.
    mIsClick = false;
  }

  void OnGUI()
  {
    if (Camera.main != null)
    {
      Vector2 buttonPos = Camera.main.ViewportToScreenPoint(v);
      GUI.BeginGroup(new Rect(buttonPos.x, buttonPos.y,(buttonPos.x + 165), (buttonPos.y + 55)));
      GUI.Box(new Rect(0, 0, 165, 55), bgImage, st);
      if (GUI.Button(new Rect(10, 20, 120, 30), mTitle))
      {
        mIsClick = true;
      }
      GUI.EndGroup();
    }
  }

  public bool isClick()
  {
    return mIsClick;
  }
}
