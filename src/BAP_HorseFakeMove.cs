/*
 * Makes the assigned target object drift in a slow, random-looking wobble, and on request slides
 * it to a given x before the wobble resumes. Play, PlayWin and PlayLose each pick fresh random
 * frequencies and phases and set the centre the wobble is drawn around. Update then picks a branch
 * from the state field each frame and writes the target's localPosition. Win and Lose shrink the
 * wobble to nothing over m_winTime while blending toward the centre, then call Play, which moves
 * the centre back to the position cached in Awake.
 */
using System;
using UnityEngine;

public class BAP_HorseFakeMove : MonoBehaviour
{
  /// <summary>
  /// Selects the Update branch: Normal wobbles indefinitely, while Win and Lose are one-shot blends
  /// that drop back to Normal once m_winTime has elapsed.
  /// </summary>
  public enum FakeMoveState
  {
    Normal = 0,
    Win = 1,
    Lose = 2,
  }

  [SerializeField]
  private bool m_autoStart = true;

  [SerializeField]
  private GameObject m_target;

  [SerializeField]
  private FakeMoveState m_state;

  /// <summary>
  /// Inspector toggles: each one is cleared on the next Update and triggers Play, PlayWin or
  /// PlayLose once.
  /// </summary>
  [SerializeField]
  private bool m_debug;

  [SerializeField]
  private bool m_debugLose;

  [SerializeField]
  private bool m_debugWin;

  /// <summary>
  /// Wobble amplitude in local units on each axis; the Win branch also uses m_radiusX as the extra
  /// x offset it ends on.
  /// </summary>
  [SerializeField]
  private float m_radiusX = 2;

  [SerializeField]
  private float m_radiusY = 2;

  [SerializeField]
  private float m_speed = 1;

  /// <summary>
  /// Random per-play values: X1 and Y1 scale time into each sine's frequency and X2 and Y2 are
  /// subtracted as phase offsets, so each play traces a different path.
  /// </summary>
  private float m_radianX1;

  private float m_radianX2;

  private float m_radianY1;

  private float m_radianY2;

  private float m_winTimeTick;

  /// <summary>
  /// Blend duration for Win and Lose; a positive time argument replaces it, and the new value stays
  /// for later calls that pass 0.
  /// </summary>
  private float m_winTime = 0.5f;

  private Vector3 m_startPos = Vector3.zero;

  private Vector3 m_targetPos = Vector3.zero;

  private Vector3 m_pos = Vector3.zero;

  private bool m_playing;
  
  public Vector3 StartPos
  {
    get
    {
      return this.m_startPos;
    }
  }

  private void Awake()
  {
    if (this.m_target != null)
    {
      // Cached once, so the resting centre stays fixed while the target moves; if m_target is null
      // here, the centre stays at zero.
      this.m_startPos = this.m_target.transform.localPosition;
    }
  }

  private void OnEnable()
  {
    if (this.m_autoStart)
    {
      Play();
    }
  }

  public void Play()
  {
    this.m_radianX1 = UnityEngine.Random.Range(0, Mathf.PI);
    this.m_radianX2 = UnityEngine.Random.Range(0, Mathf.PI / 2);
    this.m_radianY1 = UnityEngine.Random.Range(0, Mathf.PI / 2);
    this.m_radianY2 = UnityEngine.Random.Range(0, Mathf.PI);
    this.m_targetPos = this.m_startPos;
    // Starting from the current position makes the Normal branch ease back toward the centre
    // instead of jumping there.
    this.m_pos = this.m_target.transform.localPosition;
    this.m_playing = true;
    this.m_state = FakeMoveState.Normal;
  }

  public void setTargetPos(Vector3 pos)
  {
     this.m_targetPos = pos;
  }

  public void PlayWin(float targetPosX, float time = 0)
  {
    this.m_radianX1 = UnityEngine.Random.Range(0, Mathf.PI);
    this.m_radianX2 = UnityEngine.Random.Range(0, Mathf.PI / 2);
    this.m_radianY1 = UnityEngine.Random.Range(0, Mathf.PI / 2);
    this.m_radianY2 = UnityEngine.Random.Range(0, Mathf.PI);
    this.m_targetPos = this.m_startPos;
    // Only x is overridden; y and z keep the start position's values.
    this.m_targetPos.x = targetPosX;
    this.m_pos = this.m_target.transform.localPosition;
    this.m_playing = true;
    this.m_winTimeTick = 0;
    this.m_winTime = time > 0 ? time : this.m_winTime;
    this.m_state = FakeMoveState.Win;
  }

  public void PlayLose(float targetPosX, float time = 0)
  {
    this.m_radianX1 = UnityEngine.Random.Range(0, Mathf.PI);
    this.m_radianX2 = UnityEngine.Random.Range(0, Mathf.PI / 2);
    this.m_radianY1 = UnityEngine.Random.Range(0, Mathf.PI / 2);
    this.m_radianY2 = UnityEngine.Random.Range(0, Mathf.PI);
    this.m_targetPos = this.m_startPos;
    this.m_targetPos.x = targetPosX;
    this.m_pos = this.m_target.transform.localPosition;
    this.m_playing = true;
    this.m_winTimeTick = 0;
    this.m_winTime = time > 0 ? time : this.m_winTime;
    this.m_state = FakeMoveState.Lose;
  }

  public void Stop()
  {
    this.m_playing = false;
  }

  private void Update()
  {
    if (this.m_debug)
    {
      this.m_debug = false;
      this.Play();
    }

    if (this.m_debugWin)
    {
      this.m_debugWin = false;
      this.PlayWin(this.m_startPos.x + this.m_radiusX, 0f);
    }

    if (this.m_debugLose)
    {
      this.m_debugLose = false;
      this.PlayLose(this.m_startPos.x - this.m_radiusX, 0f);
    }

    if (this.m_playing == true)
    {
      if (this.m_state == FakeMoveState.Normal)
      {
        Vector3 pos = this.m_targetPos;
        // The frequency is m_speed * m_radianX1 radians per second; with m_speed 1 and m_radianX1
        // 2, x repeats every π seconds and swings m_radiusX either side of the centre.
        pos.x = this.m_targetPos.x + Mathf.Sin(Time.time * this.m_speed * this.m_radianX1 - this.m_radianX2) * this.m_radiusX;
        pos.y = this.m_targetPos.y + Mathf.Sin(Time.time * this.m_speed * this.m_radianY1 - this.m_radianY2) * this.m_radiusY;
        // Lerping by deltaTime closes about that fraction of the gap each frame (about 1/60 at 60
        // fps), which smooths the path but ties how fast it follows to the frame rate.
        this.m_pos = Vector3.Lerp(this.m_pos, pos, Time.deltaTime);
        this.m_target.transform.localPosition = this.m_pos;
      }
      else if (this.m_state == FakeMoveState.Win)
      {
        bool isFinish = false;
        // On the first frame where the tick has already reached m_winTime, it is clamped, so value
        // is exactly 1 and the blend is marked done.
        if(this.m_winTimeTick < this.m_winTime)
        {
          this.m_winTimeTick += Time.deltaTime;
        }
        else
        {
          this.m_winTimeTick = this.m_winTime;
          isFinish = true;
        }
        float value = (this.m_winTime > 0) ? (this.m_winTimeTick / this.m_winTime) : (0);
        float radiusX = Linear(this.m_radiusX, 0, value);
        float radiusY = Linear(this.m_radiusY, 0, value);
        // Rereading the live position each frame and lerping by the growing value makes the blend
        // land exactly on pos when value reaches 1.
        this.m_pos = this.m_target.transform.localPosition;
        Vector3 pos = this.m_targetPos;
        // The last term shifts the end point right by m_radiusX: with targetPosX 3 and m_radiusX
        // 2, x settles at 5 once value is 1 and the radii are 0.
        pos.x = this.m_targetPos.x + Mathf.Sin(Time.time * this.m_speed * this.m_radianX1 - this.m_radianX2) * radiusX + value * this.m_radiusX;
        pos.y = this.m_targetPos.y + Mathf.Sin(Time.time * this.m_speed * this.m_radianY1 - this.m_radianY2) * radiusY;
        this.m_pos = Vector3.Lerp(this.m_pos, pos, value);
        this.m_target.transform.localPosition = this.m_pos;
        if(isFinish == true)
        {
          // Play recentres on m_startPos and restarts the wobble, so the object drifts back from
          // the win position; Play leaves the tick alone, which is why it is cleared afterwards.
          this.Play();
          this.m_winTimeTick = 0;
        }
      }
      else if(this.m_state == FakeMoveState.Lose)
      {
        bool isFinish = false;
        if (this.m_winTimeTick < this.m_winTime)
        {
          this.m_winTimeTick += Time.deltaTime;
        }
        else
        {
          this.m_winTimeTick = this.m_winTime;
          isFinish = true;
        }
        float value = (this.m_winTime > 0) ? (this.m_winTimeTick / this.m_winTime) : (0);
        float radiusX = Linear(this.m_radiusX, 0, value);
        float radiusY = Linear(this.m_radiusY, 0, value);
        this.m_pos = this.m_target.transform.localPosition;
        Vector3 pos = this.m_targetPos;
        // Unlike Win, there is no extra offset, so x ends exactly at targetPosX.
        pos.x = this.m_targetPos.x + Mathf.Sin(Time.time * this.m_speed * this.m_radianX1 - this.m_radianX2) * radiusX;
        pos.y = this.m_targetPos.y + Mathf.Sin(Time.time * this.m_speed * this.m_radianY1 - this.m_radianY2) * radiusY;
        this.m_pos = Vector3.Lerp(this.m_pos, pos, value);
        this.m_target.transform.localPosition = this.m_pos;
        if (isFinish == true)
        {
          this.Play();
          this.m_winTimeTick = 0;
        }
      }
    }
  }

  private static float Linear(float start, float end, float value)
  {
    return Mathf.Lerp(start, end, value);
  }
}
