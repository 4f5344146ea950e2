/*
 * Plays a one-shot sprite banner. The forward run fades in, slides right and fades out, while the
 * run after setReverse fades in, eases in from the left, holds and fades out. Update counts count_
 * down by frame time, and each MODE case moves to the next phase once count_ goes negative,
 * resetting it for that phase. Alpha is written to the renderer's material fetched in Start, and
 * isEnd stops all further updates.
 */
using UnityEngine;

public class GotoRaceScript : MonoBehaviour
{
  private static readonly Vector3 InitPos = new Vector3(-200f,0,-6);
  private static readonly Vector3 ReverseInitPos = new Vector3(-500f,80,-6);
  private static readonly Vector3 ReverseEndPos = new Vector3(-200f,80,-6);

  private float count_;

  public bool isEnd;

  private enum MODE
  {
    MODE_WAIT,
    MODE_ANIM,
    MODE_FADE,
    MODE_RWAIT,
    MODE_RANIM,
    MODE_RWAIT2,
    MODE_RFADE,
  }
  
  /// <summary>
  /// This is never set in Awake, so the forward run starts in MODE_WAIT, the enum's zero value.
  /// </summary>
  private MODE mode_;
  
  
  private Material material_;
  private Color color_ = Color.white;
	
  void Awake()
  {
    transform.position = InitPos;
    count_ = 1f/6f;
  }

  public void setReverse()
  {
    mode_ = MODE.MODE_RWAIT;
    transform.localPosition = ReverseInitPos;
    count_ = 1 / 6f;
    isEnd = false;
    // Re-fetches the material and zeroes alpha so the reverse fade-in starts invisible.
    Start();
    SimpleSprite sp = GetComponent<SimpleSprite>();
    Vector2 v = sp.lowerLeftPixel;
    Vector2 w = sp.pixelDimensions;
    // Moves the sprite's source rectangle to pixel row 255, so the reverse run shows another
    // region of the texture.
    v.y = 255;
    sp.SetLowerLeftPixel(v);
    sp.UpdateUVs();
  }
  
	// Use this for initialization
	void Start ()
  {
    material_ = GetComponent<Renderer>().material;
    color_.a = 0f;
    material_.color = color_;
	}
	
	// Update is called once per frame
	void Update ()
  {
    if(isEnd){ return;}
    
    count_ -= Time.deltaTime;
    switch(mode_)
    {
    case MODE.MODE_WAIT:
      // Fades in over 1/6 s: count_ at 1/6 gives t = 1 and alpha 0, and count_ at 0 gives alpha 1;
      // Lerp clamps once count_ is negative.
      color_.a = Mathf.Lerp(1f,0f,count_ * 6);
      if(0 > count_)
      {
        color_.a = 1f;
        count_ = (1f/2f);
        mode_ = MODE.MODE_ANIM;
      }
      material_.color = color_;
      break;
    case MODE.MODE_ANIM:
      Vector3 p = transform.position;
      // The step is per frame, not per second: about 13.3 units each frame for 0.5 s.
      p.x += ((400f/60f)*2f);
      transform.position = p;
      if(0 > count_)
      {
        count_ = 1f/6f;
        mode_ = MODE.MODE_FADE;
      }
      break;
    case MODE.MODE_FADE:
      Vector3 t = transform.position;
      t.x += (400f/60f);
      transform.position = t;
      color_.a = Mathf.Lerp(0f,1f,count_ * 6f);
      if(0 > count_)
      {
        color_.a = 0f;
        isEnd = true;
      }
      material_.color = color_;
      break;
    case MODE.MODE_RWAIT:
      color_.a = Mathf.Lerp(1f,0f,count_ * 6);
      if(0 > count_)
      {
        color_.a = 1f;
        count_ = (1f/2f);
        mode_ = MODE.MODE_RANIM;
      }
      material_.color = color_;
      break;
    case MODE.MODE_RANIM:
      // count_ runs from 0.5 to 0, so t runs from 1 to 0 and x travels from -500 to -200 at height
      // 80.
      Vector3 y = Vector3.Lerp(ReverseEndPos, ReverseInitPos, count_*2f);
      transform.position = y;
      
      if(0 > count_)
      {
        count_ = 0.7f;
        mode_ = MODE.MODE_RWAIT2;
      }
      break;
    case MODE.MODE_RWAIT2:
      if(0 > count_)
      {
        count_ = 1f/6f;
        mode_ = MODE.MODE_RFADE;
      }
      break;
    case MODE.MODE_RFADE:
      color_.a = Mathf.Lerp(0f,1f,count_ * 6f);
      if(0 > count_)
      {
        color_.a = 0f;
        isEnd = true;
      }
      material_.color = color_;
      break;
    }
  }
}
